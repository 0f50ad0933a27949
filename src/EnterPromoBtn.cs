/*
 * Opens the on-screen keyboard when the button is tapped, then checks the finished text against
 * fixed codes and two checksum schemes. A matching code can unlock every chapter, grant hints,
 * remove day levels or sign out. PlayerPrefs keys record one-time grants. OnMouseUp opens the
 * keyboard and Update polls it each frame until it is done, then clears it. Results are shown in
 * the info label that Start looks up.
 */
using UnityEngine;
using System;
using Assets.Scripts.DownloadManagerNS;
using Assets.Scripts.DayLevelsManagerNS;
using Assets.Scripts.Common;

public class EnterPromoBtn : MonoBehaviour {

	/// <summary>
	/// Non-null only while a keyboard is open. It also acts as the guard that stops a second
	/// keyboard from opening.
	/// </summary>
	TouchScreenKeyboard keyboard; 
	SoundScript _soundScript;
	SpriteRenderer spriteRenderer;
	/// <summary>
	/// Stays null when the scene has no MainScene/InfoPanel/InfoLabel object.
	/// </summary>
	GUIText infoText;

	public Sprite NormalBtn;
	public Sprite PressedBtn;

	// Use this for initialization
	void Start () {
		// Fetched in Start, so OnMouseDown relies on Start having run before the first press.
		_soundScript = SoundScript.GetInstance();
		var textgo = GameObject.Find("MainScene/InfoPanel/InfoLabel");
        if(textgo != null)
        {
            infoText = Utils.GetComponentChecked<GUIText> (textgo);
        }
	}
	
	void Awake()
	{
		spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
		// Sets the normal sprite at load so the button never starts in the pressed look.
		spriteRenderer.sprite = NormalBtn;
	}

	void OnMouseDown()
	{
		// The pressed sprite lasts only until release, when OnMouseUp restores the normal one.
		spriteRenderer.sprite = PressedBtn;
		_soundScript.Play("click");
	}

