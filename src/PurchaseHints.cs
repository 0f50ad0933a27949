/*
 * Drives one of three hint-purchase buttons, chosen by numberOfButton (0, 1 or 2), while -1 makes
 * the mouse handlers return at once. On start it writes the store price into the button's
 * ButtonPrice label and, if unlimited hints are owned, shows the disabled sprite. Pressing shows a
 * pressed sprite and plays a click. Releasing restores the normal sprite and, only if the pointer
 * is still over this collider, buys the matching pack through ShopManager.BuyHints. Once unlimited
 * hints are owned, presses and releases change nothing.
 */
using UnityEngine;
using System;

public class PurchaseHints : MonoBehaviour {
    public int numberOfButton = 0;
    private SoundScript _soundScript;
    private SpriteRenderer spriteRenderer;

    void Start() {
        spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
        _soundScript = SoundScript.GetInstance();

        // GetParentByNum returns a path ending in '/', so for button 1 this finds
        // "/HintScene/MainScene/ButtonPurchase50Hints/ButtonPrice", searched from the scene root.
        GameObject PriceBtn = GameObject.Find(GetParentByNum(numberOfButton)+"ButtonPrice");
        var id = GetIdByNum(numberOfButton);
        // The price is only requested when both the product id and the label exist; GetPrice gives
        // "--.--" when the item can't be read.
        if (!String.IsNullOrEmpty(id) && PriceBtn != null) {
            var Price = ShopManager.GetPrice(id);
            Utils.GetComponentChecked<GUIText>(PriceBtn).text = Price;
        }

        // With unlimited hints owned the button is drawn disabled, and both mouse handlers return
        // before any sprite change or purchase.
        if (ShopManager.IsHintsInfinitive) {
            switch (numberOfButton) {
                case 0: Utils.ChangeSprite(spriteRenderer, PurchaseSpritesEnum.donate_button_20dis);
                break;
                case 1: Utils.ChangeSprite(spriteRenderer, PurchaseSpritesEnum.donate_button_50dis);
                break;
                case 2: Utils.ChangeSprite(spriteRenderer, PurchaseSpritesEnum.donate_button_infdis);
                break;
                default: throw new UnityException("not found button with number " + numberOfButton);
            }
        }
    }

    void Update() { } 

    void OnMouseDown() {
        if (numberOfButton == -1) { return; }
        if (ShopManager.IsHintsInfinitive) {return;}
        switch (numberOfButton) {
            case 0: Utils.ChangeSprite(spriteRenderer, PurchaseSpritesEnum.donate_button_20e);
            break;
            case 1: Utils.ChangeSprite(spriteRenderer, PurchaseSpritesEnum.donate_button_50e);
            break;
            case 2: Utils.ChangeSprite(spriteRenderer, PurchaseSpritesEnum.donate_button_infe);
            break;
            default: throw new UnityException("not found button with number " + numberOfButton);
        }
        _soundScript.Play("click");
    }

    void OnMouseUp() {
        if (numberOfButton == -1) { return; }

        if (ShopManager.IsHintsInfinitive) {return;}

        switch (numberOfButton) {
            case 0:  Utils.ChangeSprite(spriteRenderer, PurchaseSpritesEnum.donate_button_20);
            break;
            case 1:  Utils.ChangeSprite(spriteRenderer, PurchaseSpritesEnum.donate_button_50);
            break;
            case 2:  Utils.ChangeSprite(spriteRenderer, PurchaseSpritesEnum.donate_button_inf);
            break;
            default: throw new UnityException("not found button with number " + numberOfButton);
        }
            
        // The normal sprite is restored before this test, so dragging off the button still resets
        // its look, but only a release over this collider buys.
        if (!Utils.CheckHitThisCollider(this)) { return; }

        string id = GetIdByNum(numberOfButton);
        if (!String.IsNullOrEmpty(id)) {
            ShopManager.BuyHints(id);
        }
    }

    /// <summary>
    /// Static so PurchaseHintsScene can locate the same button hierarchy; unknown numbers give an
    /// empty string.
    /// </summary>
    public static string GetParentByNum(int numberOfButton) {
        switch (numberOfButton) {
            case 0: return "/HintScene/MainScene/ButtonPurchase20Hints/";
            case 1: return "/HintScene/MainScene/ButtonPurchase50Hints/";
            case 2: return "/HintScene/MainScene/ButtonPurchaseInfHints/";
            default: return String.Empty;
        }
    }
     
    /// <summary>
    /// Product ids used for GetPrice and BuyHints; any other number gives an empty id, which skips
    /// both calls.
    /// </summary>
    string GetIdByNum(int numberOfButton) {
        switch (numberOfButton) {
            case 0: return "hint_20";
            case 1: return "hint_50";
            case 2: return "hint_inf";
            default: return String.Empty;
        }
    }
}
