/*
 * Secondary day-chapter button. It clicks on press, and a release over its own collider stores the
 * Day chapter for the next scene and opens the calendar.
 */
using UnityEngine;
using Assets.Scripts.Common;

public class LevelDayBtnMenu : MonoBehaviour
{
    SoundScript soundScript;
	SpriteRenderer spriteRenderer;

	void Awake()
	{
		soundScript = SoundScript.GetInstance();

		spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
	}

	// Use this for initialization
	void Start () {
	}

	void OnMouseDown()
	{
		soundScript.Play("click");

	}
	
	void OnMouseUp()
	{
		if(Utils.CheckHitThisCollider(this))
		{
            SceneSharingInfo.CurrentChapter = ChapterId.Day;
            SceneChange.FromMainMenuToCalendar();
		}
	}
}
