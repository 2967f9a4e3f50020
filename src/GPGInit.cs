/*
 * Signs the player in to Google Play Games at startup and shows or hides the login button on the
 * GUIManager singleton. Start hides the login button and calls LoginToGooglePlayServices(true),
 * which runs the SocialLogin coroutine. The coroutine waits a frame, then configures and activates
 * the Play Games platform if asked. After another frame it calls Authenticate with
 * playAuthenticate as the callback. On success playAuthenticate hides the login button and, while
 * the dr_firstLoadGPG preference is 0, loads saved progress from the cloud. On failure it shows
 * the login button again.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;

public class GPGInit: MonoBehaviour
{
	System.Action<bool> mAuthCallback;

	void playerAuthenticated()
	{
		NGUITools.SetActive (Singleton<GUIManager>.Instance.showLeaderboardButton, true);
		NGUITools.SetActive (Singleton<GUIManager>.Instance.showAchievementsButton, true);
	}


	void playerFailedToAuthenticate(string error)
	{
		NGUITools.SetActive (Singleton<GUIManager>.Instance.showAchievementsButton, false);
		NGUITools.SetActive (Singleton<GUIManager>.Instance.showLeaderboardButton, false);
	}


	void playerLoggedOut()
	{
		NGUITools.SetActive (Singleton<GUIManager>.Instance.gpgLoginButton, true);
		NGUITools.SetActive (Singleton<GUIManager>.Instance.showAchievementsButton, false);
		NGUITools.SetActive (Singleton<GUIManager>.Instance.showLeaderboardButton, false);
	}
	
	void Start ()
	{
		try{
			NGUITools.SetActive (Singleton<GUIManager>.Instance.gpgLoginButton, false);
			LoginToGooglePlayServices (true);
		}
		catch(Exception)
		{
			Debug.Log("something went wrong during sign-in");
		}
	}

	/// <summary>
	/// Passing false skips InitGPGConfiguration, so the platform must already have been activated
	/// by an earlier call with true.
	/// </summary>
	public void LoginToGooglePlayServices(bool initConfig)
	{
		StartCoroutine(SocialLogin(initConfig));
	}


	IEnumerator SocialLogin(bool initConfig)
	{
		yield return null;

		if (initConfig) {
			InitGPGConfiguration ();
		}
		yield return null;
			Social.localUser.Authenticate( playAuthenticate);
	}

	private void InitGPGConfiguration()
	{
		// Enables saving game progress.
		PlayGamesClientConfiguration config = new
			PlayGamesClientConfiguration.Builder()
				.EnableSavedGames()
				.Build();

		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = false;
		PlayGamesPlatform.Activate();
	}

	void playAuthenticate(bool success)
	{
		if (success) {
			NGUITools.SetActive (Singleton<GUIManager>.Instance.gpgLoginButton.gameObject, false);
			
			// keeps track if the app was launched after the reinstall
			if (PlayerPrefs.GetInt ("dr_firstLoadGPG", 0) == 0) 
			{
				GPGServices.Instance.LoadFromCloud ();
			} 
		} else {
			NGUITools.SetActive (Singleton<GUIManager>.Instance.gpgLoginButton.gameObject, true);
		}
	
	}
}
