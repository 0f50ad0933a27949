/*
 * Renders a string into a texture using a font and its texture, and shows it on this object's
 * SpriteRenderer as a new sprite. Assigning Text redraws the sprite. Start reassigns the
 * serialized text so the inspector value appears at startup.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class TextSprite : MonoBehaviour, ITextSprite {

    private SpriteRenderer spriteRenderer;

    public string Text
    {
        get { return text; }
        set {
            text = value;
            if (spriteRenderer == null)
            {
                spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
            }
            // Nothing is drawn until both font assets and the text are set. The background is
            // fully transparent.
            if(myFont != null && myFontTexture != null && text != null)
                ChangeSpriteTexture(spriteRenderer, WriteTextToTexture(text, fontSize, new Color(0f, 0f, 0f, 0f)), texturePivot);
        }
    }

    public string text;
    public int fontSize;
    public Font myFont;
    public Texture2D myFontTexture;
    public Vector2 texturePivot = new Vector2(0.5f, 0.5f);
    
    
    protected Texture2D WriteTextToTexture(string str, int fSize, Color backgroundColor)
    {
        myFont.RequestCharactersInTexture("`1234567890-=qwertyuiop[]\\asdfghjkl;'zxcvbnm,./~!@#$%^&*()_+QWERTYUIOP{}|ASDFGHJKL:\"ZXCVBNM<>?", fSize);
        Vector2 a;
        a = Texture2DExtension.GetTextRect(str, myFont, myFontTexture, fSize);
        // The size comes from the measured text rect; the texture has no mipmaps and uses linear
        // color space.
        Texture2D texture = new Texture2D((int)a.x, (int)a.y, TextureFormat.ARGB32, false, true);
        texture.FloodFillArea((int)a.x, (int)a.y, backgroundColor);
        texture.DrawText(text, 0, 0, myFont, myFontTexture, fontSize);
        texture.FlipVertically();
        // Apply uploads the pixel changes to the GPU; without it the sprite would show stale
        // contents.
        texture.Apply();
        return texture;
    }

    protected void ChangeSpriteTexture(SpriteRenderer sr, Texture2D tex, Vector2 pivotPoint)
    {
        // The rect spans the whole texture. texturePivot is normalized, so (0.5, 0.5) centers the
        // sprite.
        sr.sprite = Sprite.Create(tex, new Rect(0f, 0f, (float)tex.width, (float)tex.height), pivotPoint);
        sr.sprite.name = sr.name + "_sprite";
        sr.material.mainTexture = tex;
        sr.material.shader = Shader.Find("Sprites/Default");
    }

    // Use this for initialization
    void Start () {
        Text = text;
	}
	
	void Awake () {
	
	}
    
}
