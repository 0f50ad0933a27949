/*
 * Pressing shows the pressed sprite and plays a click; releasing restores the normal sprite and
 * replays the level only when the release lands over this object's collider.
 */
using Assets.Scripts.Common;
using UnityEngine;

public class GameReloadBtn : MonoBehaviour
{
    private SoundScript _soundScript;
    public Sprite button;
    public Sprite buttonPressed;
    private SpriteRenderer spriteRenderer;
    private void Start()
    {
        _soundScript = SoundScript.GetInstance();
    }
    private void Awake()
    {
        spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
    }
    void OnMouseDown()
    {
        _soundScript.Play("click");
        spriteRenderer.sprite = buttonPressed;
    }
    void OnMouseUp()
    {
        // The sprite is reset before the hit check, so releasing off the button still unpresses
        // it.
        spriteRenderer.sprite = button;
        if (!Utils.CheckHitThisCollider(this))
        {
            return;
        }
        LevelCompletedAction.Replay();
    }

}
