/*
 * Settings button: it shows the selected sprite with a click while pressed, restores the normal
 * sprite on release, and opens settings only if the release lands on this collider.
 */
using UnityEngine;

public class SettingsBtn : MonoBehaviour
{
    SpriteRenderer spriteRenderer;

    public Sprite spriteNormal;
    public Sprite spriteSelected;

    SoundScript _soundScript;

    void Awake()
    {
        spriteRenderer = this.GetComponentChecked<SpriteRenderer>();
        spriteRenderer.sprite = spriteNormal;
        _soundScript = SoundScript.GetInstance();
    }

    void OnMouseDown()
    {
        spriteRenderer.sprite = spriteSelected;
        _soundScript.Play("click");
    }

    void OnMouseUp()
    {
        spriteRenderer.sprite = spriteNormal;
        if (!Utils.CheckHitThisCollider(this))
        {
            return;
        }
        SceneChange.FromSomeSceneToSettings();
    }
}
