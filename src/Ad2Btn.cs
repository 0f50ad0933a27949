/*
 * Shows a stored ad image as this object's sprite. A click that lands on its own collider plays a
 * sound, flags the ad in PlayerPrefs and opens its link.
 */
using UnityEngine;
using System.IO;

public class Ad2Btn : MonoBehaviour
{
    private SoundScript _soundScript;

    /// <summary>
    /// Assign before Start; its name is both the image file name and the PlayerPrefs key.
    /// </summary>
    static public AdConfig AdConf = null;
    protected static string AppDataPath = Application.persistentDataPath;

    void Start()
    {
        _soundScript = SoundScript.GetInstance();
        byte[] readBinary = System.IO.File.ReadAllBytes(AppDataPath + "//" + AdConf.name);
        Texture2D newTex2d = new Texture2D(800, 1100);
        newTex2d.LoadImage(readBinary);
        var spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
        // At 100 pixels per unit the 800x1100 sprite spans 8 by 11 units, centred on the object.
        spriteRenderer.sprite = Sprite.Create(newTex2d, new Rect(0.0f, 0.0f, 800, 1100), new Vector2(0.5f, 0.5f), 100.0f);
	}

    void OnMouseUp()
    {
        if (!Utils.CheckHitThisCollider(this))
            return;
        _soundScript.Play("click");
        PlayerPrefs.SetInt(AdConf.name, 1);
        Application.OpenURL(AdConf.link);
    }
	
}
