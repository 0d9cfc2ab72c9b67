// Stand-in for the OpenIAB billing plug-in (namespace OnePF): there is no store on this device, so
// every purchase is answered unpaid through purchaseFailedEvent, on the next frame. Only a test's
// own code may set OpenIAB.paid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING }

    public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class Options
    {
        public OptionsVerifyMode verifyMode;
        public string[] prefferedStoreNames, availableStoreNames;
        public Dictionary<string, string> storeKeys;
        public SearchStrategy storeSearchStrategy;
    }

    public class Purchase
    {
        public string Sku;
        public override string ToString() => Sku;
    }

    public class Inventory
    {
        readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();
        public bool HasPurchase(string sku) => purchases.ContainsKey(sku);
        /// <summary>
        /// Nothing can be added to the purchases, so HasPurchase is always false and GetPurchase
        /// throws KeyNotFoundException. This is unlike OpenIAB's Inventory, which holds what the
        /// store reports as owned.
        /// </summary>
        public Purchase GetPurchase(string sku) => purchases[sku];
    }

    public static class OpenIABEventManager
    {
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;

        internal static void Answer(string sku, bool paid)
        {
            if (paid)
                purchaseSucceededEvent?.Invoke(new Purchase { Sku = sku });
            else
                purchaseFailedEvent?.Invoke(6, "no store on this device: " + sku + " not paid");
        }
    }

    public static class OpenIAB
    {
        // For tests only.
        public static bool paid;

        public static void mapSku(string sku, string storeName, string storeSku) { }

        public static void init(Options options) => Debug.Log("OpenIAB: no store on this device");

        public static void purchaseProduct(string sku)
        {
            bool answer = paid;
            Engine.later.Add(() => OpenIABEventManager.Answer(sku, answer));
        }

        public static void consumeProduct(Purchase purchase) => Debug.Log("OpenIAB: consumed " + purchase);
    }
}
