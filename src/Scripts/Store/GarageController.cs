/*
 * Runs the garage screen, which uses one toggle to switch between a car list and a boosts list and
 * spends the player's money held by GameManager. Start loads the garage items from
 * InventoryManager, fills the money and lives labels and builds the view that matches the toggle.
 * Every toggle change destroys the boost rows, then either refreshes car prices and the highlight
 * or builds one renderer per item. A car purchase goes through a confirm window that holds the
 * pending car name in confirmCar until OK or Cancel clears it. Boost purchases are locked for 0.4
 * seconds after each buy, and StoreItemUpdatedEvent then tells listeners to refresh.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class GarageController : MonoBehaviour, IStoreController
{
    public GameObject confirmWindow;

    Vector2 touchStartPosition;

    public delegate void FrameClickHandler(StoreItem storeItem);

    public GameObject separarorPrefab;

    public GameObject itemsLayoutGroup;
    public GameObject carsContainer;

    public GameObject carsList;
    public Toggle leftToggleButton;
    public Text windowTitle;

    public GameObject storeItemRendererPrefab;
    public GameObject storeItemUpgradeRendererPrefab;

    public Text moneyLabel;
    public Text livesLabel;

    public GameObject cosmicBoxIcon;
    public GameObject magicBoxWindow;
    public GameObject tapMeAlert;
    public GameObject getPrizeButton;

    public Text prizeValue;

    /// <summary>
    /// Set in Awake; the buy-button listeners created in setBoostsActive call back through it.
    /// </summary>
    public static GarageController Instance;

    public event StoreItemRenderer.StoreItemUpdated StoreItemUpdatedEvent;

    public Image backgroundImage;

    /// <summary>
    /// Name of the car waiting for confirmation; set when an unowned car is clicked and cleared
    /// after OK or Cancel.
    /// </summary>
    string confirmCar = null;

    /// <summary>
    /// True during the 0.4 second wait in updateCoroutine; handler_buyClick ignores clicks while it
    /// is set.
    /// </summary>
    bool disableBoostsBuyClick = false;

    /// <summary>
    /// Alternates on each cosmic box tap: false means the next tap rolls a prize, true means the
    /// next tap closes the window.
    /// </summary>
    bool mustCloseCosmicBoxWindow = false;

    List<StoreItem> itemsList = new List<StoreItem>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Read only once, so every rebuild of the boosts list uses this same list.
        itemsList = InventoryManager.Instance.getGarageItems();

        moneyLabel.text = GameManager.Instance.TotalMoney.ToString();
        livesLabel.text = GameManager.Instance.Lives.ToString();

        handler_toggleClick();

        backgroundImage.sprite = GameManager.Instance.getSavedSnapshot();
    }

    public void handler_menuButtonClick()
    {
        GameManager.Instance.resetLevel();
    }

    public void handler_toggleClick()
    {
        // Clears the old boost rows first so returning to boosts doesn't add a second copy of the
        // list.
        foreach (RectTransform item in itemsLayoutGroup.transform)
        {
            Destroy(item.gameObject);
        }

        if (leftToggleButton.isOn)
        {
            setGarageActive();
        }
        else
        {
            setBoostsActive();
        }
    }

    void setGarageActive()
    {
        // Prices are refreshed before the container is shown so owned cars read "in garage".
        updateCarsCost();
        carsContainer.SetActive(true);
        itemsLayoutGroup.SetActive(false);
        windowTitle.text = "GARAGE";

        string activeCar = GameManager.Instance.selectedTaxi;

        // Highlights the car GameManager has selected and scrolls the list so that car is in view.
        selectItem(activeCar);
        centerOnSelected(activeCar);
    }

    void centerOnSelected(string activeCar)
    {
        // Counts the children before the one named activeCar; if no child matches, position ends
        // at the child count.
        int position = 0;
        foreach (Transform carObj in carsList.transform)
        {
            if (carObj.name == activeCar)
            {
                break;
            }

            position++;
        }

        Vector3 currentPosition = carsList.transform.localPosition;

        // The offset grows by 762 per car from a base of 367 and is negated to slide the list
        // left; position 2 gives x = -1891.
        currentPosition.x = (367 + 762*position) * -1;

        carsList.transform.localPosition = currentPosition;
    }

    public void handler_carRendererClick(string carName)
    {
        // An owned car is selected at once; an unowned one opens the confirm window instead of
        // being bought directly.
        if(InventoryManager.Instance.carExist(carName))
        {
            GameManager.Instance.selectedTaxi = carName;
            selectItem(carName);
        }
        else
        {
            confirmWindow.SetActive(true);
            confirmCar = carName;
        }
    }

    public void handler_buyCarConfirmOk()
    {
        // The renderer is found by child name to read the price; the later lookup finds the same
        // object.
        GameObject carObj = getCarClip(confirmCar);
        CarItemRenderer itemRenderer = carObj.GetComponent<CarItemRenderer>();

        // Equal money is enough: 500 coins buy a car costing 500 and leave 0.
        if (GameManager.Instance.TotalMoney >= itemRenderer.cost)
        {
            InventoryManager.Instance.addCarToInventory(confirmCar);
            GameManager.Instance.TotalMoney -= itemRenderer.cost;
            StatisticsManager.Instance.includeAction("spent_coins", string.Empty, itemRenderer.cost, false);
            moneyLabel.text = GameManager.Instance.TotalMoney.ToString();

            StatisticsManager.Instance.includeAction("buy_ship", confirmCar, 1f, false);

            GameObject objToUpdate = getCarClip(confirmCar);
            CarItemRenderer itemRendererToUpdate = objToUpdate.GetComponent<CarItemRenderer>();
            // The owned labels are set directly because the renderer's cost is not changed here;
            // updateCarsCost sets it to 0 on the next garage refresh.
            itemRendererToUpdate.label.text = "in garage";
            itemRendererToUpdate.buyLabel.text = string.Empty;

            selectItem(confirmCar);

            // Two specific cars log an extra statistics action besides buy_ship.
            if (confirmCar == "police_taxi")
            {
                StatisticsManager.Instance.includeAction("buy_police", string.Empty, 1f, false);
            }

            if (confirmCar == "carrier")
            {
                StatisticsManager.Instance.includeAction("buy_spaceship", string.Empty, 1f, false);
            }

            // The bought car becomes the selected one, matching the highlight that selectItem set
            // above.
            GameManager.Instance.selectedTaxi = confirmCar;
        }
        else
        {
            NotificationManager.Instance.showNotEnouthMoneyDialog("Not enouth money for buy " + confirmCar + ".");
        }

        // Cleared on both success and shortfall, and the window closes either way.
        confirmCar = null;
        confirmWindow.SetActive(false);
    }

    public void handler_buyCarConfirmCancel()
    {
        confirmCar = null;
        confirmWindow.SetActive(false);
    }

    void selectItem(string carItem)
    {
        // Every child gets a sprite, red for the matching name and plain for the rest, so any
        // earlier highlight is removed.
        foreach(Transform carObj in carsList.transform)
        {
            Image imageRend = carObj.GetComponent<Image>();

            if (carObj.name == carItem)
            {                
                imageRend.sprite = Resources.Load<Sprite>("garage_car_button1_red");
            }
            else
            {                
                imageRend.sprite = Resources.Load<Sprite>("garage_car_button1");
            }
        }
    }

    GameObject getCarClip(string carName)
    {
        foreach(Transform carObj in carsList.transform)
        {
            if(carObj.name == carName)
            {
               return carObj.gameObject;
            }
        }

        // Null when no child has that name.
        return null;
    }

    void updateCarsCost()
    {
        foreach(Transform carTransform in carsList.transform)
        {
            GameObject carObj = carTransform.gameObject;
            CarItemRenderer carRend = carObj.GetComponent<CarItemRenderer>();

            // Matched by the GameObject's name; owned cars get cost 0, and nothing here raises a
            // cost back.
            if (InventoryManager.Instance.carExist(carRend.name))
            {
                carRend.cost = 0;
            }

            carRend.updatePrice();
        }
    }


    void setBoostsActive()
    {
        carsContainer.SetActive(false);
        itemsLayoutGroup.SetActive(true);

        // Makes sure the separator is placed once, just before the first upgrade item in list
        // order.
        bool itemsSeparatorShowed = false;

        foreach (StoreItem sItem in itemsList)
        {
            IStoreItemRenderer itemComponent;
            GameObject itemObj;

            // Item types containing "upgrade" use the upgrade renderer prefab; all others use the
            // plain one.
            if (sItem.type.Contains("upgrade"))
            {
                if (!itemsSeparatorShowed)
                { 
                    GameObject separatorObj = Instantiate(separarorPrefab) as GameObject;
                    // Passing false keeps the prefab's local layout instead of its world position.
                    separatorObj.transform.SetParent(itemsLayoutGroup.transform, false);

                    itemsSeparatorShowed = true;
                }

                itemObj = Instantiate(storeItemUpgradeRendererPrefab) as GameObject;
                itemComponent = itemObj.GetComponent<StoreUpgradeItemRenderer>();
            }
            else
            {
                itemObj = Instantiate(storeItemRendererPrefab) as GameObject;
                itemComponent = itemObj.GetComponent<StoreItemRenderer>();
            }

            itemObj.transform.SetParent(itemsLayoutGroup.transform, false);

            itemComponent.init(sItem, this);

            // itemComponent is declared inside the loop body, so each closure captures its own
            // renderer and a click buys that row's item.
            itemComponent.BuyButton.GetComponent<Button>().onClick.AddListener(
                () =>
                    { 
                    Instance.handler_buyClick(itemComponent);
                    }
                );

            // A tap on the item's frame calls handler_frameClick, which makes that item the
            // current missile.
            itemComponent.setFrameClickDelegate(handler_frameClick);
        }

        windowTitle.text = "BOOSTS";
    }

    public void handler_buyClick(IStoreItemRenderer objectRef)
    {
        if (disableBoostsBuyClick)
        {
            return;
        }

        if (GameManager.Instance.TotalMoney >= objectRef.CurrentStoreItem.cost)
        {            
           GameManager.Instance.TotalMoney -= objectRef.CurrentStoreItem.cost;
           StatisticsManager.Instance.includeAction("spent_coins", string.Empty, objectRef.CurrentStoreItem.cost, false);
           moneyLabel.text = GameManager.Instance.TotalMoney.ToString();

           // Plain renderers cover missions, cosmic boxes and stocked items; the other branch
           // handles upgrade renderers.
           if (objectRef is StoreItemRenderer)
           {
                if (objectRef.CurrentStoreItem.type.Contains("mission"))
                {
                   StatisticsManager.Instance.CloseMissionByMoney(objectRef.CurrentStoreItem.amount);
                    StatisticsManager.Instance.includeAction("buy_mission", objectRef.CurrentStoreItem.type, 1f, false);
                }
                else if (objectRef.CurrentStoreItem.type.Contains("spacebox"))
               {
                   // Only opens the cosmic box window; the prize is rolled when
                   // handler_cosmicBoxClick is tapped.
                   magicBoxWindow.SetActive(true);

                   StatisticsManager.Instance.includeAction("buy_cosmicbox", objectRef.CurrentStoreItem.type, 1f, false);
               }
               else
               {
                   InventoryManager.Instance.addToInventory(objectRef.CurrentStoreItem);

                   StatisticsManager.Instance.includeAction("buy_missile", objectRef.CurrentStoreItem.type, 10f, false);
               }
           }
           else
           {
               InventoryManager.Instance.updateUpgradeItem(objectRef.CurrentStoreItem);

                StatisticsManager.Instance.includeAction("upgrade", objectRef.CurrentStoreItem.type, 1f, false);


                // These checks run after updateUpgradeItem, and a count of 5 logs the matching
                // *_to_max action for shield, nitro or magnet.
                if (objectRef.CurrentStoreItem.type == "upgrade_shield" && objectRef.CurrentStoreItem.amountInInventory == 5)
                {
                    StatisticsManager.Instance.includeAction("up_shiled_to_max", string.Empty, 1f, false);
                }

                if (objectRef.CurrentStoreItem.type == "upgrade_nitro" && objectRef.CurrentStoreItem.amountInInventory == 5)
                {
                    StatisticsManager.Instance.includeAction("up_nitro_to_max", string.Empty, 1f, false);
                }

                if (objectRef.CurrentStoreItem.type == "upgrade_magnet" && objectRef.CurrentStoreItem.amountInInventory == 5)
                {
                    StatisticsManager.Instance.includeAction("up_magnet_to_max", string.Empty, 1f, false);
                }
           }

           // Runs for every successful purchase, whichever branch was taken above.
           objectRef.selectMe();

            // Starts the 0.4 second lock; the update event fires only when the lock ends.
            StartCoroutine(updateCoroutine());
         }
        else
        {
           NotificationManager.Instance.showNotEnouthMoneyDialog("Not enouth money for buy "+objectRef.CurrentStoreItem.title+"."); 
        }
    }

    IEnumerator updateCoroutine()
    {
        // Blocks further buys so repeated taps within 0.4 seconds can't spend twice before the
        // rows refresh.
        disableBoostsBuyClick = true;

        yield return new WaitForSeconds(0.4f);

        disableBoostsBuyClick = false;

        // Listeners registered on StoreItemUpdatedEvent redraw their state after the wait.
        StoreItemUpdatedEvent();
    }

    public void handler_cosmicBoxClick()
    {
        int moneyPrize = -1;
        string missilesPrize = string.Empty;
        int livesPrize = -1;

        Image itemImage = cosmicBoxIcon.GetComponent<Image>();

        // Second tap: restores the box icon, clears the prize text, shows the tap hint again and
        // hides the window.
        if (mustCloseCosmicBoxWindow)
        {
            mustCloseCosmicBoxWindow = false;
            magicBoxWindow.SetActive(false);
            itemImage.sprite = Resources.Load<Sprite>("spacebox_icon");
            prizeValue.text = string.Empty;

            tapMeAlert.SetActive(true);


            return;
        }

        mustCloseCosmicBoxWindow = true;
        tapMeAlert.SetActive(false);

        // Two independent rolls: starProbability picks the kind of prize and typeProbability its
        // tier.
        float starProbability = Random.value;
        float typeProbability = Random.value;

        // Below 0.88 gives coins (88%), 0.88 up to 0.95 gives a missile item (7%), and the top 5%
        // gives lives.
        if (starProbability < 0.88f)
        {
            if (typeProbability <= 0.9f)
            {
                // 90% of coin prizes fall between 100 and 600, so a roll of 0.5 gives 350; the
                // rest fall between 800 and 1500.
                moneyPrize = (int) Mathf.Round(100f + 500f *Random.value);
            }
            else
            {
                moneyPrize = (int) Mathf.Round(800f + 700f *Random.value);
            }
        }
        else if (starProbability < 0.95f)
        {
            if (typeProbability < 0.75f)
            {
                missilesPrize = "missile_syringe";
            }
            else
            {
                missilesPrize = "missile_ticket";
            }
        }
        else
        {
            if(typeProbability < 0.7f)
            {
                // Lives run from 1 to 3 in 70% of these cases, otherwise from 3 to 9.
                livesPrize = (int) Mathf.Round(1f + 2f *Random.value);
            }
            else
            {
                livesPrize = (int) Mathf.Round(3f + 6f *Random.value);
            }
        }

        // Only the prize that left its sentinel (-1 or empty) is applied, and it is applied at
        // once rather than on the closing tap.
        if (moneyPrize != -1)
        {            
            itemImage.sprite = Resources.Load<Sprite>("coinTexture");
            prizeValue.text = "You win "+moneyPrize+" coins";
            GameManager.Instance.TotalMoney += moneyPrize;
            moneyLabel.text = GameManager.Instance.TotalMoney.ToString();
        }
        else if (missilesPrize != string.Empty)
        {
            // The StoreItem returned by addToInventory supplies the icon and title shown.
            StoreItem sItem = InventoryManager.Instance.addToInventory(missilesPrize);
            itemImage.sprite = sItem.icon;
            prizeValue.text = "10 "+sItem.title;
            StoreItemUpdatedEvent();
        }
        else if (livesPrize != -1)
        {
            itemImage.sprite = Resources.Load<Sprite>("lifeTraingle");
            prizeValue.text = "You win "+livesPrize+" lives";
            GameManager.Instance.Lives += livesPrize;
            livesLabel.text = GameManager.Instance.Lives.ToString();
        }
    }

    void handler_frameClick(StoreItem sItem)
    {
        // Sets the missile in use to the tapped item's type, then tells the renderers to update.
        InventoryManager.Instance.CurrentMissile = sItem.type;

        StoreItemUpdatedEvent();
    }

    void OnDisable()
    {
        // Calls GameManager's save each time this screen is disabled, after any purchases made
        // here.
        GameManager.Instance.save();
    }
}
