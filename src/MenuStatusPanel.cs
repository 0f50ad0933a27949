/*
 * Shows the current chapter's name in the child LevelLabel. The GUIText is looked up in Awake so
 * that Start, which runs after it, can write to it.
 */
using Assets.Scripts.Common;
using UnityEngine;

public class MenuStatusPanel : MonoBehaviour
{
    #region Поля

    private Transform levelLabel;
    private GUIText levelLabelText;

    #endregion

    void Awake()
    {
        levelLabel = Utils.FindChildChecked(this, "LevelLabel");
        levelLabelText = Utils.GetComponentChecked<GUIText>(levelLabel);
    }

    void Start()
    {
        levelLabelText.text = LevelsManager.Instance.GetChapterName(SceneSharingInfo.CurrentChapter);
    }
}
