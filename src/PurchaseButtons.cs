/*
 * Button on the purchase menu. It shows a pressed sprite and plays a click, then on a release over
 * itself opens a sub-menu or restores purchases, as chosen by numberOfButton. Escape from any of
 * these buttons loads the mainmenu scene directly.
 */
using Assets.Scripts.Common;
using UnityEngine;

public class PurchaseButtons : MonoBehaviour
{
    /// <summary>
    /// -1 disables the button. 2 uses the restore sprites and calls ShopManager.Restore. 0, 1 and
    /// 50 open the hints, items and calendar purchase screens. Any other value only animates.
    /// </summary>
    public int numberOfButton = 0;
    private SoundScript _soundScript;

    private SpriteRenderer spriteRenderer;

    void Start()
    {
        spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
        _soundScript = SoundScript.GetInstance();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) // GetKeyDown
        {
            Application.LoadLevel("mainmenu");
        }
    }

    void OnMouseDown()
    {
        if (numberOfButton == -1)
            return;

        if (numberOfButton != 2)
            Utils.ChangeSprite(spriteRenderer, PurchaseSpritesEnum.donate_button_e);
        else
            Utils.ChangeSprite(spriteRenderer, PurchaseSpritesEnum.restore_button_e);


        _soundScript.Play("click");
    }

    void OnMouseUp()
    {
        if (numberOfButton == -1)
            return;

        if (numberOfButton != 2)
            Utils.ChangeSprite(spriteRenderer, PurchaseSpritesEnum.donate_button);
        else
            Utils.ChangeSprite(spriteRenderer, PurchaseSpritesEnum.restore_button);

        // A release away from the button restores the sprite and triggers nothing.
        if (!Utils.CheckHitThisCollider(this))
            return;

        switch (numberOfButton)
        {
            case 0: SceneChange.FromPurchaseToPurchaseHints(); break;
            case 1: SceneChange.FromPurchaseToPurchaseItems(); break;
            case 50: SceneChange.FromPurchaseToPurchaseCalendar(); break;
            case 2: ShopManager.Restore(); break;
            default: break;
        }
    }



}
