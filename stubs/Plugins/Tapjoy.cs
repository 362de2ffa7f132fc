// Stand-in for the Tapjoy SDK plugin (TapjoyUnity): there is no ad server here, so nothing connects,
// fills a placement or pays unless the host or a test does it (Connect and the ...ForTest calls).
using System;
using System.Collections.Generic;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static event Action OnConnectSuccess;
        public static event Action OnConnectFailure { add { } remove { } } // Connect here never fails
        public static event Action<string, int> OnEarnedCurrency;

        static bool connected;
        public static bool IsConnected { get { return connected; } }

        public static void Connect() { connected = true; OnConnectSuccess?.Invoke(); }

        // The balance answer has no listener in the game; earned currency is announced when granted.
        public static void GetCurrencyBalance() { }

        public static void EarnCurrencyForTest(string currencyName, int amount) { OnEarnedCurrency?.Invoke(currencyName, amount); }
    }

    public class TJActionRequest { }

    public class TJPlacement
    {
        public static event Action<TJPlacement> OnRequestSuccess;
        public static event Action<TJPlacement, string> OnRequestFailure;
        public static event Action<TJPlacement> OnContentReady;
        public static event Action<TJPlacement> OnContentShow;
        public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

        static HashSet<string> filled;
        readonly string name;
        bool available, ready;

        TJPlacement(string name) { this.name = name; }

        public static TJPlacement CreatePlacement(string name) { return new TJPlacement(name); }

        // From now on each request of the placement with that name gets content (none again when false).
        public static void SetContentForTest(string placementName, bool hasContent)
        {
            filled ??= new HashSet<string>();
            if (hasContent) filled.Add(placementName); else filled.Remove(placementName);
        }

        public static void GrantRewardForTest(string placementName, string itemId, int quantity)
        {
            OnRewardRequest?.Invoke(new TJPlacement(placementName), new TJActionRequest(), itemId, quantity);
        }

        public string GetName() { return name; }
        public bool IsContentAvailable() { return available; }
        public bool IsContentReady() { return ready; }

        public void RequestContent()
        {
            if (!Tapjoy.IsConnected) { OnRequestFailure?.Invoke(this, "Tapjoy is not connected"); return; }
            available = filled != null && filled.Contains(name);
            OnRequestSuccess?.Invoke(this);
            if (!available) return;
            ready = true;
            OnContentReady?.Invoke(this);
        }

        public void ShowContent()
        {
            if (!ready) return;
            available = ready = false;
            OnContentShow?.Invoke(this);
        }
    }
}
