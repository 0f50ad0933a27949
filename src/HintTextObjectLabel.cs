/*
 * A label whose text is set to the localized "Hints" string after the base setup.
 */
using UnityEngine;

[RequireComponent(typeof (GUIText))]
public class HintTextObjectLabel : ObjectLabel
{
    protected override void SetText()
    {
        base.SetText();
        text.text = Localization.GetText("Hints");
    }
}
