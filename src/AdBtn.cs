/*
 * Shows the button sprite of the ad app picked by the static AdAppNum. On click it plays a sound,
 * flags that app in PlayerPrefs and opens its link.
 */
using UnityEngine;

public class AdBtn : MonoBehaviour
{
    private SoundScript _soundScript;
    private AdAppInfo _adAppInfo;

    public enum AdAppEnum
    {
        Box,
        Hard
    }
    static public AdAppEnum AdAppNum = AdAppEnum.Hard;


    [System.Serializable]
    public class AdAppInfo
    {
        public Sprite ButtonSprite;
        public string Link;
        public string LinkApple;
    }
    public System.Collections.Generic.List<AdAppInfo> AdAppInfoArray = new System.Collections.Generic.List<AdAppInfo>();

	// Use this for initialization
    void Start()
    {
        
        _soundScript = SoundScript.GetInstance();
        // The enum value indexes the list, so Box takes entry 0 and Hard entry 1, and the list
        // must be long enough.
        _adAppInfo = AdAppInfoArray[(int)AdAppNum];
        var sprite = Utils.GetComponentChecked<SpriteRenderer>(this);
        sprite.sprite = _adAppInfo.ButtonSprite;
	}

    void OnMouseUp()
    {
        _soundScript.Play("click");
        // The key is the enum name, such as "Hard".
        PlayerPrefs.SetInt(AdAppNum.ToString("g"), 1);
        Application.OpenURL(_adAppInfo.Link);
    }
}