	void OnMouseUp()
	{
		spriteRenderer.sprite = NormalBtn;
		// The sprite is restored first, so a release dragged off the button still clears the
		// pressed look before the tap is dropped.
		if(!Utils.CheckHitThisCollider(this)) return;
		// Taps made while a keyboard is already open are ignored.
		if(keyboard==null)
			keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, false, false, false, false, "Enter promo code"); 
	}
	
	void Update () {
        // Filled by the X-hints test inside its else-if condition, so that branch can use the hint
        // count without computing it twice.
        int val = 0;
        if(keyboard!=null)
        if (keyboard.done)
        {
            try
            {
                // The text is upper-cased for every comparison, so codes ignore case. Because &&
                // binds tighter than ||, each of the two unlock codes is paired only with its own
                // date window.
                if (keyboard.text.ToUpperInvariant() == "MONOMO APP" && DateTime.Today <= new DateTime(2015, 5, 1) ||
                    keyboard.text.ToUpperInvariant() == "APPGRATUITA" && DateTime.Today >= new DateTime(2015, 2, 19) && DateTime.Today <= new DateTime(2015, 2, 21))
                {
                    infoText.text = Localization.GetText("promoisvalid");
                    // Sets the unlock for this session and also saves it to PlayerPrefs so it
                    // lasts across restarts.
                    LevelsManager.Instance.allChaptersAvailable = true;
                    PlayerPrefs.SetInt("allChaptersAvailable", 1);
                    SoundScript.GetInstance().Play("winmenu");
                }
                else if (keyboard.text.ToUpperInvariant() == "5HINTS")
                {
                    // Works only once per install. Entering it again gives no message and no
                    // sound.
                    if (!PlayerPrefs.HasKey("hints5promo"))
                    {
                        ShopManager.GiveHints(5);
                        PlayerPrefs.SetInt("hints5promo", 1);
                        SoundScript.GetInstance().Play("winmenu");
                    }
                }
                else if (keyboard.text.ToUpperInvariant() == "DEL")
                {
                    DayLevelsUpdate.RemoveAllDayLevels();
                    SoundScript.GetInstance().Play("winmenu");
                }
                else if (keyboard.text.ToUpperInvariant() == "SIGNOUT")
                {
                    SocialGameManager.DefaultManager.SignOut();
                    SoundScript.GetInstance().Play("winmenu");
                }
                else if (keyboard.text.ToUpperInvariant() == "SETALLPASSED")
                {
                    SoundScript.GetInstance().Play("winmenu");
                }
                else if (keyboard.text.ToUpperInvariant()=="SETALLDAYPASSED")
                {
                    SoundScript.GetInstance().Play("winmenu");
                }
                else if (IsValidPromoFor5Hints(keyboard.text.ToUpperInvariant()))
                {
                     // The key is built from the current month and year, not from the text. So
                     // only one monthly grant is possible per month, whichever valid code is
                     // typed.
                     var key = "hints5promo_" + DateTime.Now.Month.ToString() + '_' + DateTime.Now.Year.ToString();
                    if (!PlayerPrefs.HasKey(key))
                    {
                        Debug.Log(key + " 5hints");
                        Analitics.Provider.LogEvent("about", "promo5hints", keyboard.text.ToUpperInvariant());
                        ShopManager.GiveHints(5);
                        PlayerPrefs.SetInt(key, 1);
                        SoundScript.GetInstance().Play("winmenu");
                    }
                    else
                    {
                        Debug.Log(key + " 5hints NO");
                        Analitics.Provider.LogEvent("about", "promo5hints_repeat", keyboard.text.ToUpperInvariant());
                        infoText.text = Localization.GetText("promoisnotvalid");
                    }
                }
                else if ((val = GetValidPromoForXHints(keyboard.text.ToUpperInvariant()))>0)
                {
                    // The key holds the code text, so each distinct valid code grants once.
                    var key = "hintsXpromo_" + keyboard.text.ToUpperInvariant();
                    // A count of 100 or more is refused and reported as invalid, the same as a
                    // repeated code.
                    if (!PlayerPrefs.HasKey(key) && val < 100) 
                    {
                        Debug.Log(key + " " + val);
                        Analitics.Provider.LogEvent("about", "promoXhints", keyboard.text.ToUpperInvariant());
                        ShopManager.GiveHints(val);
                        PlayerPrefs.SetInt(key, 1);
                        SoundScript.GetInstance().Play("winmenu");
                    }
                    else
                    {
                        Debug.Log(key + " Xhints NO");
                        Analitics.Provider.LogEvent("about", "promoXhints_repeat", keyboard.text.ToUpperInvariant());
                        infoText.text = Localization.GetText("promoisnotvalid");
                    }
                }
                else if (keyboard.text.IndexOf(' ') >= 0 && keyboard.text.Remove(keyboard.text.IndexOf(' ')).ToUpperInvariant() == "SETPOINTS")
                {
                    SoundScript.GetInstance().Play("winmenu");
                }
                else 
                {
                    // Any text that matches none of the branches, including an empty entry, is
                    // reported as invalid.
                    infoText.text = Localization.GetText("promoisnotvalid"); 
                }
            }
            finally
            {
                // Runs even if a branch throws, so the keyboard is always dropped and the same
                // text is not processed again on the next frame.
                keyboard = null;
            }
        }
	}
    /// <summary>
    /// Adds a weight for each character: letter groups carry large weights, digits count their face
    /// value, and anything else adds nothing. The code is valid when the total equals year + month
    /// * 10000; for example, in month 3 the total must be 30000 plus the year. Callers pass
    /// upper-cased text, so lowercase letters never reach the switch.
    /// </summary>
    private bool IsValidPromoFor5Hints(string promo)
    {
        Debug.Log(promo);
        var digitSum = 0;
        foreach (var item in promo)
        {
            switch (item)
            {
                case 'A':
                case 'B':
                    digitSum += 500;
                    break;
                case 'C':
                case 'D':
                    digitSum += 1000;
                    break;
                case 'E':
                case 'F':
                    digitSum += 2000;
                    break;
                case 'G':
                case 'H':
                    digitSum += 5000;
                    break;
                case 'I':
                case 'J':
                    digitSum += 10000;
                    break;
                case 'K':
                case 'L':
                    digitSum += 10;
                    break;
                case 'M':
                case 'N':
                    digitSum += 50000;
                    break;
                case 'O':
                case 'P':
                    digitSum += 75000;
                    break;
                case 'Q':
                case 'R':
                    digitSum += 100000;
                    break;
                case 'S':
                case 'T':
                case 'U':
                case 'V':
                    digitSum += 25000;
                    break;
                case '1':
                    digitSum += 1;
                    break;
                case '2':
                    digitSum += 2;
                    break;
                case '3':
                    digitSum += 3;
                    break;
                case '4':
                    digitSum += 4;
                    break;
                case '5':
                    digitSum += 5;
                    break;
                case '6':
                    digitSum += 6;
                    break;
                case '7':
                    digitSum += 7;
                    break;
                case '8':
                    digitSum += 8;
                    break;
                case '9':
                    digitSum += 9;
                    break;
                default:
                    break;
            }
        }
        // Compares against the current local date, so a code is accepted only in the month it was
        // made for.
        if (digitSum == DateTime.Now.Year + DateTime.Now.Month * 10000)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Ignores the first five characters, whatever they are, and adds the weights of the rest. The
    /// last two decimal digits of the sum must equal the current month (1-12); the hundreds and
    /// above become the hint count. For example, a sum of 1203 in March gives 1203 % 100 = 3, which
    /// matches, so the method returns 12. A return of 0 means no match.
    /// </summary>
    private int GetValidPromoForXHints(string promo)
    {
        Debug.Log(promo);
        var digitSum = 0;
        // Text shorter than five characters returns 0. Exactly five leaves nothing after the
        // prefix, giving a sum of 0, which never matches a month.
        if (promo.Length < 5)
            return 0;
        promo = promo.Remove(0, 5);
        foreach (var item in promo)
        {
            switch (item)
            {
                case 'A':
                case 'B':
                case 'C':
                case 'D':
                    digitSum += 5000;
                    break;
                case 'E':
                case 'F':
                case 'G':
                case 'H':
                    digitSum += 1000;
                    break;
                case 'I':
                case 'J':
                case 'K':
                case 'L':
                    digitSum += 500;
                    break;
                case 'M':
                case 'N':
                    digitSum += 200;
                    break;
                case 'O':
                case 'P':
                    digitSum += 100;
                    break;
                case 'Q':
                case 'R':
                    digitSum += 50;
                    break;
                case 'S':
                case 'T':
                    digitSum += 20;
                    break;
                case 'U':
                case 'V':
                    digitSum += 10;
                    break;
                case 'W':
                case 'X':
                    digitSum += 5;
                    break;
                case 'Y':
                case 'Z':
                    digitSum += 2;
                    break;
                case '1':
                    digitSum += 1;
                    break;
                case '2':
                    digitSum += 2;
                    break;
                case '3':
                    digitSum += 3;
                    break;
                case '4':
                    digitSum += 4;
                    break;
                case '5':
                    digitSum += 5;
                    break;
                case '6':
                    digitSum += 6;
                    break;
                case '7':
                    digitSum += 7;
                    break;
                case '8':
                    digitSum += 8;
                    break;
                case '9':
                    digitSum += 9;
                    break;
                default:
                    break;
            }
        }
        // A sum below 100 can still match; for example, 5 in May passes but returns 5 / 100 = 0,
        // which the caller treats as no code.
        if (digitSum % 100 == DateTime.Now.Month)
        {
            return digitSum / 100;
        }
        return 0;
    }
}
