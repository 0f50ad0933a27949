/*
 * Static front over the Soomla store that reads prices, the hint balance and ownership of
 * non-consumables, and starts purchases. The hint count is the balance of the "hint_1" good, and
 * owning the "hint_inf" non-consumable counts as unlimited hints. Both purchase methods log an
 * analytics event tagged with the current level before calling StoreInventory.BuyItem. Taking or
 * buying hints raises HintChangedEvent for listeners.
 */
using UnityEngine;
using System.Linq;
using System;
using Soomla.Store;
using Soomla;
using Assets.Scripts.Common;

public static class ShopManager {
    public delegate void onHintChanged();
    public static event onHintChanged HintChangedEvent;
    
    public static void Restore() {
        SoomlaStore.RestoreTransactions();
    }

    /// <summary>
    /// Any failure, such as an unknown id, an item not bought through the market, or a store error,
    /// yields the placeholder "--.--" instead of an exception.
    /// </summary>
    public static string GetPrice(string itemId) {
        try {
            var virtualItem = (Soomla.Store.PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId);
            if (virtualItem == null) { return "--.--";}
            var purchaseWithMarket = (PurchaseWithMarket)virtualItem.PurchaseType;
            return purchaseWithMarket.MarketItem.MarketPrice;
        } catch {
            return "--.--";
        }
    }

    public static int NumberOfHints {
        get { return StoreInventory.GetItemBalance("hint_1");}
    }

    public static bool HaveAnyHints {
        get {
            return NumberOfHints > 0 || IsHintsInfinitive;
        }
    }

    public static bool IsHintsInfinitive {
        get {
            return StoreInventory.NonConsumableItemExists("hint_inf");
        }
    }

    public static void TakeHint() {
        // HintChangedEvent is raised only when this check passes.
        if (HaveAnyHints) {
            StoreInventory.TakeItem("hint_1", 1);

            if (HintChangedEvent != null) {
                HintChangedEvent();
            }
        }
    }

    /// <summary>
    /// Zero or negative counts are ignored.
    /// </summary>
    public static void GiveHints(int count) {
        if (count > 0) {
            StoreInventory.GiveItem("hint_1", count);
        }
    }

    public static void GiveHintsAtStart(int count) {
        // Only tops up a player with no hints at all, so GiveHintsAtStart(3) with one hint left
        // gives nothing.
        if (!HaveAnyHints && count > 0) {
            StoreInventory.GiveItem("hint_1", count);
        }
    }

    public static void BuyHints(string goodId) {
        // The label reads "level_<chapter number>_<index>", for example level_2_5, or level_-1_-1
        // when there is no current level; the current hint count is sent as the event value.
        Analitics.Provider.LogEvent("purchase", goodId, "level_"+(SceneSharingInfo.CurrentLevel==null ?  "-1":SceneSharingInfo.CurrentLevel.Chapter.ToString("d"))+"_"+(SceneSharingInfo.CurrentLevel==null? -1:SceneSharingInfo.CurrentLevel.Index) , NumberOfHints);

        StoreInventory.BuyItem(goodId);
               
        if (HintChangedEvent != null) {
            HintChangedEvent();
        }
    }

    /// <summary>
    /// A chapter with no item name counts as not free.
    /// </summary>
    public static bool IsItemFree(ChapterId cid) {
        string name = GetItemNameByChapterId(cid);
        if (String.IsNullOrEmpty(name)) {
            return false;
        }

        return StoreInventory.NonConsumableItemExists(name);
    }

    public static bool IsAllLevelsFree() {
        return true;
    }

    public static bool IsAllArchiveLevelsFree() {
        return true;
    }

    static string GetItemNameByChapterId(ChapterId cid) {
        switch (cid) {
            case ChapterId.Classic: return "item_2";
            case ChapterId.Advance: return "item_3";
            case ChapterId.Royal: return "item_4";
            case ChapterId.Final: return "item_5";
            case ChapterId.Extra: return "item_6";
            default: return string.Empty;
        }
    }

    public static void BuyItems(string goodId) {

        Analitics.Provider.LogEvent("purchase", goodId, "level_"+(SceneSharingInfo.CurrentLevel==null ?  "-1":SceneSharingInfo.CurrentLevel.Chapter.ToString("d"))+"_"+(SceneSharingInfo.CurrentLevel==null? -1:SceneSharingInfo.CurrentLevel.Index) , NumberOfHints);

        StoreInventory.BuyItem(goodId);
    }
}
