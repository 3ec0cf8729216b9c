using UnityEngine;

/// <summary>
/// Sits on a music AudioSource (the map and game music of LevelMapRoot) and keeps it muted while
/// the music is switched off. The switch is kept in PlayerPrefs, so it lasts between runs.
/// </summary>
public class AudioBGM : MonoBehaviour
{
    private const string MUTED_KEY = "AudioBGMMuted";

    public static bool muted
    {
        get { return PlayerPrefs.GetInt(MUTED_KEY, 0) == 1; }
    }

    /// <summary>
    /// Stores the switch and applies it at once to every active music source.
    /// </summary>
    public static void SetMuted(bool muted)
    {
        PlayerPrefs.SetInt(MUTED_KEY, muted ? 1 : 0);
        PlayerPrefs.Save();

        AudioBGM[] audioBGMs = FindObjectsOfType<AudioBGM>();
        for (int i = 0; i < audioBGMs.Length; i++)
        {
            audioBGMs[i].ApplyMuted();
        }
    }

    void OnEnable()
    {
        ApplyMuted();
    }

    /// <summary>
    /// The source keeps playing and fading as LevelMapRoot drives it, but is not heard while muted.
    /// </summary>
    private void ApplyMuted()
    {
        AudioSource audioSource = GetComponent<AudioSource>();
        if (audioSource != null)
        {
            audioSource.mute = muted;
        }
    }
}
