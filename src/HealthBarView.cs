/*
 * Animates a percentage bar: SetTargetValue records a start value, target and time, and the
 * per-frame Update eases the shown value toward the target over half a second, sliding the fill
 * sideways and printing the percent.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using TMPro;

public class HealthBarView : View
{
	public GameObject gFill;
	[SerializeField]
	public TextMeshProUGUI text;
	[SerializeField]
	public Texture2D progressBarEmpty;
	[SerializeField]
	public Texture2D progressBarFull;

    const float BAR_LENGTH = 164;
    const float ANIMATION_DURATION = 0.5f;

	private float startedTime;
	private int currentValue = 100;
	private int startedValue = 100;
	private int targetValue = 100;

	/// <summary>
	/// Starts from the currently shown value, so a new target during an animation continues from
	/// where the bar is.
	/// </summary>
	internal void SetTargetValue(int value){
		startedValue = currentValue;
		targetValue = value;
		startedTime = Time.time;
	}

	internal void SetValue(float newValue){
		currentValue = (int)newValue;
		var tranform = gFill.transform.GetComponent<RectTransform>();
		// The fill moves left by the missing percentage of BAR_LENGTH; at 75 it sits at
		// -(25/100)*164 = -41.
		tranform.localPosition = new Vector3(-(100 - currentValue)*1.0f/100*BAR_LENGTH,0);
        setText(string.Format("{0}%", currentValue));
	}

	internal void setText(string value)
	{
		if(text != null)
		{
			text.text = value;
		}
	}

	private void Update(){
		if (targetValue != currentValue) {
			if (targetValue > 0 && Time.time - startedTime < ANIMATION_DURATION) {
				// The square root front-loads the motion: going from 100 to 50, at 0.25 s the
				// factor is sqrt(0.5)≈0.707, giving about 64.6, stored as 64.
				var newCurValue = Mathf.Lerp(startedValue, targetValue, Mathf.Sqrt((Time.time - startedTime)/ANIMATION_DURATION));
				SetValue(newCurValue);
			} else {
				// Once the half second is over, or when the target is zero or below, the bar jumps
				// straight to the target.
				SetValue(targetValue);
			}
		}
	}
}
