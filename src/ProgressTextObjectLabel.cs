/*
 * Label that lets the base ObjectLabel set its text, then replaces it with the localized "Loading"
 * string.
 */
using Assets.Scripts.Common;
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class ProgressTextObjectLabel : ObjectLabel
{
    protected override void SetText()
    {
        base.SetText();
        text.text = Localization.GetText("Loading");
    }
}
