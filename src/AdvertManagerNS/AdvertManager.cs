/*
 * Runs a one-time promotion: if a native Android check says the offer can be unlocked, it grants 5
 * hints and records the grant in PlayerPrefs. StartAppturbo is the entry point. It checks
 * _isAppturboPerformed first, so the grant happens at most once while the PlayerPrefs key exists.
 * It then calls _isAppturboUnlock, which passes the current Unity activity into a static Java
 * method.
 */
using UnityEngine;

namespace AdvertManagerNS
{
    public static class AdvertManager
    {
        public static bool StartAppturbo()
        {
            try
            {
                if (_isAppturboPerformed())
                {
                    return false;
                }

                if (_isAppturboUnlock())
                {
                    // The key is written before the hints are granted. Only its presence is
                    // checked later, so any stored value marks the promotion as done.
                    PlayerPrefs.SetInt("AppturboPerformed", 1);
                    ShopManager.GiveHints(5);
                    return true;
                }
            }
            catch
            {
                // Any exception, including one from the Java calls, yields false.
                return false;
            }

            return false;
        }

        /// <summary>
        /// Check allowed to show application advertisement.
        /// </summary>
        public static bool _isAppturboUnlock()
        {

            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                // The static currentActivity field of UnityPlayer is the Android activity that the
                // Java check receives as its argument.
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

                using (AndroidJavaClass ajc = new AndroidJavaClass("com.vz.appturbo.AppturboUnlock"))
                {
                    return ajc.CallStatic<bool>("isAppturboUnlockable", jo);
                }
            }
        }

        /// <summary>
        /// Check application advertisement has already been displayed.
        /// </summary>
        public static bool _isAppturboPerformed()
        {
            return PlayerPrefs.HasKey("AppturboPerformed");
        }


    }
}
