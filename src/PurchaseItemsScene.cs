/*
 * Sends the chapter shop screen's back button and Escape key to one Exit, which returns to the
 * purchase scene through SceneChange.
 */
using UnityEngine;

public class PurchaseItemsScene : MonoBehaviour {
        void Start () {
            var backbtn_go = GameObject.Find ("MainScene/StatusPanel/BackBtn");
            BackBtn backbtn = backbtn_go.GetComponent<BackBtn>();
            backbtn.EndSceneFunc = Exit;
        }
        
        void Update () {
            if (Input.GetKeyDown (KeyCode.Escape)) {
                Exit();
            }
        }

        void Exit() {
            SceneChange.FromSomePurchasesToPurchase();
        }
}
