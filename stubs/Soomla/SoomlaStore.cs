// Stand-in of the Soomla store plug-in: the store, its catalogue lookup, events and inventory (kept in PlayerPrefs).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public class VirtualItemNotFoundException : Exception
    {
        public VirtualItemNotFoundException(string itemId) : base("Virtual item not found: " + itemId) { }
    }

    public static class StoreEvents
    {
        public static event Action OnSoomlaStoreInitialized;
        /// <summary>(good, new balance, amount added) after a good's balance changes.</summary>
        public static event Action<VirtualGood, int, int> OnGoodBalanceChanged;

        internal static void SoomlaStoreInitialized()
        {
            if (OnSoomlaStoreInitialized != null) OnSoomlaStoreInitialized();
        }

        internal static void GoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
        {
            if (OnGoodBalanceChanged != null) OnGoodBalanceChanged(good, balance, amountAdded);
        }
    }

    public static class SoomlaStore
    {
        public static void Initialize(IStoreAssets storeAssets)
        {
            StoreInfo.Load(storeAssets);
            StoreEvents.SoomlaStoreInitialized();
        }

        /// <summary>Owns again every non-consumable that the billing stand-in holds as bought.</summary>
        public static void RestoreTransactions()
        {
            foreach (var itemId in Billing.Bought)
            {
                if (StoreInfo.Find(itemId) is NonConsumableItem)
                    StoreInventory.SetBalance(itemId, 1);
            }
        }
    }

    public static class StoreInfo
    {
        static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();

        internal static void Load(IStoreAssets assets)
        {
            items.Clear();
            foreach (var item in assets.GetCurrencies()) items[item.ItemId] = item;
            foreach (var item in assets.GetGoods()) items[item.ItemId] = item;
            foreach (var item in assets.GetCurrencyPacks()) items[item.ItemId] = item;
            foreach (var item in assets.GetNonConsumableItems()) items[item.ItemId] = item;
        }

        internal static VirtualItem Find(string itemId)
        {
            VirtualItem item;
            return itemId != null && items.TryGetValue(itemId, out item) ? item : null;
        }

        public static VirtualItem GetItemByItemId(string itemId)
        {
            var item = Find(itemId);
            if (item == null) throw new VirtualItemNotFoundException(itemId);
            return item;
        }
    }

    /// <summary>
    /// Balances by item id in PlayerPrefs under "soomla.balance.&lt;id&gt;" (an owned non-consumable
    /// has balance 1), saved on every change, so clearing PlayerPrefs empties the store too.
    /// </summary>
    public static class StoreInventory
    {
        const string Prefix = "soomla.balance.";

        public static int GetItemBalance(string itemId)
        {
            return PlayerPrefs.GetInt(Prefix + itemId, 0);
        }

        public static bool NonConsumableItemExists(string itemId)
        {
            return GetItemBalance(itemId) > 0;
        }

        public static void GiveItem(string itemId, int amount)
        {
            SetBalance(itemId, GetItemBalance(itemId) + amount);
        }

        /// <summary>Takes up to amount; a balance does not go below zero.</summary>
        public static void TakeItem(string itemId, int amount)
        {
            SetBalance(itemId, Math.Max(0, GetItemBalance(itemId) - amount));
        }

        /// <summary>
        /// Asks the billing stand-in; unpaid, nothing is given. Paid: a pack adds its amount to its
        /// good, a single-use good adds one, a non-consumable becomes owned.
        /// </summary>
        public static void BuyItem(string itemId)
        {
            var item = StoreInfo.GetItemByItemId(itemId);
            if (!Billing.Purchase(itemId)) return;
            var pack = item as SingleUsePackVG;
            if (pack != null) GiveItem(pack.GoodItemId, pack.GoodAmount);
            else if (item is NonConsumableItem) SetBalance(itemId, 1);
            else GiveItem(itemId, 1);
        }

        internal static void SetBalance(string itemId, int balance)
        {
            int old = GetItemBalance(itemId);
            if (old == balance) return;
            PlayerPrefs.SetInt(Prefix + itemId, balance);
            PlayerPrefs.Save();
            var good = StoreInfo.Find(itemId) as VirtualGood;
            if (good != null) StoreEvents.GoodBalanceChanged(good, balance, balance - old);
        }
    }
}
