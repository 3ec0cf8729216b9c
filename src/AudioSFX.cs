using UnityEngine;

/// <summary>
/// A sound effect source: the "Button Clicked SFX" object, and the popup sounds AudioManager
/// plays. The mute switch of the sound effects is kept in PlayerPrefs, so it lasts between runs;
/// the views and SFX check it before they play a sound.
/// </summary>
public class AudioSFX : MonoBehaviour
{
    private const string MUTED_KEY = "AudioSFXMuted";

    /// <summary>
    /// The sound this source plays; AudioManager finds the popup sounds by it.
    /// </summary>
    public SFX.Type type;

    public static bool muted
    {
        get { return PlayerPrefs.GetInt(MUTED_KEY, 0) == 1; }
    }

    public static void SetMuted(bool muted)
    {
        PlayerPrefs.SetInt(MUTED_KEY, muted ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Plays this object's AudioSource unless the sound effects are muted.
    /// </summary>
    public void PlaySound()
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        if (!muted && audioSource != null)
        {
            audioSource.Play();
        }
    }
}
