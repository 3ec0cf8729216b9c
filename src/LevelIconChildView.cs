/*
 * Renders one level icon on the map as a sprite button. It switches between locked, unlocked and
 * starred looks, pops earned stars in one by one, and carries a quest coin that can fly to a
 * target. Clicks that are not over UI go to the owning LevelIconView, which calls the state
 * methods here.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class LevelIconChildView : ButtonClickEffect_Sprite
{
	public LevelIconView levelIconView;
	public GameObject gBase;
	public GameObject gLock;
	public GameObject gEmpties;
	public TextMeshPro txtLevelNumber;
	public GameObject[] starFulls;
    public GameObject prefabCandyCane;
    public GameObject gCandyCane;
    public Sprite spriteBaseHard;
    public Sprite spriteEmptiesHard;

	/// <summary>
	/// Clicks that land on UI are dropped, so map icons under an open panel are not triggered.
	/// </summary>
	void OnMouseUpAsButton()
	{
		if (!Utils.IsPointerOverUI())
		{
			levelIconView.OnClick();
		}
	}

	/// <summary>
	/// The label is optional; without one the text is skipped.
	/// </summary>
	public void SetLevelNumberText(string levelNumberText)
	{
		if (txtLevelNumber != null)
			txtLevelNumber.text = levelNumberText;
	}

	public void Lock()
	{
		this.gBase.SetActive(false);
		this.gLock.SetActive(true);
		this.gEmpties.SetActive(false);
	}
	
	/// <summary>
	/// Unlocked but unplayed: the base and empty slots are shown and every filled star is hidden.
	/// </summary>
	public void Unlock()
	{
		this.gLock.SetActive(false);
		this.gBase.SetActive(true);
		this.gEmpties.SetActive(true);

		for (int i = 0; i < this.starFulls.Length; i++)
		{
			this.starFulls[i].SetActive(false);
		}
	}

	/// <summary>
	/// Shows the first s filled stars and hides the rest; an s of 0 or less hides all of them, and
	/// an s above the array length shows all of them.
	/// </summary>
	public void SetLevelStars(int s)
	{
		this.gLock.SetActive(false);
		this.gBase.SetActive(true);
		this.gEmpties.SetActive(true);
		
		for (int i = 0; i < this.starFulls.Length; i++)
		{
			if (i < s)
			{
				this.starFulls[i].SetActive(true);
			}
			else
			{
				this.starFulls[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Uses the same layout as SetLevelStars, but each star starts at scale zero and grows later.
	/// Star i is scheduled by name through Invoke at 1 + 0.25 × (i + 1) seconds, so three stars
	/// appear at 1.25, 1.5 and 1.75 s. Only ActivateStar0 to ActivateStar2 exist to receive those
	/// calls.
	/// </summary>
	public void AnimateLevelStars(int s)
	{
		this.gLock.SetActive(false);
		this.gBase.SetActive(true);
		this.gEmpties.SetActive(true);

		for (int i = 0; i < this.starFulls.Length; i++)
		{
            starFulls[i].transform.localScale = Vector3.zero;
			if (i < s)
			{
                
				this.starFulls[i].SetActive(true);
                Invoke("ActivateStar" + i.ToString(), 1 + 0.25f * (i + 1)); ;
			}
			else
			{
				this.starFulls[i].SetActive(false);
			}
		}
	}

    /// <summary>
    /// Grows the first star from zero to full scale in 0.25 s with an overshoot.
    /// </summary>
    void ActivateStar0()
    {
        var sequence = DOTween.Sequence();
		sequence.Append(this.starFulls[0].transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack));
    }

    void ActivateStar1()
    {
        var sequence = DOTween.Sequence();
		sequence.Append(this.starFulls[1].transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack));
    }

    void ActivateStar2()
    {
        var sequence = DOTween.Sequence();
		sequence.Append(this.starFulls[2].transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack));
    }
    
    public void AddQuestCoin()
    {
        // Creates at most one coin, at 0.8 scale, two units above the icon's origin.
        if (gCandyCane == null)
        {
            gCandyCane = GameObject.Instantiate(prefabCandyCane.gameObject, transform);
            gCandyCane.transform.localScale = Vector3.one * 0.8f;
            gCandyCane.transform.localPosition = new Vector3(0, 2, 0);
        }
    }

    /// <summary>
    /// Does nothing, and never calls callback, when there is no coin.
    /// </summary>
    public void CollectQuestCoin(Transform t, TweenCallback callback)
    {
        if (gCandyCane != null)
        {
            var seq = DOTween.Sequence();
            // After a 0.5 s delay the coin moves to the Default sorting layer, then flies to t
            // over one second while growing to 1.1 scale.
            seq.SetDelay(0.5f);
            seq.AppendCallback(() =>
           {
               MeshRenderer mr = gCandyCane.GetComponentInChildren<MeshRenderer>();
               mr.sortingLayerName = "Default";
               var sequence = DOTween.Sequence();
               sequence.Append(gCandyCane.transform.DOMoveX(t.transform.position.x, 1));
               sequence.Join(gCandyCane.transform.DOMoveY(t.transform.position.y, 1).SetEase(Ease.OutBack));
               sequence.Join(gCandyCane.transform.DOScale(Vector3.one * 1.1f, 0.8f).SetEase(Ease.OutBack));
               // Runs when the flight ends: removes the coin, pulses t to 1.1 and back in 0.25 s
               // total, then calls callback.
               sequence.AppendCallback(() =>
               {
                   Destroy(gCandyCane);
                   var sequence2 = DOTween.Sequence();
                   sequence2.Append(t.transform.DOScale(Vector3.one * 1.1f, 0.125f));
                   sequence2.Append(t.transform.DOScale(Vector3.one, 0.125f));
                   if (callback != null)
                       callback();
               });
           });
        }
    }

    public void RemoveQuestCoin()
    {
        if (gCandyCane != null)
            Destroy(gCandyCane);
    }

    /// <summary>
    /// Both objects need a SpriteRenderer. The swap is one-way; nothing here restores the normal
    /// sprites.
    /// </summary>
    public void UpdateToHardLevelSprites()
    {
        this.gBase.GetComponent<SpriteRenderer>().sprite = this.spriteBaseHard;
        this.gEmpties.GetComponent<SpriteRenderer>().sprite = this.spriteEmptiesHard;
    }
}
