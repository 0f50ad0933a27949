/*
 * Describes the in-app store catalog that IapManager passes to SoomlaStore.Initialize: three
 * consumable hint goods, eight non-consumable market items and one category. Each product is a
 * static field built once, when the class is first used, from the string id constants at the top.
 * The IStoreAssets methods then return those shared instances in arrays. The same id strings are
 * passed both as Soomla item ids and as market product ids.
 */
using UnityEngine;
using Soomla.Store;
using System.Collections.Generic;

public class LazerIAPAssets : IStoreAssets
{
    #region Константы
    /// <summary>
    /// HINT1_GOOD_ID is also the good whose balance the 20 and 50 packs add to.
    /// </summary>
    public const string HINT1_GOOD_ID = "hint_1";
    public const string HINT20_GOOD_ID = "hint_20";
    public const string HINT50_GOOD_ID = "hint_50";
    public const string HINTINF_NONCONS_ID = "hint_inf";

    /// <summary>
    /// PurchaseCalendar buys ALLARCHIVE_NONCONS_ID through ShopManager.
    /// </summary>
    public const string ALLLEVELS_NONCONS_ID = "all_levels";
    public const string ALLARCHIVE_NONCONS_ID = "all_archive";


    /// <summary>
    /// ITEM2 to ITEM6 are registered as non-consumables but are not listed in GENERAL_CATEGORY.
    /// </summary>
    public const string ITEM2_NONCONS_ID = "item_2";
    public const string ITEM3_NONCONS_ID = "item_3";
    public const string ITEM4_NONCONS_ID = "item_4";
    public const string ITEM5_NONCONS_ID = "item_5";
    public const string ITEM6_NONCONS_ID = "item_6";
    #endregion


    #region Поля и свойства
    /// <summary>
    /// The item id here is the literal hint_1, which matches HINT1_GOOD_ID. The packs and the
    /// category refer to this good by the constant, so the constant and the literal must stay
    /// equal.
    /// </summary>
    public static VirtualGood HINT1_GOOD = new SingleUseVG("HINT1", "Customers buy HINT1",
                                                              "hint_1",
                           new PurchaseWithMarket(HINT1_GOOD_ID, 30));

    /// <summary>
    /// A Soomla pack of the single-use good with id HINT1_GOOD_ID. Buying it through market product
    /// hint_20 adds 20 units to that good's balance.
    /// </summary>
    public static VirtualGood HINT20_GOOD = new SingleUsePackVG(HINT1_GOOD_ID, 20, "HINT20", "Customers buy HINT20",
                                                              "hint_20",
                           new PurchaseWithMarket(HINT20_GOOD_ID, 30));

    /// <summary>
    /// Same as HINT20_GOOD, but adds 50 units and passes a market price argument of 60.
    /// </summary>
    public static VirtualGood HINT50_GOOD = new SingleUsePackVG(HINT1_GOOD_ID, 50, "HINT50", "Customers buy HINT50",
                                                              "hint_50",
                           new PurchaseWithMarket(HINT50_GOOD_ID, 60));
    /**
	 * Lists all of the categories.
	 */

    public static VirtualCategory GENERAL_CATEGORY
        = new VirtualCategory("General"
                              , new List<string> { HINT1_GOOD_ID, HINT20_GOOD_ID, HINT50_GOOD_ID,
                                                     ALLLEVELS_NONCONS_ID, ALLARCHIVE_NONCONS_ID, HINTINF_NONCONS_ID
                        });


    /// <summary>
    /// Each non-consumable wraps a MarketItem marked NONCONSUMABLE. The last argument is its market
    /// price: 90 here, 300 for HINTINF and 30 for the others.
    /// </summary>
    public static NonConsumableItem ALLLEVELS_NONCONS = new NonConsumableItem("ALLLEVELS", "Purchase ability to play ALLLEVELS."
                                                                  , ALLLEVELS_NONCONS_ID
                                                                  , new PurchaseWithMarket(new MarketItem(ALLLEVELS_NONCONS_ID, MarketItem.Consumable.NONCONSUMABLE, 90)));


