/*
 * Shows the one-based level number and the hint count in two child text labels, and refreshes the
 * count whenever the shop raises its hint-changed event while the panel is enabled.
 */
using Assets.Scripts.Common;
using UnityEngine;

public class HintGameStatusPanel : MonoBehaviour
{

    protected Transform levelLabel;
    protected Transform hintCountLabel;

    protected GUIText levelLabelText;
    protected GUIText hintCountLabelText;

    private void Awake()
    {
        levelLabel = Utils.FindChildChecked(this, "LevelLabel");
        levelLabelText = Utils.GetComponentChecked<GUIText>(levelLabel);

        hintCountLabel = Utils.FindChildChecked(this, "HintCountLabel");
        hintCountLabelText = Utils.GetComponentChecked<GUIText>(hintCountLabel);
    }

    void OnEnable()
    {
        ShopManager.HintChangedEvent += HintChanged;
    }

    void OnDisable()
    {
        // Unsubscribing on disable keeps the static event from calling into a disabled or
        // destroyed panel.
        ShopManager.HintChangedEvent -= HintChanged;
    }
    
    void Start()
    {
        if (SceneSharingInfo.CurrentChapter != ChapterId.Day)
            levelLabelText.text = (SceneSharingInfo.CurrentLevel.Index + 1).ToString();
        else
            levelLabelText.text = "0";
        // Sets the starting count, since the subscription only reacts to events raised after it.
        HintChanged();
    }

    private void HintChanged()
    {
        // Infinite hints show " *" in place of a number.
        hintCountLabelText.text = !ShopManager.IsHintsInfinitive ? ShopManager.NumberOfHints.ToString() : " *";
    }
}
