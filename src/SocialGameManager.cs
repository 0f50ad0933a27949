/*
 * A lazily created singleton wraps Unity's Social API on the Google Play Games platform. The first
 * DefaultManager access activates PlayGamesPlatform, which routes later Social calls to Play
 * Games. Sign-in state is held in _isSignedIn for this run and saved under "SocialSignIn", so
 * leaderboard calls do nothing until SignIn's callback reports success.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class SocialGameManager
{
    protected bool _isSignedIn = false;
    protected string MAIN_LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

	protected static SocialGameManager defaultManager = null;	public static SocialGameManager DefaultManager	{
		get 		{
		    if (defaultManager == null) {
			    defaultManager = new SocialGameManager();

                PlayGamesPlatform.Activate();
            }
			return defaultManager;
		}
	}

    public bool isSignedIn
    {
        get { return _isSignedIn; }
    }

    public void AutoSignInIfNeed(Action<bool> callback)
    {
        // Signs in if the last attempt succeeded, or if no attempt was ever made
        // ("SocialSignInTry" absent). A user whose sign-in failed or who signed out is not
        // prompted automatically again.
        var signedIn = PlayerPrefs.HasKey("SocialSignIn") ? 
            PlayerPrefs.GetInt("SocialSignIn") > 0 : false;
        var signInTry = PlayerPrefs.HasKey("SocialSignInTry") ? 
            false : true;
        if (signedIn || signInTry)
        {
            PlayerPrefs.SetInt("SocialSignInTry", 1);
            PlayerPrefs.Save();
            //sign in or try to sign in for first time
            SignIn(callback);
        }
    }

    public void SignIn(Action<bool> callback)
    {
        if (isSignedIn)
            return;

        // The callback runs once authentication finishes. The saved result decides whether
        // AutoSignInIfNeed retries on the next launch.
        Social.localUser.Authenticate((bool success) =>
        {
            _isSignedIn = success;
            PlayerPrefs.SetInt("SocialSignIn", success ? 1 : 0);
            PlayerPrefs.Save();
            callback(success);
        });        
    }

    public void SignOut()
    {
        PlayGamesPlatform.Instance.SignOut();
        _isSignedIn = false;
        PlayerPrefs.SetInt("SocialSignIn", 0);
        PlayerPrefs.Save();
    }

    public void PostLeaderboard(long score, string board)
    {
        if (isSignedIn)
        {
            Social.ReportScore(score,
                board, (bool success) =>
                {});
        }
    }

    public void PostMainLeaderboard(long score)
    {
        PostLeaderboard(score, MAIN_LEADERBOARD_ID);
    }

    public void ShowMainLeaderboard()
    {
        ShowLeaderboard(MAIN_LEADERBOARD_ID);
    }

    public void ShowLeaderboard(string board)
    {
        if (isSignedIn)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI(board);
        }
    }

    public void ShowAllLeaderboards()
    {
        if (isSignedIn)
        {
            Social.ShowLeaderboardUI();
        }
    }
}
