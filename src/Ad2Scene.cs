using UnityEngine;

public class Ad2Scene : MonoBehaviour {

    // Use this for initialization
    void Start () 
    {
        var Button = GameObject.Find("MainScene/StatusPanel/BackBtn");
        var Script = Button.GetComponent<BackBtn>();
        // The back button and the Escape key both leave through Exit, reaching the main menu.
        Script.EndSceneFunc = Exit;
    }
	
    // Update is called once per frame
    void Update () 
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Exit();
        }
    }

    void Exit()
    {
        SceneChange.FromAdToMainMenu();
    }
}
