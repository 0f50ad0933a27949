/*
 * Leaves the calendar purchase screen from the back button or Escape. Exit returns to the calendar
 * when SceneSharingInfo.ReturnToCalendarFromPurchase is set, and otherwise to the main purchase
 * menu.
 */
using Assets.Scripts.Common;
using UnityEngine;

public class PurchaseCalendarScene : MonoBehaviour {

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
        if (SceneSharingInfo.ReturnToCalendarFromPurchase)
        {
            SceneChange.FromPurchaseToCalendar();
        }
        else
        {
            SceneChange.FromSomePurchasesToPurchase();
        }
    }

}
