/*
 * Initializes the Soomla store once per process and handles the first launch. On a Start with no
 * WasFirstTime key, it grants 5 starting hints and records the launch. It then loads the
 * AdvertAppturbo scene when AdvertManager.StartAppturbo reports that it granted its bonus.
 */
using UnityEngine;
using Soomla.Store;
using AdvertManagerNS;
using Assets.Scripts.Common;


public class IapManager : MonoBehaviour
{

    static bool isInitIap = false;
    static PurchaseEventHandler handler;
    static void CreatePurchaseStore()
    {
        if (!isInitIap)
        {
            // The flag is set before Initialize runs, so later Awakes never initialize again, even
            // if Initialize threw.
            isInitIap = true;
            handler = new PurchaseEventHandler();
            SoomlaStore.Initialize(new LazerIAPAssets());
            Debug.Log("SoomlaStore.Initialize(new LazerIAPAssets());");
        }

    }
    void Awake()
    {
        CreatePurchaseStore();
    }

    void Start()
    {
        // Any stored value for WasFirstTime counts as already launched, so this block runs once
        // per set of PlayerPrefs.
        if (!PlayerPrefs.HasKey("WasFirstTime"))
        {
            ShopManager.GiveHintsAtStart( 5);
            PlayerPrefs.SetInt("WasFirstTime", 1);
            PlayerPrefs.SetInt("InstallSeconds", System.DateTime.Now.Second);
            if (AdvertManager.StartAppturbo())
                Application.LoadLevel("AdvertAppturbo");
        }
    }

}
