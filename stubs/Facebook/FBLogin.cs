// Stand-in for the Facebook SDK example helper FBLogin (global namespace): opens the login dialog and calls
// back when it closes, whether the login was accepted or cancelled (the caller checks FB.IsLoggedIn).
using System;
using Facebook.Unity;

public static class FBLogin
{
	public static void PromptForLogin(Action callback)
	{
		FB.LogIn(result =>
		{
			if (callback != null)
			{
				callback();
			}
		});
	}
}
