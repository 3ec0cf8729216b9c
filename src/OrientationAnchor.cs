/*
 * Moves this UI object between a portrait parent and a landscape parent when the screen
 * orientation changes. On the changing event the parent for the new orientation is activated and
 * the object is re-parented under it. On the changed event the orientation is stored and the other
 * parent is deactivated. It listens only while enabled, and Awake records the starting orientation
 * from the screen size without re-parenting.
 */
using UnityEngine;

public class OrientationAnchor : UnityEngine.EventSystems.UIBehaviour 
{
  [SerializeField]
  public GameObject portraitParent;
  [SerializeField]
  public GameObject landscapeParent;

  /// <summary>
  /// Holds only Portrait or LandscapeLeft; a square screen counts as portrait.
  /// </summary>
  public ScreenOrientation screenOrientation {  get; private set; }

  protected override void Awake() 
  {
    screenOrientation = Screen.width > Screen.height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
  }

  protected override void OnEnable() 
  {
    OrientationChangeObserver.onOrientationChanging += onOrienationChanging;
    OrientationChangeObserver.onOrientationChanged += onOrienationChanged;
  }

  protected override void OnDisable() 
  {
    OrientationChangeObserver.onOrientationChanging -= onOrienationChanging;
    OrientationChangeObserver.onOrientationChanged -= onOrienationChanged;
  }

  protected virtual void onOrienationChanging(ScreenOrientation screenOrientation)
  {
    if (screenOrientation == ScreenOrientation.LandscapeLeft)
    {
      if (landscapeParent != null)
      {
        landscapeParent.SetActive(true);
      }
    }
    else if (screenOrientation == ScreenOrientation.Portrait)
    {
      if (portraitParent != null)
      {
        portraitParent.SetActive(true);
      }
    }

    // The target parent is activated above before the object moves under it, so the object is not
    // left under an inactive parent.
    if (this.gameObject != null)
    {
      if (screenOrientation == ScreenOrientation.Portrait
        && portraitParent != null)
      {
        this.gameObject.transform.localPosition = Vector3.zero;
        this.gameObject.transform.SetParent(portraitParent.transform);
      }
      else if (screenOrientation == ScreenOrientation.LandscapeLeft
        && landscapeParent != null)
      {
        this.gameObject.transform.localPosition = Vector3.zero;
        this.gameObject.transform.SetParent(landscapeParent.transform);
      }
    }
  }

  /// <summary>
  /// The old parent is deactivated only now, because the observer calls every changing handler
  /// before any changed handler, so all anchors have already moved out of it.
  /// </summary>
  protected virtual void onOrienationChanged(ScreenOrientation screenOrientation)
  {
    this.screenOrientation = screenOrientation;
    if (screenOrientation == ScreenOrientation.LandscapeLeft)
    {
      if (portraitParent != null)
      {
        portraitParent.SetActive(false);
      }
    }
    else if (screenOrientation == ScreenOrientation.Portrait)
    {
      if (landscapeParent != null)
      {
        landscapeParent.SetActive(false);
      }
    }
  }
}
