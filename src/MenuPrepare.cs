/*
 * Sends the level menu back to the main menu in two ways: from the status panel's back button, by
 * handing Exit to BackBtn.EndSceneFunc, and from the Escape key.
 */
using Assets.Scripts.Common;
using UnityEngine;

public class MenuPrepare : MonoBehaviour {

    void Start()
    {
        GameObject go = GameObject.Find("MainScene/StatusPanel/BackBtn");
        BackBtn backBtn = go.GetComponent<BackBtn>();
        backBtn.EndSceneFunc = Exit;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Exit();
            
        }
    }

    private void Exit()
    {
        SceneChange.FromLevelMenuToMainMenu();
    }
}
