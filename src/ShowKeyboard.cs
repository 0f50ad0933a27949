using UnityEngine;

public class ShowKeyboard : MonoBehaviour
{
    TouchScreenKeyboard keyboard;

    // Use this for initialization
    void Start ()
    {
    }
	
    // Update is called once per frame
    void Update ()
    {
        if (keyboard == null) {
            // Opens the keyboard once; the field stays set afterwards, so later frames never
            // reopen it.
            keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, false, false, false, false, "Enter promo code");
        }
    }
}
