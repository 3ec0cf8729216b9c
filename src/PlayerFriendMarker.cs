using UnityEngine;

public class PlayerFriendMarker : MonoBehaviour {
  #region View references and initialization
  public SpriteRenderer srProfilePicture;  
  #endregion

  // Sprite object position
  public Vector3 offset = new Vector3(0f, 2f, 0f);

  // Data members
  private Vector3 originPos;
  private float startedTime;
  private string fbid_md5 = string.Empty;
	
  #region View lifecycle 
	// Use this for initialization
	void Start () {
    SetOriginalPosition(transform.position);
	}	
  #endregion
  
  #region Communications with environment
	// Sets the origin position of player Marker object
	private void SetOriginalPosition(Vector3 endPosition) {
		// Resetting startedTime restarts the bob from its midpoint, so the marker doesn't jump.
		originPos = endPosition;
    if (transform != null) {
      transform.position = endPosition;
    }
		startedTime = Time.time;
	} 

	// update called every frame
	private void Update() {
		// Bobs 0.04 units above and below the origin, starting at zero phase when the origin was
		// last set.
		transform.position = originPos + new Vector3(0f, 0.04f * Mathf.Sin(Time.time-startedTime), 0f);
	}
  #endregion

  #region Interface updates
  // Actively changes the world position of player marker
  public void SetActive(bool value, Transform parent) {
    if (gameObject != null && transform != null) {
      if (value) {
        // Activates before reparenting; when hiding, reparents and moves first, then deactivates.
        gameObject.SetActive(value);
        transform.SetParent(parent);
      } else {
        transform.SetParent(parent);
        // Parks the marker far above the map before hiding it, so it never reappears at a stale
        // spot.
        SetOriginalPosition(new Vector3(0f, 1000f, 0f));
        gameObject.SetActive(value);
      }
    }
  }

  // Sets the scale and position of player marker object
  public void Layout(Transform levelIcon) {
    if (levelIcon != null && gameObject != null && transform != null) {
      // Marker is drawn at half the icon's scale and floats by offset above the icon.
      transform.localScale = levelIcon.localScale * 0.5f;
      SetOriginalPosition(levelIcon.position + offset);
    }
  }

  // Returns the Facebook id
  public string GetFacebookID() {
    return fbid_md5;
  }

  // Set the Facebook id
  public void SetFacebookID(string fbid_md5) {
    this.fbid_md5 = fbid_md5;
  }
  #endregion 

  #region Image updates
  // Sets profile picture
  public void SetProfilePicture(Sprite sprite) {
    if (sprite != null) {
      srProfilePicture.sprite = sprite;
    }
  }
  #endregion
}
