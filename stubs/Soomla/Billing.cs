// Stand-in of the Soomla store plug-in: the device's billing service. It pays only when a test says so.
using System.Collections.Generic;

namespace Soomla
{
    /// <summary>
    /// The market's billing as this machine has it: no account, so a purchase goes unpaid unless a
    /// test sets <see cref="Pays"/>. <see cref="Bought"/> is the market's record of paid item ids,
    /// which RestoreTransactions reads.
    /// </summary>
    public static class Billing
    {
        public static bool Pays = false;
        public static readonly List<string> Bought = new List<string>();

        internal static bool Purchase(string itemId)
        {
            if (!Pays)
            {
                UnityEngine.Debug.Log("Billing: purchase of " + itemId + " not paid");
                return false;
            }
            Bought.Add(itemId);
            UnityEngine.Debug.Log("Billing: purchase of " + itemId + " paid");
            return true;
        }
    }
}
