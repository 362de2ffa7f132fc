/*
 * Runs the in-app store screen. Awake registers the static Instance and builds a catalog of
 * StoreItem entries keyed by product type. Start fills the money and lives labels, builds the list
 * through handler_toggleClick, refreshes it and sets the background snapshot. The toggle either
 * creates one renderer per catalog entry, each wired to start an OpenIAB purchase of its type, or
 * shows the offer wall. updateItemList copies current totals into every entry and raises
 * StoreItemUpdatedEvent so subscribed renderers redraw.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoreController : MonoBehaviour, IStoreController
{ 
	/// <summary>
	/// Renderers subscribe in their init and unsubscribe in OnDestroy; only updateItemList raises
	/// it.
	/// </summary>
	public event StoreItemRenderer.StoreItemUpdated StoreItemUpdatedEvent;
	
	public GameObject itemsLayoutGroup;
	public Toggle leftToggleButton;
	public Text windowTitle;
	
	public GameObject storeItemRendererPrefab;

	public Sprite moneyIconReference;
	public Sprite livesIconReference;
	public Sprite packIconReferance;

    /// <summary>
    /// Keyed by StoreItem.type, which is also the product id sent to purchaseProduct, so each type
    /// must be unique.
    /// </summary>
    private Dictionary<string, StoreItem> itemsList = new Dictionary<string, StoreItem>();

	/// <summary>
	/// Set in Awake; the buy-button listeners call the controller through this field.
	/// </summary>
	public static StoreController Instance=null;
	public Text moneyLabel;
	public Text livesLabel;

	public Image bgImage;
	
	void Awake()
	{

		// Awake runs before any Start in the loaded scene, so Instance and the catalog are ready
		// when Start and other scripts need them.
		Instance = this;
        fillItemsList();
	}

	// Use this for initialization
	void Start ()
	{
		moneyLabel.text = GameManager.Instance.TotalMoney.ToString();
		livesLabel.text = GameManager.Instance.Lives.ToString();
		
		// Builds the rows before updateItemList, so the newly subscribed renderers receive its
		// update event.
		handler_toggleClick();
		updateItemList();

		bgImage.sprite = GameManager.Instance.getSavedSnapshot();
	}
	
	

	public void handler_buyClick(IStoreItemRenderer objectRef)
	{
		// The item's type is used as the product id, and the developer payload is left empty.
		OnePF.OpenIAB.purchaseProduct(objectRef.CurrentStoreItem.type, string.Empty);
	}
	

	public void handler_toggleClick()
	{
		// Destroy is deferred to the end of the frame, so removing children while looping over the
		// transform does not disturb the loop. The old rows still exist until then.
		foreach(RectTransform element in itemsLayoutGroup.transform)
		{
			Destroy(element.gameObject); 
		}

		if (leftToggleButton.isOn)
		{
			

			
			foreach (StoreItem storeItem in itemsList.Values)
			{

				// Passing false for worldPositionStays keeps the prefab's local layout under the
				// layout group.
				GameObject storeItemGO = Instantiate(storeItemRendererPrefab) as GameObject;
				storeItemGO.transform.SetParent(itemsLayoutGroup.transform, false);
				
				// The prefab must carry a StoreCoinsItemRenderer; the result is used only through
				// IStoreItemRenderer.
				IStoreItemRenderer storeItemRenderer =
					storeItemGO.GetComponent<StoreCoinsItemRenderer>();

				// init draws the row and subscribes it to StoreItemUpdatedEvent.
				storeItemRenderer.init(storeItem, this);

				
				// storeItemRenderer is declared inside the loop, so each lambda captures its own
				// row and buys that row's type.
				storeItemRenderer.BuyButton.GetComponent<Button>().onClick.AddListener(() =>
				{
					Instance.handler_buyClick(storeItemRenderer);
				});
			}

			
			windowTitle.text = "STORE";
		}
		else
		{
			// In the off state no rows are built: the list stays empty and the offer wall is shown
			// instead.
			windowTitle.text = "FREE COINS";
			GlobalEventManager.ShowOfferWallNow();
		}
	}
	
	

	
	public void handler_menuButtonClick()
	{
		
		// Leaves the store by resetting the level through GameManager.
		GameManager.Instance.resetLevel();
		
	}
	
	/// <summary>
	/// Fills the items list.
	/// </summary>
	private void fillItemsList()
	{
		
		// Each entry gets a new StoreItem because Add stores the reference; reusing one instance
		// would make every value the same object. Dictionary.Add throws on a duplicate type.
		StoreItem item = new StoreItem ();
		item.title = "Disable ads.";
		// Every entry gets the player's TotalMoney as amountInInventory, not a per-product count;
		// updateItemList keeps it in sync.
		item.amountInInventory = GameManager.Instance.TotalMoney;
		item.amount = 1;
		item.type = "disable_ads";
		item.icon = Resources.Load<Sprite>("stop_one");
		item.description = "Disable all ads in the game for 0.99$.";
		this.itemsList.Add(item.type, item);

		item = new StoreItem();
		item.title = "Disable ads & bonus.";
		item.amountInInventory = GameManager.Instance.TotalMoney;
		item.amount = 10000;
		item.type = "disable_ads_and_bonus";
		item.icon = Resources.Load<Sprite>("stop_one");
		item.description = "Disable all ads in the game and get Bonus 10 000 coins + 20 lives for 3.99$.";
		this.itemsList.Add(item.type, item);

		item = new StoreItem ();
		item.title = "45000 COINS";
		item.amountInInventory = GameManager.Instance.TotalMoney;
		item.amount = 45000;
		item.type = "45000_taxi_coins";
		item.icon = moneyIconReference;
		item.description = "45000 coins for 3.99 dollar";
		this.itemsList.Add(item.type, item);
		
		item = new StoreItem ();
		item.title = "120000 COINS";
		item.amountInInventory = GameManager.Instance.TotalMoney;
		item.amount = 120000;
		item.type = "120000_taxi_coins";
		item.icon = moneyIconReference;
		item.description = "120000 coins for 7.99 dollar";
		this.itemsList.Add(item.type, item);

		item = new StoreItem ();
		item.title = "300000 COINS";
		item.amountInInventory = GameManager.Instance.TotalMoney;
		item.amount = 300000;
		item.type = "300000_taxi_coins";
		item.icon = moneyIconReference;
		item.description = "300000 coins for 18.99 dollar";
		this.itemsList.Add(item.type, item);

		item = new StoreItem ();
		item.title = "650000 COINS";
		item.amountInInventory = GameManager.Instance.TotalMoney;
		item.amount = 650000;
		item.type = "650000_taxi_coins";
		item.icon = moneyIconReference;
		item.description = "650000 coins for 42.99 dollar";
		this.itemsList.Add(item.type, item);

		item = new StoreItem();
		item.title = "50 LIVES";
		item.amountInInventory = GameManager.Instance.TotalMoney;
		item.amount = 50;
		item.type = "50_taxi_lives";
		item.icon = livesIconReference;
		item.description = "50 lives for 4,99 dollar";
		this.itemsList.Add(item.type, item);

		item = new StoreItem();
		item.title = "120 LIVES";
		item.amountInInventory = GameManager.Instance.TotalMoney;
		item.amount = 120;
		item.type = "120_taxi_lives";
		item.icon = livesIconReference;
		item.description = "120 lives for 8,99 dollar";
		this.itemsList.Add(item.type, item);

		item = new StoreItem();
		item.title = "300 LIVES";
		item.amountInInventory = GameManager.Instance.TotalMoney;
		item.amount = 300;
		item.type = "300_taxi_lives";
		item.icon = livesIconReference;
		item.description = "300 lives for 16,99 dollar";
		this.itemsList.Add(item.type, item);

		item = new StoreItem();
		item.title = "700 LIVES";
		item.amountInInventory = GameManager.Instance.TotalMoney;
		item.amount = 700;
		item.type = "700_taxi_lives";
		item.icon = livesIconReference;
		item.description = "700 lives for 49,99 dollar";
		this.itemsList.Add(item.type, item);

		item = new StoreItem();
		item.title = "30 + 30 000";
		item.amountInInventory = GameManager.Instance.TotalMoney;
		// For packs, amount holds only the lives part; the coin part appears only in the title,
		// type and description.
		item.amount = 30;
		item.type = "30000_taxi_coins_30_taxi_lives";
		item.icon = packIconReferance;
		item.description = "30 lives and 30 000 coins pack for 5,99 dollar";
		this.itemsList.Add(item.type, item);

		item = new StoreItem();
		item.title = "100 + 100 000";
		item.amountInInventory = GameManager.Instance.TotalMoney;
		item.amount = 100;
		item.type = "100000_taxi_coins_100_taxi_lives";
		item.icon = packIconReferance;
		item.description = "100 lives and 100 000 coins pack for 14,99 dollar";
		this.itemsList.Add(item.type, item);

		item = new StoreItem();
		item.title = "500 + 500 000";
		item.amountInInventory = GameManager.Instance.TotalMoney;
		item.amount = 500;
		item.type = "500000_taxi_coins_500_taxi_lives";
		item.icon = packIconReferance;
		item.description = "500 lives and 500 000 coins pack for 79,99 dollar";
		this.itemsList.Add(item.type, item);

		item = new StoreItem();
		item.title = "1000 + 1 000 000";
		item.amountInInventory = GameManager.Instance.TotalMoney;
		item.amount = 1000;
		item.type = "1000000_taxi_coins_1000_taxi_lives";
		item.icon = packIconReferance;
		item.description = "1000 lives and 1 000 000 coins for 99,99 dollar";
		this.itemsList.Add(item.type, item);

		

	}
	
	public void updateItemList()
	{
		moneyLabel.text = GameManager.Instance.TotalMoney.ToString();
		livesLabel.text = GameManager.Instance.Lives.ToString();



		// The fields are set through the foreach variable, so StoreItem is a reference type and
		// these writes reach the objects the renderers hold.
		foreach (StoreItem currentItem in this.itemsList.Values)
		{
			currentItem.amountInInventory = GameManager.Instance.TotalMoney;
		}

		// The null check is needed because the event has no subscribers until at least one
		// renderer has run init.
		if (this.StoreItemUpdatedEvent != null)
		{
			this.StoreItemUpdatedEvent();
		}
		
	}

    public StoreItem getStoreItem(string itemType)
    {
        StoreItem foundItem;
        // TryGetValue leaves foundItem null for an unknown type, so callers get null rather than
        // an exception.
        itemsList.TryGetValue(itemType, out foundItem);

        return foundItem;
    }
}
