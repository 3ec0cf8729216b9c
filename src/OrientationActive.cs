/*
 * Keeps a UI object active only while the screen orientation matches the one chosen for it, driven
 * by OrientationChangeObserver's static events. It activates on the changing event and deactivates
 * on the changed event, so during a switch the object for the new orientation is turned on before
 * the old one is turned off.
 */
using UnityEngine;

public class OrientationActive : UnityEngine.EventSystems.UIBehaviour 
{
  [SerializeField]
  public OrientationType orientation;

  /// <summary>
  /// The values reuse ScreenOrientation numbers so the handlers can compare them as integers; the
  /// observer only ever reports Portrait or LandscapeLeft.
  /// </summary>
  public enum OrientationType 
  {
    Portrait = (int)ScreenOrientation.Portrait,
    Landscape = (int)ScreenOrientation.LandscapeLeft,
  }

  protected override void Awake() 
  {
    // Listens from Awake to OnDestroy, so an object hidden in the other orientation still hears
    // the screen turn back and shows itself again.
    OrientationChangeObserver.onOrientationChanging += onOrientationChanging;
    OrientationChangeObserver.onOrientationChanged += onOrientationChanged;
    // Applies the current orientation immediately, because the observer raises events only when
    // the orientation changes.
    ScreenOrientation screenOrientation = OrientationChangeObserver.detectScreenOrientation();
    onOrientationChanging(screenOrientation);
    onOrientationChanged(screenOrientation);
  }

  protected override void OnDestroy() 
  {
    OrientationChangeObserver.onOrientationChanging -= onOrientationChanging;
    OrientationChangeObserver.onOrientationChanged -= onOrientationChanged;
  }

  protected virtual void onOrientationChanging(ScreenOrientation screenOrientation)
  {
    if ((int)orientation == (int)screenOrientation
      && this.gameObject != null)
    {        
      this.gameObject.SetActive(true);
    }
  }

  protected virtual void onOrientationChanged(ScreenOrientation screenOrientation)
  {
    if ((int)orientation != (int)screenOrientation
      && this.gameObject != null)
    {
      this.gameObject.SetActive(false);
    }
  }
}
