using UnityEngine;

public class PlayerSideMarker : MonoBehaviour {
  #region View references and initialization
  public UnityEngine.UI.Image image;
  public Sprite defaultProfilePicture;
  #endregion

  // Data member
  private string fbid_md5;

  #region Player indentification
  // Sets the Facebook id of user playing
  public void SetFacebookID(string fbid_md5) {
    // Stores the id so a loaded picture can be matched to this marker.
    this.fbid_md5 = fbid_md5;
  }

  // Gets the facebook id of user playing
  public string GetFacebookID() {
    return fbid_md5;
  }
  #endregion

  #region Image updates
  // Sets profile picture
  public void SetProfilePicture(Sprite sprite) {
    // A null sprite leaves the current picture in place; use ResetProfilePicture to restore the
    // default.
    if (sprite != null) {
      image.sprite = sprite;
    }
  }
	
	// Resets the profile picture to the default version
	public void ResetProfilePicture() {
		image.sprite = defaultProfilePicture;
	}
  #endregion
}
