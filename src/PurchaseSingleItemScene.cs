/*
 * The back button and Escape both return from the single-chapter shop straight to the main menu
 * rather than to the purchase scene.
 */
using UnityEngine;

public class PurchaseSingleItemScene : MonoBehaviour {
    void Start () {
        var backbtn_go = GameObject.Find ("MainScene/StatusPanel/BackBtn");
        BackBtn backbtn = backbtn_go.GetComponent<BackBtn>();
        backbtn.EndSceneFunc = Exit;
    }
        
    void Update () {
        if (Input.GetKeyDown (KeyCode.Escape)) { Exit(); }
    }

    void Exit() { SceneChange.FromPurchaseToMainMenu(); }
}
