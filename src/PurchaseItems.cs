/*
 * Drives a chapter-purchase button: numberOfButton 2 to 6 each pick one chapter, 0 picks the
 * bundle of all levels, and -1 turns the mouse handlers off. The buttonAvailable table maps each
 * number to a LevelsManager check, and IsUnlocked runs it. A button whose content is already
 * available shows a disabled sprite from Start and ignores presses. Start also fills the sibling
 * price label through ShopManager.GetPrice. Releasing over this collider buys the id from
 * GetIdByNum through ShopManager.BuyItems.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Assets.Scripts.Common;

public class PurchaseItems : MonoBehaviour {
    public int numberOfButton = 0;
    private SoundScript _soundScript;
    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// Each entry is a delegate, so availability is read from LevelsManager at every call rather
    /// than once. Number 1 has no entry here or in the path and id switches below, so only 0 and 2
    /// to 6 are handled.
    /// </summary>
    static Dictionary<int, Func<bool>> buttonAvailable = new Dictionary<int, Func<bool>>{
        {2, () => LevelsManager.Instance.IsChapterAvailable(ChapterId.Classic)},
        {3, () => LevelsManager.Instance.IsChapterAvailable(ChapterId.Advance)},
        {4, () => LevelsManager.Instance.IsChapterAvailable(ChapterId.Royal)},
        {5, () => LevelsManager.Instance.IsChapterAvailable(ChapterId.Final)},
        {6, () => LevelsManager.Instance.IsChapterAvailable(ChapterId.Extra)},

        {0, () => LevelsManager.Instance.IsAllChaptersAvailable()},
    };

    static void SetAllGuiTextGray(GameObject parent) {
        foreach (var gui in Utils.GetChildInterfaces<GUIText>(parent))
        {
            gui.color = Color.gray;
        }
    }

    bool IsUnlocked()
    {
        Func<bool> isUnlocked;
        // A number missing from the table throws, so -1 must be caught by Start and the mouse
        // handlers before IsUnlocked is called.
        if (buttonAvailable.TryGetValue(numberOfButton, out isUnlocked)) {
            return isUnlocked.Invoke();
        } else {
            throw new Exception("numberOfButton with id = " + numberOfButton + "not found");
        }
    }
    
    void Start() {
        spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
        _soundScript = SoundScript.GetInstance();

        // These parent paths have no trailing slash, so "/ButtonPrice" is added here. For -1 the
        // path is just "/ButtonPrice", and the empty id skips the price.
        GameObject PriceBtn = GameObject.Find(GetParentByNum(numberOfButton)+"/ButtonPrice");
        var id = GetIdByNum(numberOfButton);
        if (!String.IsNullOrEmpty(id) && PriceBtn != null) {
            var Price = ShopManager.GetPrice(id);
            Utils.GetComponentChecked<GUIText>(PriceBtn).text = Price;
        }

        if (numberOfButton != -1 && IsUnlocked()) {
            switch (numberOfButton) {
                // The all-levels bundle has its own disabled art; every single-chapter button
                // shares one sprite.
                case 0: Utils.ChangeSprite(spriteRenderer, PurchaseItemsSpritesEnum.donate_all_button_dis);
                break;
                default: Utils.ChangeSprite(spriteRenderer, PurchaseItemsSpritesEnum.donate_button_dis);
                break;
            }
        }
    }

    void Update() { } 

    void OnMouseDown() {
        if (numberOfButton == -1) { return; }
        if (IsUnlocked()) {return; }

        switch (numberOfButton) {
            case 0: Utils.ChangeSprite(spriteRenderer, PurchaseItemsSpritesEnum.donate_all_button_e);
            break;
            default: Utils.ChangeSprite(spriteRenderer, PurchaseItemsSpritesEnum.donate_button_e);
            break;
        }
        _soundScript.Play("click");
    }

    void OnMouseUp() {
        if (numberOfButton == -1) { return; }
        if (IsUnlocked()) {return;}

        switch (numberOfButton) {
            case 0:  Utils.ChangeSprite(spriteRenderer, PurchaseItemsSpritesEnum.donate_all_button);
            break;
            default:  Utils.ChangeSprite(spriteRenderer, PurchaseItemsSpritesEnum.donate_button);
            break;
        }
            
        // The normal sprite is already restored, so a release outside the button only resets its
        // look and buys nothing.
        if (!Utils.CheckHitThisCollider(this)) { return; }

        string id = GetIdByNum(numberOfButton);
        if (!String.IsNullOrEmpty(id)) {
            ShopManager.BuyItems(id);
        }
    }

     string GetParentByNum(int numberOfButton) {
        switch (numberOfButton) {
            case 0: return "/MainScene/ButtonPurchaseChapterAll";
            case 2: return "/MainScene/ButtonPurchaseChapter2";
            case 3: return "/MainScene/ButtonPurchaseChapter3";
            case 4: return "/MainScene/ButtonPurchaseChapter4";
            case 5: return "/MainScene/ButtonPurchaseChapter5";
            case 6: return "/MainScene/ButtonPurchaseChapter6";
            default: return String.Empty;
        }
    }

    string GetIdByNum(int numberOfButton) {
        switch (numberOfButton) {
            case 0: return "all_levels";
            case 2: return "item_2";
            case 3: return "item_3";
            case 4: return "item_4";
            case 5: return "item_5";
            case 6: return "item_6";
            default: return String.Empty;
        }
    }
}
