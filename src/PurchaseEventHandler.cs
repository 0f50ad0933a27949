/*
 * Subscribes its two public methods to the Soomla store's balance-changed and store-initialized
 * events whenever an instance is constructed.
 */
using UnityEngine;
using Soomla.Store;
using Soomla;

public class PurchaseEventHandler {
    public PurchaseEventHandler() {
        StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
        StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
    }


    public void onSoomlaStoreInitialized() {
    }

    public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) {
    }
}
