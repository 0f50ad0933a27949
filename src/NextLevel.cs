/*
 * Fills the attached GUIText with the localized text for localizeKey, leaving it empty in the Day
 * chapter or when the current level index is 19 or higher.
 */
using System;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Common;

[RequireComponent(typeof(GUIText))]
public class NextLevel : MonoBehaviour 
{
    public string localizeKey;
    // Use this for initialization
    void Awake () 
    {
        GetComponent<GUIText>().text = string.Empty;
        if (SceneSharingInfo.CurrentLevel.Chapter == ChapterId.Day)
        {
            return;
        }

        if (SceneSharingInfo.CurrentLevel.Index < 19) 
        {
            GetComponent<GUIText>().text = Localization.GetText(localizeKey);
        }
	}
}
