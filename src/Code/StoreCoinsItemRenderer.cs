/*
 * Renders one store entry and lets the user expand it to read the description. init stores the
 * item, fills the labels and subscribes UpdateMe to the controller's StoreItemUpdatedEvent, and
 * OnDestroy removes that subscription. Expanding swaps in a taller background and builds an
 * invisible collapse button over the left background on first use. Collapsing restores the short
 * layout and hides that button. A frame click forwards the item to the garage delegate only when
 * at least one is in the inventory.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.OurUtils;
using GooglePlayGames.BasicApi.Quests;
using GooglePlayGames.BasicApi.Events;
using UnityEngine.UI;

public class StoreCoinsItemRenderer : MonoBehaviour, IStoreItemRenderer
{
    public Text titleLabel;
    public GameObject icoImage;
    public Image expandImage;
    public Button expandButton;
    public Image leftBgImage;
    public Image pointSeparator;
    public GameObject leftBg;
    public Text decriptionText;
    public Text buyText;
    public Button buyButton;
    [ExecuteInEditMode]
    public StoreItem storeItem;
    /// <summary>
    /// Set in init and needed by OnDestroy to unsubscribe.
    /// </summary>
    private IStoreController iController;
    private GameObject collapseButton;
    public GarageController.FrameClickHandler frameClickDelegate;

    public delegate void StoreItemUpdated();

    public GameObject BuyButton
    {
        get { return buyButton.gameObject; }
    }

    public StoreItem CurrentStoreItem
    {
        get { return storeItem; }
        set { storeItem = value; }
    }

    /// <summary>
    /// UpdateMe can run before the controller is stored because it only reads storeItem and
    /// GameManager.
    /// </summary>
    public void init(StoreItem sItem, IStoreController controller)
    {
        storeItem = sItem;
        UpdateMe();
        iController = controller;
        iController.StoreItemUpdatedEvent += UpdateMe;
    }

    public void handler_frameClicked()
    {
        if (storeItem.amountInInventory > 0)
        {
            frameClickDelegate(storeItem);
        }
    }

    public void handler_expandButtonClick()
    {
        LayoutElement layoutElement = gameObject.GetComponent<LayoutElement>();
        leftBgImage.sprite = Resources.Load<Sprite>("store_renderer_bg_blank_expand");
        leftBgImage.SetNativeSize();
        // The expanded row is 405 units tall, against 163 when collapsed.
        layoutElement.preferredHeight = 405f;
        expandImage.gameObject.SetActive(false);
        expandButton.gameObject.SetActive(false);
        pointSeparator.gameObject.SetActive(true);

        // The collapse button is built on the first expand, and later expands only reactivate it.
        if (collapseButton == null)
        {
            collapseButton = new GameObject();
            collapseButton.name = "collapse button";
            Vector3 position = new Vector3(0f, 0f, 0f);
            Instantiate(collapseButton, position, transform.rotation);
            collapseButton.transform.SetParent(leftBg.transform, false);

            RectTransform buttonTransform = collapseButton.AddComponent<RectTransform>();
            buttonTransform.localPosition = new Vector3(buttonTransform.localPosition.x + 190f, buttonTransform.localPosition.y - 192f, buttonTransform.localPosition.z);
            buttonTransform.sizeDelta = new Vector2(400f, 240f);

            Image buttonImage = collapseButton.AddComponent<Image>();
            // An alpha of 0 hides the image while still giving the Button a 400 by 240 area that
            // receives clicks.
            buttonImage.color = new Color(0.01f, 0.01f, 0.6f, 0f);

            Button button = collapseButton.AddComponent<Button>();
            button.onClick.AddListener(() => handler_collapseButtonClick());

            decriptionText.gameObject.SetActive(true);
            (decriptionText.transform as RectTransform).sizeDelta = new Vector2(660f, 230f);
        }
        else
        {
            decriptionText.gameObject.SetActive(true);
            collapseButton.SetActive(true);
        }
    }

    public void handler_collapseButtonClick()
    {
        // Reverses each change made by the expand handler, so the renderer returns to its 163 unit
        // row.
        collapseButton.SetActive(false);
        pointSeparator.gameObject.SetActive(false);
        LayoutElement layoutElement = gameObject.GetComponent<LayoutElement>();
        leftBgImage.sprite = Resources.Load<Sprite>("store_renderer_bg_blank");
        leftBgImage.SetNativeSize();
        layoutElement.preferredHeight = 163f;
        expandImage.gameObject.SetActive(true);
        expandButton.gameObject.SetActive(true);
        decriptionText.gameObject.SetActive(false);
    }

    public void setFrameClickDelegate(GarageController.FrameClickHandler item)
    {
        frameClickDelegate = item;
    }

    public void UpdateMe()
    {
        titleLabel.text = storeItem.title;
        // For an ads removal item when ads are already disabled, the buy button gets the disabled
        // sprite, stops reacting and reads OK.
        if (storeItem.type.Contains("disable_ads") && GameManager.Instance.disableAdd)
        {
            Image buttonImage = buyButton.gameObject.GetComponent<Image>();
            buttonImage.sprite = Resources.Load<Sprite>("store_renderer_button_disabled");
            buyButton.enabled = false;
            buyText.text = "OK";
        }

        if (storeItem.icon != null)
        {
            Image iconImage = icoImage.GetComponent<Image>();
            iconImage.sprite = storeItem.icon;
        }
        decriptionText.text = storeItem.description;
    }

    /// <summary>
    /// Unsubscribing stops the controller from calling UpdateMe on a destroyed renderer. init must
    /// have run first so that iController is set.
    /// </summary>
    private void OnDestroy()
    {
        iController.StoreItemUpdatedEvent -= UpdateMe;
    }

    public void selectMe()
    {
        buyButton.Select();
    }
}
