/*
 * Wires the calendar scene's back button and the Escape key to the same exit, which returns to the
 * main menu.
 */
using UnityEngine;
using Assets.Scripts.Common;

/// <summary>
/// Controller for calendar scene
/// </summary>
public class CalendarScene : MonoBehaviour {
  void Start() {
    // Found by its full hierarchy path, so renaming or moving the button breaks this lookup.
    GameObject go = GameObject.Find("MainScene/StatusPanel/BackBtn");
    BackBtn backBtn = go.GetComponent<BackBtn>();
    backBtn.EndSceneFunc = new BackBtn.EndScene(Exit);
  }

  void Update() {
    if(Input.GetKeyDown(KeyCode.Escape)) {
      Exit();
    }
  }

  private void Exit() {
    SceneChange.FromCalendarToMainMenu();
  }
}
