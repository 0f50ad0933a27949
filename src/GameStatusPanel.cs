/*
 * Fills the child "LevelLabel" text with the chapter name, a slash and the one-based level number;
 * a level with Index 4 shows as 5.
 */
using Assets.Scripts.Common;
using UnityEngine;

public class GameStatusPanel : MonoBehaviour
{
    protected Transform levelLabel;
    protected GUIText levelLabelText;

    private void Awake()
    {
        levelLabel = Utils.FindChildChecked(this, "LevelLabel");
        levelLabelText = Utils.GetComponentChecked<GUIText>(levelLabel);
    }

    void Start()
    {
        levelLabelText.text = LevelsManager.Instance.GetChapterName(SceneSharingInfo.CurrentChapter) + '/' + (SceneSharingInfo.CurrentLevel.Index + 1).ToString();
    }
}
