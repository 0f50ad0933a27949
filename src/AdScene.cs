using UnityEngine;

public class AdScene : MonoBehaviour {
    
    // Use this for initialization
    void Start () 
    {
        var Button = GameObject.Find("MainScene/StatusPanel/BackBtn");
        var Script = Button.GetComponent<BackBtn>();
        // Routing the back button to Exit makes it match the Escape key path.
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
