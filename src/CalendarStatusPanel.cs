/*
 * Sets the panel's "LevelLabel" text to the name of the chapter stored in SceneSharingInfo when
 * the scene starts.
 */
using UnityEngine;
using Assets.Scripts.Common;

public class CalendarStatusPanel : MonoBehaviour {
  private Transform levelLabel;
  private GUIText levelLabelText;

  /// <summary>
  /// The child and its GUIText are looked up once in Awake and reused in Start.
  /// </summary>
  void Awake() {
    levelLabel = Utils.FindChildChecked(this, "LevelLabel");
    levelLabelText = Utils.GetComponentChecked<GUIText>(levelLabel);
  }

  void Start() {
    levelLabelText.text = LevelsManager.Instance.GetChapterName(SceneSharingInfo.CurrentChapter);
  }
}
