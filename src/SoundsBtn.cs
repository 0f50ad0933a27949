/*
 * Toggle for music or sound effects, depending on the music field. Awake reads the current setting
 * to pick the sprite, and each release on the collider flips the state, swaps the sprite and
 * writes the new value to LevelsManager.
 */
using Assets.Scripts.Common;
using UnityEngine;

public class SoundsBtn : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    public bool toggled;

    public bool music;

    public Sprite spriteOn;
    public Sprite spriteOff;
    
    SoundScript _soundScript;

    void Awake()
    {
        spriteRenderer = this.GetComponentChecked<SpriteRenderer>();
        _soundScript = SoundScript.GetInstance();
        toggled = music ? LevelsManager.Instance.isSoundMusicOn : LevelsManager.Instance.isSoundEffectsOn;
        
        if (toggled)
        {
            spriteRenderer.sprite = spriteOn;
        }
        else
        {
            spriteRenderer.sprite = spriteOff;
        }   
    }

    void OnMouseDown()
    {
        // The click plays on press, even if the release then misses the collider.
        _soundScript.Play("click");
    }
    
    void OnMouseUp()
    {
        if (!Utils.CheckHitThisCollider(this))
        {
            return;
        }

        toggled = !toggled;
        if(toggled)
        {
            spriteRenderer.sprite = spriteOn;
        }
        else
        {
            spriteRenderer.sprite = spriteOff;
        }
        if(!music)
        {
            LevelsManager.Instance.soundEffectsTurn(toggled);
        }
        else
        {
            LevelsManager.Instance.soundMusicTurn(toggled);
        }
    }
}