    public static NonConsumableItem ALLARCHIVE_NONCONS = new NonConsumableItem("ALLARCHIVE", "Purchase ability to play ALLARCHIVE."
                                                                  , ALLARCHIVE_NONCONS_ID
                                                                  , new PurchaseWithMarket(new MarketItem(ALLARCHIVE_NONCONS_ID, MarketItem.Consumable.NONCONSUMABLE, 30)));



    public static NonConsumableItem HINTINF_NONCONS = new NonConsumableItem("HINTINF", "Purchase ability to play HINTINF."
                                                                  , HINTINF_NONCONS_ID
                                                                  , new PurchaseWithMarket(new MarketItem(HINTINF_NONCONS_ID, MarketItem.Consumable.NONCONSUMABLE, 300)));

    public static NonConsumableItem ITEM2_NONCONS = new NonConsumableItem("ITEM2", "Purchase ability to play ITEM2."
                                                                  , ITEM2_NONCONS_ID
                                                                  , new PurchaseWithMarket(new MarketItem(ITEM2_NONCONS_ID, MarketItem.Consumable.NONCONSUMABLE, 30)));

    public static NonConsumableItem ITEM3_NONCONS = new NonConsumableItem("ITEM3", "Purchase ability to play ITEM3."
                                                                          , ITEM3_NONCONS_ID
                                                                          , new PurchaseWithMarket(new MarketItem(ITEM3_NONCONS_ID, MarketItem.Consumable.NONCONSUMABLE, 30)));

    public static NonConsumableItem ITEM4_NONCONS = new NonConsumableItem("ITEM4", "Purchase ability to play ITEM4."
                                                                          , ITEM4_NONCONS_ID
                                                                          , new PurchaseWithMarket(new MarketItem(ITEM4_NONCONS_ID, MarketItem.Consumable.NONCONSUMABLE, 30)));
    public static NonConsumableItem ITEM5_NONCONS = new NonConsumableItem("ITEM5", "Purchase ability to play ITEM5."
                                                                          , ITEM5_NONCONS_ID
                                                                          , new PurchaseWithMarket(new MarketItem(ITEM5_NONCONS_ID, MarketItem.Consumable.NONCONSUMABLE, 30)));

    public static NonConsumableItem ITEM6_NONCONS = new NonConsumableItem("ITEM6", "Purchase ability to play ITEM6."
                                                                          , ITEM6_NONCONS_ID
                                                                          , new PurchaseWithMarket(new MarketItem(ITEM6_NONCONS_ID, MarketItem.Consumable.NONCONSUMABLE, 30)));



    #endregion
    #region IStoreAssets implementation

    /** Initialization **/
    public int GetVersion()
    {
        // Version number reported to Soomla for this catalog.
        return 1;
    }

    /** Virtual Currencies **/
    public VirtualCurrency[] GetCurrencies()
    {
        // An empty array rather than null: the catalog has no virtual currencies, and no currency
        // packs either.
        return new VirtualCurrency[0];
    }

    /** Virtual Goods **/
    public VirtualGood[] GetGoods()
    {
        // Only the three hint goods count as goods. The unlocks are returned by
        // GetNonConsumableItems.
        return new[] { HINT1_GOOD, HINT20_GOOD, HINT50_GOOD };
    }

    /** Virtual Currency Packs **/
    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        return new VirtualCurrencyPack[0];
    }

    /** Virtual Categories **/
    public VirtualCategory[] GetCategories()
    {
        // The single category. Its id list mixes goods and non-consumables.
        return new[] { GENERAL_CATEGORY };
    }

    public NonConsumableItem[] GetNonConsumableItems()
    {
        // All eight non-consumables, including ITEM2 to ITEM6, which no category lists.
        return new[] { ALLLEVELS_NONCONS, ITEM2_NONCONS, ITEM3_NONCONS, ITEM4_NONCONS, ITEM5_NONCONS, ITEM6_NONCONS, ALLARCHIVE_NONCONS, HINTINF_NONCONS };
    }



    #endregion

}
