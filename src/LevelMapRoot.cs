using UnityEngine.Assertions;
using System.Collections;
using UnityEngine;
using TMPro;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

#if UNITY_EDITOR
using UnityEditor;
#endif

public sealed class LevelMapRoot : strange.extensions.context.impl.ContextView
{
	public static bool isReloading = false;

    [SerializeField] private GameObject[] autoDeactivatingGameObjects;
    [SerializeField] private AudioSource bgmMap;
    [SerializeField] private AudioSource bgmGame;
    [SerializeField] private LoadingView loadingView;
    [SerializeField] private IslandMapView islandMapView;

    private Vector3 toPos2 = Vector3.zero;

    [Inject] public NextActionCommand nextActionCommand { get; set; }
    [Inject] public StatsManager statsManager { get; set; }
    [Inject] public IPlayer player { get; set; }
    [Inject] public IslandMapSubject islandMapSubject { get; set; }

    private void Awake()
    {
        InitializeDOTween();
        context = new LevelMapContext(this);
        statsManager.logLogin();
	}
	
	private void Start()
	{
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
        InvokeRepeating("NotifyTimeChange", 1f, 1f);
	}

    protected override void OnDestroy()
    {
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
        base.OnDestroy();
    }

    private void OnActiveSceneChanged(Scene changeScene, Scene activeScene)
    {
        if(isReloading)
        {
            isReloading = false;
            return;
        }

        if (activeScene.name == "level-map")
        {
            for (int i = 0; i < autoDeactivatingGameObjects.Length; i++)
            {
                autoDeactivatingGameObjects[i].SetActive(true);
            }

            DOTween.To(() => bgmGame.volume, x => bgmGame.volume = x, 0f, 0.8f).onComplete = () =>
            {
                bgmGame.Stop();
                bgmMap.volume = 0f;
                bgmMap.Play();
                DOTween.To(() => bgmMap.volume, x => bgmMap.volume = x, 0.8f, 0.8f);
            };

            for(int i=0; i<3; i++)
            {
                LoadingView.targetLevelIconPositions[i] = islandMapView.GetLevelIconView(player.LevelNumber).levelIconChildView.starFulls[i].transform.position;
            }
            loadingView.Hide();
            StartCoroutine(CallNextActionCommandAfterAFrame());
        }
        else
        {
            for (int i = 0; i < autoDeactivatingGameObjects.Length; i++)
            {
                autoDeactivatingGameObjects[i].SetActive(false);
            }

            DOTween.To(() => bgmMap.volume, x => bgmMap.volume = x, 0f, 0.8f).onComplete = () =>
            {
                bgmMap.Stop();
                bgmGame.volume = 0f;
                bgmGame.Play();
                DOTween.To(() => bgmGame.volume, x => bgmGame.volume = x, 0.8f, 0.8f);
            };
        }
    }
    
    private IEnumerator CallNextActionCommandAfterAFrame()
    {
        yield return null;
        nextActionCommand.Execute();
    }
    
    // Try to squeeze out initialization cost
    // Since this is the first real DOTween call and we're not using a preloader, a lot of stuff is not initialized yet
    private void InitializeDOTween()
    {
        DOTween.Init(true, true, LogBehaviour.ErrorsOnly);

        DOTween.SetTweensCapacity(512, 100);
        DOTween.ClearCachedTweens();
        for (int i = 0; i < 100; i++)
        {
            DOTween.Sequence();
        }
        for (int i = 0; i < 256; i++)
        {
            toPos2 = this.transform.position;
            this.transform.DOMove(toPos2, 0f);
        }
    }

    private void NotifyTimeChange()
    {
        islandMapSubject.SetState(IslandMapSubject.State.TIME_CHANGE);
    }
}
