/*
 * Works out portrait or landscape from the screen's width and height and raises two static events
 * when it changes: onOrientationChanging before the stored orientation updates and
 * onOrientationChanged after. Awake checks once, then each RectTransform size change on this
 * object checks again.
 */
using System;
using UnityEngine;

public class OrientationChangeObserver : UnityEngine.EventSystems.UIBehaviour
{
  public static event Action<ScreenOrientation> onOrientationChanging;
  public static event Action<ScreenOrientation> onOrientationChanged;

  ScreenOrientation _screenOrientation;

  protected override void OnRectTransformDimensionsChange()
  {
    // The value stays 0 until Awake's first update, so size changes before then are ignored.
    if (_screenOrientation != 0) 
    {
      updateLayout();
    }
  }

  protected override void Awake()
  {
    updateLayout();
  }

  public static ScreenOrientation detectScreenOrientation()
  {
    // A square screen counts as portrait, since only a width strictly greater than the height
    // gives landscape.
    return Screen.width > Screen.height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
  }

  private void updateLayout()
  {
    ScreenOrientation screenOrientation = detectScreenOrientation();
    if (_screenOrientation != screenOrientation) 
    {
      if (onOrientationChanging != null) 
      {
        onOrientationChanging(screenOrientation);
      }
      _screenOrientation = screenOrientation;
      if (onOrientationChanged != null) 
      {
        onOrientationChanged(screenOrientation);
      }
    }
  }
}
