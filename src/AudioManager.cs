using UnityEngine;

/// <summary>
/// Plays the sounds that SFX leaves to it (POPUP_IN, POPUP_OUT) through the AudioSFX source of
/// that type in the scene, so the sound effects' mute switch holds for them too.
/// </summary>
public static class AudioManager
{
    /// <summary>
    /// Nothing plays when no active AudioSFX has that type.
    /// </summary>
    public static void Play(SFX.Type type)
    {
        AudioSFX[] audioSFXs = Object.FindObjectsOfType<AudioSFX>();
        for (int i = 0; i < audioSFXs.Length; i++)
        {
            if (audioSFXs[i].type == type)
            {
                audioSFXs[i].PlaySound();
                return;
            }
        }
    }
}
