/*
 * Opens a share page for the game in the browser when this object is clicked. Each button instance
 * picks a network through numberOfButton. A click logs the choice and sends an about/share
 * analytics event. It then opens either the aggregator URL with escaped page parameters or a
 * fixed, pre-encoded URL for that network.
 */
using UnityEngine;

public class SocialNetBtn : MonoBehaviour {

    /// <summary>
    /// Unity stores the chosen member as its number, so inserting or reordering members changes
    /// what existing buttons point to.
    /// </summary>
    public enum SocialNetEnum
    {
        none,
        facebook,
        linkedin,
        googleplus,
        twitter,
        vk,
        lj,
        pinterest,
        ok,
        mixi,
        telegram,
        line,
        kakao
    }


    /// <summary>
    /// Set per button in the inspector; none makes the click do nothing.
    /// </summary>
    public SocialNetEnum numberOfButton;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}



	/// <summary>
	/// Unity calls this when the pointer is pressed over this object's collider.
	/// </summary>
	private void OnMouseDown()
	{
        if (numberOfButton == SocialNetEnum.none)
            return;
        string url1 = "http://studio.example/laserbox/winter/images/laserbox_icon_winter.jpg";
        string url2 = "http://studio.example/laserbox/winter";
        string title = "LaserBox Winter";
        string description = "LaserBox Winter" + " - " + Localization.GetText("exercise_your_brain");
        string YANDEX_URL = "http://share.yandex.ru/go.xml?service={0}&{1}";
        // Each value is escaped on its own, so spaces or ampersands in the localized description
        // cannot break the query string. The result fills the {1} slot of YANDEX_URL, and the
        // service name fills {0}.
        string parameters = string.Format("url={0}&title={1}&description={2}&image={3}", WWW.EscapeURL(url2), WWW.EscapeURL(title), WWW.EscapeURL(description), WWW.EscapeURL(url1));

        string LINKEDIN_URL = "https://www.linkedin.com/shareArticle?mini=true&url=www.studio.example/laserbox/winter&title=LaserBox%20Winter%20Puzzle%20Game&summary=Train%20your%20brain%20and%20enjoy!&source=";
        string PINTEREST_URL = "https://pinterest.com/pin/create/button/?url=LaserBox%20Winter%20Puzzle%20Game&media=www.studio.example/laserbox/winter&description=Train%20your%20brain%20and%20enjoy!";
        string TELEGRAM_URL = "https://telegram.me/share/url?url=http%3A%2F%2Fwww.studio.example%2Flaserbox%2Fwinter&text=LaserBox%20Winter%20Puzzle%20Game";
        string KAKAO_URL = "https://story.kakao.com/share?url=http%3A%2F%2Fwww.studio.example%2Flaserbox%2Fwinter";
        string LINE_URL = "http://line.me/R/msg/text/?LaserBox%20Puzzle%20Game%20http%3A%2F%2Fwww.studio.example%2Flaserbox%2Fwinter";
        string MIXI_URL = "https://mixi.jp/share.pl?mode=login&u=http%3A%2F%2Fwww.studio.example%2Flaserbox%2Fwinter";
        switch (numberOfButton)
        {
            // Every case logs, records an analytics event with category about, action share, a
            // per-network label and value 0, then opens the URL. Labels differ from member names
            // for googleplus (gplus), vk (vkontakte) and ok (odnoklassniki), and those same labels
            // are the service names passed to the aggregator.
            case SocialNetEnum.facebook: Debug.Log("facebook"); Analitics.Provider.LogEvent("about", "share", "facebook", 0); Application.OpenURL(string.Format(YANDEX_URL, "facebook", parameters)); break;
            case SocialNetEnum.linkedin: Debug.Log("linkedin"); Analitics.Provider.LogEvent("about", "share", "linkedin", 0); Application.OpenURL(LINKEDIN_URL); break;
            case SocialNetEnum.googleplus: Debug.Log("googleplus"); Analitics.Provider.LogEvent("about", "share", "gplus", 0); Application.OpenURL(string.Format(YANDEX_URL, "gplus", parameters)); break;
            case SocialNetEnum.twitter: Debug.Log("twitter"); Analitics.Provider.LogEvent("about", "share", "twitter", 0); Application.OpenURL(string.Format(YANDEX_URL, "twitter", parameters)); break;
            case SocialNetEnum.vk: Debug.Log("vk"); Analitics.Provider.LogEvent("about", "share", "vkontakte", 0); Application.OpenURL(string.Format(YANDEX_URL, "vkontakte", parameters)); break;
            case SocialNetEnum.lj: Debug.Log("lj"); Analitics.Provider.LogEvent("about", "share", "lj", 0); Application.OpenURL(string.Format(YANDEX_URL, "lj", parameters)); break;
            case SocialNetEnum.pinterest: Debug.Log("pinterest"); Analitics.Provider.LogEvent("about", "share", "pinterest", 0); Application.OpenURL(PINTEREST_URL); break;
            case SocialNetEnum.ok: Debug.Log("ok"); Analitics.Provider.LogEvent("about", "share", "odnoklassniki", 0); Application.OpenURL(string.Format(YANDEX_URL, "odnoklassniki", parameters)); break;
            case SocialNetEnum.mixi: Debug.Log("mixi"); Analitics.Provider.LogEvent("about", "share", "mixi", 0); Application.OpenURL(MIXI_URL); break;
            case SocialNetEnum.telegram: Debug.Log("telegram"); Analitics.Provider.LogEvent("about", "share", "telegram", 0); Application.OpenURL(TELEGRAM_URL); break;
            case SocialNetEnum.line: Debug.Log("line"); Analitics.Provider.LogEvent("about", "share", "line", 0); Application.OpenURL(LINE_URL); break;
            case SocialNetEnum.kakao: Debug.Log("kakao"); Analitics.Provider.LogEvent("about", "share", "kakao", 0); Application.OpenURL(KAKAO_URL); break;
            default:
                break;
        }
	}

}
