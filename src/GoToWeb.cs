/*
 * Plays a click on press; on a release over its collider, logs an analytics event and opens the
 * URL set in the inspector.
 */
using UnityEngine;

public class GoToWeb : MonoBehaviour 
{

	private SoundScript _soundScript;
	public string url;
	// Use this for initialization
	void Start () 
	{
		_soundScript = SoundScript.GetInstance();
	}
	void Awake ()
	{
	
	}
	
	void OnMouseDown()
	{
		_soundScript.Play("click");
	}

	void OnMouseUp()
	{
		if(!this.CheckHitThisCollider()) return;
		// URLs containing "sumup" are logged under their own category, and all others as about
		// links.
		if(url.Contains("sumup"))
		{
			Analitics.Provider.LogEvent("sumup", "sumup", this.url,0);
		}
		else
		{
			Analitics.Provider.LogEvent("about", "link", this.url,0);
		}
		Application.OpenURL(url);
	}
}
