/*
 * Sets up the hint shop screen: the back button and Escape key both call Exit. When IsAdditive is
 * set, the scene's own camera AudioListener is turned off. On the first Update it places the
 * Location object of each of the three hint buttons, using the paths from
 * PurchaseHints.GetParentByNum.
 */
using UnityEngine;

public class PurchaseHintsScene : MonoBehaviour {
    bool firstRun = true;


    /// <summary>
    /// Static, so its value at Start and at Exit decides whether this screen is treated as an
    /// overlay or as a scene of its own.
    /// </summary>
    public static bool IsAdditive = false;

    void Start() {
        var backbtn_go = GameObject.Find("HintScene/MainScene/StatusPanel/BackBtn");
        BackBtn backbtn = backbtn_go.GetComponent<BackBtn>();
        backbtn.EndSceneFunc = Exit;

        if (IsAdditive) {
            var maincameraGo = GameObject.Find("HintScene/Main Camera");
            maincameraGo.GetComponent<AudioListener>().enabled = false;
        }
    }

    void Update() {
        // Runs once, on the first frame, which comes after the Start calls of the objects present
        // when the scene loads.
        if (firstRun) {
            var tempBtn = GameObject.Find(PurchaseHints.GetParentByNum(0) + "ButtonHint");
            var olc = tempBtn.GetComponent<ObjectCenterLabel>();

            var tempLocation = GameObject.Find(PurchaseHints.GetParentByNum(0) + "Location");
            // Places the Location object 0.05 world units below the top-left corner that the
            // button's ObjectCenterLabel reports; the same step repeats for buttons 1 and 2.
            tempLocation.transform.position = olc.LeftUpCornerOffsetWorld + new Vector3(0, -0.05f, 0);

            tempBtn = GameObject.Find(PurchaseHints.GetParentByNum(1) + "ButtonHint");
            olc = tempBtn.GetComponent<ObjectCenterLabel>();

            tempLocation = GameObject.Find(PurchaseHints.GetParentByNum(1) + "Location");
            tempLocation.transform.position = olc.LeftUpCornerOffsetWorld + new Vector3(0, -0.05f, 0);

            tempBtn = GameObject.Find(PurchaseHints.GetParentByNum(2) + "ButtonHint");
            olc = tempBtn.GetComponent<ObjectCenterLabel>();

            tempLocation = GameObject.Find(PurchaseHints.GetParentByNum(2) + "Location");
            tempLocation.transform.position = olc.LeftUpCornerOffsetWorld + new Vector3(0, -0.05f, 0);
            firstRun = false;
        }

        if (Input.GetKeyDown(KeyCode.Escape)) {
            Exit();
        }

    }

    /// <summary>
    /// As an overlay the hint shop is hidden through SceneChange; otherwise control returns to the
    /// purchase scene.
    /// </summary>
    void Exit() {
        if (IsAdditive) {
            SceneChange.HidePurchaseHints();
        } else {
            SceneChange.FromSomePurchasesToPurchase();
        }
    }
}
