/*
 * Persistent singleton that grants goods when OpenIAB reports a successful purchase: the SKU
 * decides coins, lives or ad removal, and the player is then flagged as paying, saved, and the
 * store list is refreshed.
 */
using UnityEngine;
using OnePF;

public class InAppController : MonoBehaviour {
	public static InAppController Instance;
	
	void Awake()
	{
		if(Instance != null) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
		OpenIABEventManager.purchaseSucceededEvent += handler_purchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent += handler_purchaseFailed;
	}
	
	/// <summary>
	/// The events are static, so without this a destroyed instance would stay subscribed.
	/// </summary>
	void OnDestroy()
	{
		OpenIABEventManager.purchaseSucceededEvent -= handler_purchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent -= handler_purchaseFailed;
	}
	
	void handler_purchaseSucceeded(Purchase purchase)
	{
		string sku = purchase.Sku;
		if(sku.StartsWith("disable_ads")) {
			GameManager.Instance.disableAdd = true;
			if(sku == "disable_ads_and_bonus") {
				GameManager.Instance.TotalMoney += StoreController.Instance.getStoreItem(sku).amount;
				GameManager.Instance.Lives += 20;
			}
		} else {
			// skus read "N_taxi_coins", "N_taxi_lives" or "N_taxi_coins_M_taxi_lives"
			string[] parts = sku.Split('_');
			// Each count sits two parts before its keyword: 50_taxi_coins_3_taxi_lives splits into
			// [50, taxi, coins, 3, taxi, lives], giving 50 coins at i=2 and 3 lives at i=5.
			for(int i = 2; i < parts.Length; i++) {
				if(parts[i] == "coins") {
					GameManager.Instance.TotalMoney += int.Parse(parts[i - 2]);
				} else if(parts[i] == "lives") {
					GameManager.Instance.Lives += int.Parse(parts[i - 2]);
				}
			}
		}
		GameManager.Instance.isPayUser = true;
		GameManager.Instance.save();
		if(StoreController.Instance != null) {
			StoreController.Instance.updateItemList();
		}
	}
	
	void handler_purchaseFailed(int errorCode, string error)
	{
		Debug.Log("Purchase failed: " + error);
	}
}
