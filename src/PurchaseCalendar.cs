/*
 * Purchase button for the archive unlock on the calendar purchase screen. Start fills the price
 * label from ShopManager and switches to the disabled sprite when the item is already available.
 * Presses are ignored while IsUnlocked holds, and a release over the button buys the item mapped
 * to numberOfButton. numberOfButton selects the entry in buttonAvailable, the price label's scene
 * path and the item id, through three switches that must agree.
 */
using Assets.Scripts.Common;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchaseCalendar : MonoBehaviour
{
    /// <summary>
    /// Maps a button number to the check that its item is already available. Only 50 is present.
    /// </summary>
    static Dictionary<int, Func<bool>> buttonAvailable = new Dictionary<int, Func<bool>> 
    {
        
        { 50, () => ShopManager.IsAllArchiveLevelsFree() }
    };
    
    #region Поля
    public int numberOfButton = 0;
    private SoundScript _soundScript;
    private SpriteRenderer spriteRenderer;
    #endregion
    
    private static void SetAllGuiTextGray(GameObject parent)
    {
        foreach (var text in parent.GetChildInterfaces<GUIText>())
            text.color = Color.gray;
    }

    private bool IsUnlocked()
    {
        Func<bool> func;
        // Start calls this for every button, so numberOfButton must be a key in buttonAvailable,
        // or it throws.
        if (buttonAvailable.TryGetValue(numberOfButton, out func))
        {
            return func();
        }
        throw new Exception("numberOfButton with id = " + numberOfButton + "not found");
    }

    void Start()
    {
        spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
        _soundScript = SoundScript.GetInstance();

        // Установка стоимости доната
        GameObject priceLabel = GameObject.Find(GetParentByNum(numberOfButton) + "/ButtonPrice");
        // For 50, the label path is /MainScene/ButtonPurchaseArchiveAll/ButtonPrice. An unknown
        // number yields an empty id and leaves the label untouched.
        var itemId = GetIdByNum(numberOfButton);
        if (!string.IsNullOrEmpty(itemId) && priceLabel != null)
        {
            var price = ShopManager.GetPrice(itemId);
            priceLabel.GetComponentChecked<GUIText>().text = price;
        }


        // The sprite check runs only in Start, so after a purchase the disabled sprite appears
        // only on a new instance. Presses rerun IsUnlocked every time.
        if (IsUnlocked())
            switch (numberOfButton)
            {
                case 50: Utils.ChangeSprite(spriteRenderer, PurchaseCalendarSpritesEnum.donate_button_archive_dis); break;
            }
    }

    void Update()
    {
    }

    void OnMouseDown()
    {
        if (numberOfButton == -1)
            return;

        // An item that is already available ignores presses, with no sound or sprite change.
        if (IsUnlocked())
            return;

        switch (numberOfButton)
        {
            case 50: Utils.ChangeSprite(spriteRenderer, PurchaseCalendarSpritesEnum.donate_button_archive_e); break;
        }

        _soundScript.Play("click");
    }

    void OnMouseUp()
    {
        if (numberOfButton == -1)
            return;

        if (IsUnlocked())
            return;


        switch (numberOfButton)
        {
            case 50: Utils.ChangeSprite(spriteRenderer, PurchaseCalendarSpritesEnum.donate_button_archive); break;
        }


        // The normal sprite is restored either way, but the item is bought only if the release is
        // over this button.
        if (!Utils.CheckHitThisCollider(this))
            return;

        var itemId = GetIdByNum(numberOfButton);
        if (!string.IsNullOrEmpty(itemId))
        {
            ShopManager.BuyItems(itemId);
        }


    }

    /// <summary>
    /// Returns an absolute scene path for the price label, or an empty string for unknown numbers.
    /// </summary>
    private string GetParentByNum(int numberOfButton)
    {
        switch (numberOfButton)
        {
            case 50: return "/MainScene/ButtonPurchaseArchiveAll";
        }
        return string.Empty;
    }

    private string GetIdByNum(int numberOfButton)
    {
        switch (numberOfButton)
        {
            case 50: return LazerIAPAssets.ALLARCHIVE_NONCONS_ID;
        }
        return string.Empty;
    }
}
