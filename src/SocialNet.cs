/*
 * Share button: on a release that lands on its collider, it logs a share event and opens a share
 * page in the browser, choosing the target from the GameObject's name.
 */
using UnityEngine;

public class SocialNet : MonoBehaviour 
{
    void Start()
    {
    }
    
	void Update()
    {
	}

	void OnMouseUp()
	{
        if (!Utils.CheckHitThisCollider(this))
        {
            return;
        }

	    var smallPictureUrl = "http://puzzle-studio.example/laserbox/images/laserbox_icon.jpg";
	    var pictureUrl = "http://puzzle-studio.example/laserbox";
	    const string title = "LaserBox";
	    var description = "LaserBox - " + Localization.GetText("exercise_your_brain");
	    // {0} takes a share-service code and {1} the query below, in which each value is
	    // URL-escaped.
	    const string url = "http://share.yandex.ru/go.xml?service={0}&{1}";
	    var query = string.Format("url={0}&title={1}&description={2}&image={3}", WWW.EscapeURL(pictureUrl), WWW.EscapeURL(title), WWW.EscapeURL(description), WWW.EscapeURL(smallPictureUrl));

        // The "ButtonLinkOK" case uses this fixed, already-escaped link instead of the shared
        // query.
        var okShareUrl = "http://line.me/R/msg/text/?LaserBox%20Puzzle%20Game%20http%3A%2F%2Fwww.puzzle-studio.example%2Flaserbox";

        Analitics.Provider.LogEvent("about", "share", name, 0);
        // Names not listed still log the share event but open nothing.
        switch (name)
	    {
            case "ButtonLinkVK":
                Application.OpenURL(string.Format(url, "vkontakte", query));
                break;
            case "ButtonLinkOK":
                Application.OpenURL(okShareUrl);
                break;
            case "ButtonLinkFB":
                Application.OpenURL(string.Format(url, "facebook", query));
                break;
            case "ButtonLinkTW":
                Application.OpenURL(string.Format(url, "twitter", query));
                break;
            case "ButtonLinkMM":
                Application.OpenURL(string.Format(url, "moimir", query));
                break;
            case "ButtonLinkLJ":
                Application.OpenURL(string.Format(url, "lj", query));
                break;
            case "ButtonLinkGP":
                Application.OpenURL(string.Format(url, "gplus", query));
                break;
		}
	}
}
