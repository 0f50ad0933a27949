/*
 * The back button and the Escape key both leave the purchase scene for the main menu through
 * SceneChange.FromPurchaseToMainMenu.
 */
using UnityEngine;

public class PurchaseScene : MonoBehaviour {
    void Start() {
        var backbtn_go = GameObject.Find("MainScene/BackBtn");
        BackBtn backbtn = backbtn_go.GetComponent<BackBtn>();
        backbtn.EndSceneFunc = Exit;
    }
    
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Exit();
        }
    }

    void Exit() {
        SceneChange.FromPurchaseToMainMenu();
    }
}
