/*
 * Store row for upgrade items. It shares IStoreItemRenderer and the expand/collapse behaviour with
 * StoreItemRenderer, but treats amountInInventory as an upgrade level. UpdateMe shows the cost and
 * description below level 5 and a disabled MAX button at 5 or above. init draws the item and
 * subscribes UpdateMe to the controller's StoreItemUpdatedEvent, and OnDestroy removes that
 * subscription.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreUpgradeItemRenderer : MonoBehaviour, IStoreItemRenderer
{	
	public Text titleLabel;
	public Text amountTitleLabel;
	public Text amountLabel;
	public GameObject icoImage;

	public Image expandImage;
	public Button expandButton;
	
	public Image leftBgImage;
	public Image pointSeparator;
	
	public GameObject leftBg;
	public GameObject rightBg;

	public Text costLabel;
	public GameObject costPanel;
	
	public Text buyText;
	public Button buyButton;

	public Text decriptionText;

	[ExecuteInEditMode]
	public StoreItem storeItem;

	public GarageController.FrameClickHandler frameClickDelegate;
	
	public GameObject BuyButton
	{
		get
		{
			return buyButton.gameObject;
		}
	}
	
	public StoreItem CurrentStoreItem
	{
		get
		{
			return this.storeItem;
		}
		set{ this.storeItem = value;}
	}

	public delegate void StoreItemUpdated();

	private IStoreController iController;
	
	public void init(StoreItem sItem, IStoreController controller)
	{
		storeItem = sItem;
		// The row is drawn before subscribing, so it shows the item even without an update event.
		UpdateMe();
		iController = controller;
		iController.StoreItemUpdatedEvent += UpdateMe;
	}


	
	private GameObject collapseButton;
	
	public void handler_expandButtonClick()
	{
		LayoutElement element = this.gameObject.GetComponent<LayoutElement>();
		leftBgImage.sprite = Resources.Load<Sprite>("store_renderer_bg_blank_expand");
		leftBgImage.SetNativeSize();
		// Same expanded height as StoreItemRenderer; collapsing restores 163.
		element.preferredHeight = 405;
		
		expandImage.gameObject.SetActive(false);
		expandButton.gameObject.SetActive(false);
		pointSeparator.gameObject.SetActive(true);
		
		// Built only on the first expansion and reactivated afterwards.
		if (this.collapseButton == null)
		{
			this.collapseButton = new GameObject();
			this.collapseButton.name = "collapse button";
			Vector3 position = new Vector3(0, 0, 0);
			Instantiate(this.collapseButton, position, this.transform.rotation);
			
			
			this.collapseButton.transform.SetParent(this.leftBg.transform, false);
			
			
			RectTransform rectT = this.collapseButton.AddComponent<RectTransform>();
			
			
			rectT.localPosition = new Vector3(rectT.localPosition.x + 190,
			                                  rectT.localPosition.y - 192,                                   
			                                  rectT.localPosition.z
			                                  );
			
			rectT.sizeDelta = new Vector2(400, 240);
			
			Image img = this.collapseButton.AddComponent<Image>();
			
			
			// Alpha 0 keeps the button invisible while its Image still catches the clicks that
			// collapse the row.
			img.color = new Color(0.01f, 0.01f, 0.6f, 0);
			
			Button btn = this.collapseButton.AddComponent<Button>();
			
			btn.onClick.AddListener(() => { this.handler_collapseButtonClick(); });
			
			
			this.decriptionText.gameObject.SetActive(true);
			(this.decriptionText.transform as RectTransform).sizeDelta = new Vector2(660, 230);
		}
		else
		{
			this.decriptionText.gameObject.SetActive(true);
			this.collapseButton.SetActive(true);
		}


	}
	
	public void handler_collapseButtonClick() {
		this.collapseButton.SetActive(false);
		pointSeparator.gameObject.SetActive(false);
		LayoutElement element = this.gameObject.GetComponent<LayoutElement>();
		leftBgImage.sprite = Resources.Load<Sprite>("store_renderer_bg_blank");
		leftBgImage.SetNativeSize();
		element.preferredHeight = 163;
		expandImage.gameObject.SetActive(true);
		expandButton.gameObject.SetActive(true);
		this.decriptionText.gameObject.SetActive(false);
	}

	
	public void setFrameClickDelegate(GarageController.FrameClickHandler item)
	{
		// Accepts the handler but stores nothing, so this method gives upgrade rows no frame-click
		// behaviour.
		;
	}

	
	public void UpdateMe()
	{
		titleLabel.text = storeItem.title;
		amountLabel.text = "" + storeItem.amountInInventory;

		// Level 5 is the cap. Example: at 4 the cost and description show; at 5 the button is
		// disabled, the cost panel hidden and the label set to MAX.
		if (storeItem.amountInInventory >= 5) {
			Image rightBgImg = this.rightBg.GetComponent<Image>();
			rightBgImg.sprite = Resources.Load<Sprite>("store_renderer_button_disabled");
			this.buyButton.enabled = false;
			
			this.costPanel.SetActive(false);
			this.decriptionText.text = "You've achieved the maximum level.";
			(this.buyText.transform as RectTransform).anchoredPosition = new Vector2(0, 34);
			this.buyText.text = "MAX";
		} else {
			// Below the cap, the cost panel, cost and item description are shown.
			this.costPanel.SetActive(true);
			this.costLabel.text = storeItem.cost.ToString();
			this.decriptionText.text = storeItem.description;
		}
		
		if (storeItem.icon != null)
		{
			Image img = icoImage.GetComponent<Image>();
			img.sprite = storeItem.icon;
		}
		

		
	}
	
	public void selectMe()
	{
		// Gives the buy button focus through Unity's UI selection system.
		this.buyButton.Select();
	}
	
	void OnDestroy()
	{
		// Stops the controller's event from calling UpdateMe on a destroyed row.
		this.iController.StoreItemUpdatedEvent -= UpdateMe;
	}
	
}
