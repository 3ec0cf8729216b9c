using System;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// The Facebook login prompt, asking for the read permissions the game uses: the public profile
/// (the player's id and first name) and the friend list.
/// </summary>
public static class FBLogin
{
    private static readonly List<string> readPermissions = new List<string> { "public_profile", "user_friends" };

    /// <summary>
    /// onComplete runs when the prompt answers, whether the login succeeded, failed or was
    /// cancelled; the callers check FB.IsLoggedIn.
    /// </summary>
    public static void PromptForLogin(Action onComplete)
    {
        FB.LogInWithReadPermissions(readPermissions, result =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }
}
