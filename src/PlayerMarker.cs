using DG.Tweening;
using UnityEngine;
using strange.extensions.mediation.impl;

public class PlayerMarker : View {
  	#region View references and initialization
  public SpriteRenderer srProfilePicture;  
	public Sprite defaultProfilePicture;
  #endregion

  public enum State {
    IDLE = 0,
    MOVING = 1
  }

  // Sprite object position
  public Vector3 offset = new Vector3(0f, 2f, 0f);

  // Data members
  private State state;
  private Vector3 originPos;
  private float startedTime;

  // Game context
	[Inject] public FacebookManager facebookManager {get;set;}

  #region View lifecycle 
	// Use this for initialization
	protected override void Start () {
    base.Start();
    SetOriginalPosition(transform.position);
	}	
  #endregion
  
  #region Communications with environment
	// Sets the origin position of player Marker object
	private void SetOriginalPosition(Vector3 endPosition) {
		originPos = endPosition;
    if (transform != null) {
      transform.position = endPosition;
    }
		startedTime = Time.time;
	} 

  // Sets the state of player Marker object
  private void SetState(State newState) {
    state = newState; 
    if (newState == State.MOVING) {
      startedTime = Time.time;
    }
  }

	// update called every frame
	private void Update() {
    if (state == State.IDLE) {
		  // Bobbing runs only while idle; during MOVING the tween owns the position.
		  transform.position = originPos + new Vector3(0f, 0.04f * Mathf.Sin(Time.time - startedTime), 0f);
    }
	}
  #endregion

  #region Interface updates
  // Actively changes the world position of player marker
  public void SetActive(bool value, Transform parent) {
    if (gameObject != null && transform != null) {
      if (value) {
        gameObject.SetActive(value);
        transform.SetParent(parent);
      } else {
        transform.SetParent(parent);
        SetOriginalPosition(new Vector3(0f, 1000f, 0f));
        gameObject.SetActive(value);
      }
    }
  }

  // Sets the position of player marker object
  public void Layout(Transform levelIcon) {
    if (levelIcon != null && gameObject != null && transform != null) {
      transform.localScale = levelIcon.localScale * 0.5f;
      SetOriginalPosition(levelIcon.position + offset);
    }
  }

  // Plays the moving animation of player marker object
  public void PlayMoving(Transform levelIcon, TweenCallback callback) { 
    if (levelIcon != null && gameObject != null && transform != null) {
      SetState(State.MOVING);
      var seq = DOTween.Sequence();
      // After the one-second move, the arrival point becomes the new bob origin before returning
      // to IDLE, then the caller's callback runs.
      seq.Append(transform.DOMove(levelIcon.position + offset, 1.0f).SetEase(Ease.InOutSine)).AppendCallback(() => {
        SetOriginalPosition(transform.position);
        SetState(State.IDLE);
        if (callback != null) { callback(); }
      });
    }
  }
  #endregion

  #region Image updates
  public void UpdateProfilePicture() {
    // Keeps the current sprite when no Facebook picture has loaded yet.
    if (facebookManager.profilePicture != null) {
      srProfilePicture.sprite = facebookManager.profilePicture;
    }
  }
	
	// Resets the profile picture to the default version
	public void ResetProfilePicture() {
		srProfilePicture.sprite = defaultProfilePicture;
	}
  #endregion
}
