/*
 * On Awake, replaces the attached GUIText's text with the localized string for localizeKey.
 */
using UnityEngine;
[RequireComponent(typeof(GUIText))]
public class LocalizationText : MonoBehaviour 
{
	public string localizeKey;
	void Awake () 
	{
		GetComponent<GUIText>().text = Localization.GetText(localizeKey);
	}
}
