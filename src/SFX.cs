/*
 * Plays the shared button-click sound whenever the Button on the same object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class SFX : MonoBehaviour
{
    public enum Type
    {
        BUTTON_CLICKED,
        POPUP_IN,
        POPUP_OUT
    }

    public Type type;

    private Button button;
    private AudioSFX audioSFX;

    private void Start()
    {
        button = GetComponent<Button>();
        // Only BUTTON_CLICKED looks up the object named "Button Clicked SFX". Other types leave
        // audioSFX null, so PlaySound does nothing for them.
        if (type == global::SFX.Type.BUTTON_CLICKED)
        {
            GameObject _SFX_Manager = GameObject.Find("Button Clicked SFX");
            if (_SFX_Manager)
            {
                audioSFX = _SFX_Manager.GetComponent<AudioSFX>();
            }
        }
        if (button)
        {
            button.onClick.AddListener(() => PlaySound());
        }
    }

    public void PlaySound()
    {
        if (audioSFX)
        {
            audioSFX.PlaySound();
        }
    }
}
