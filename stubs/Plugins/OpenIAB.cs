// Stand-in for the OpenIAB in-app billing plugin: there is no store here, so each purchase fails as unpaid
// unless a test calls OpenIAB.SetTestPurchasesPaid(true).
using System;
using UnityEngine;

namespace OnePF
{
    public class Purchase { public string Sku; }

    public static class OpenIAB
    {
        static bool paid;

        public static void SetTestPurchasesPaid(bool paid) { OpenIAB.paid = paid; }

        /// <summary>
        /// Unlike the real plugin, which hands over to the store and reports later, this raises the
        /// result synchronously.
        /// </summary>
        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            if (paid) OpenIABEventManager.Succeed(new Purchase { Sku = sku });
            else OpenIABEventManager.Fail(1, "Purchase of " + sku + " not paid");
        }
    }
}

public class OpenIABEventManager : MonoBehaviour
{
    public static OpenIABEventManager Instance;
    public static event Action<OnePF.Purchase> purchaseSucceededEvent;
    public static event Action<int, string> purchaseFailedEvent;

    void Awake()
    {
        if (Instance != null) { Destroy(gameObject); return; }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    internal static void Succeed(OnePF.Purchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
    internal static void Fail(int errorCode, string error) { purchaseFailedEvent?.Invoke(errorCode, error); }
}
