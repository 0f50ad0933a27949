/*
 * Main menu startup: initializes the download manager, plays the menu theme and, after the
 * automatic sign-in attempt, posts the point total to the main leaderboard. Escape quits.
 */
using UnityEngine;
using Assets.Scripts.DownloadManagerNS;
using Assets.Scripts.Common;

public class MainScene : MonoBehaviour {
	
	void Start () {
        DownloadManager.Init();
		SoundScript.GetInstance().PlayMenuTheme();
        SocialGameManager.DefaultManager.AutoSignInIfNeed(success =>
        {
            SocialGameManager.DefaultManager.PostMainLeaderboard(LevelsManager.Instance.Points);
        });
    }

	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}
