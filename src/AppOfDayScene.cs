/*
 * Returns from the promo scene to the main menu. It does this when the scene's back button fires
 * its end callback, or when Escape (the Android back key) is pressed.
 */
using UnityEngine;
using Assets.Scripts.DownloadManagerNS;
using Assets.Scripts.DayLevelsManagerNS;
using Assets.Scripts.Common;

public class AppOfDayScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GameObject BackBtn = GameObject.Find("MainScene/BackBtn");
        // Both exit paths go through Exit, so they share one scene change.
        BackBtn.GetComponent<BackBtn>().EndSceneFunc = Exit;
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Exit();
        }
	}

	void Exit()
	{
        SceneChange.FromPromoToMainMenu();
	}
}
