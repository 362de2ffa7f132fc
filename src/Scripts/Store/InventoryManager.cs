/*
 * Keeps the store's fixed catalogue of garage items together with what the player owns: the amount
 * held of each item, the owned cars and the selected missile type. The single instance is built on
 * first access to Instance, which fills the catalogue and then, if spaceinventory.dat exists in
 * the persistent data path, overwrites amounts, cars and missile from it. Each method that changes
 * amounts or cars calls save, which rewrites that whole file with BinaryFormatter, so the file
 * matches memory after each purchase, upgrade or added car.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class InventoryManager
{
    static InventoryManager instance;
    /// <summary>
    /// Lets a repeated call to the public initilaize return at once instead of adding the catalogue
    /// a second time.
    /// </summary>
    bool initialized = false;

    List<StoreItem> garageItems = new List<StoreItem>();
    List<string> carItems = new List<string>();
    string currentMissile;

    public static InventoryManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new InventoryManager();
                instance.initilaize();
            }
            return instance;
        }
    }

    public void initilaize()
    {
        if (initialized)
            return;

        initialized = true;

        addItem("missile_syringe", "SYRINGE MISSILES", "10 syringe missiles: a hit clears a cargo in front of the taxi.", "missile_syringe_icon", 10, 500);
        addItem("missile_ticket", "TICKET MISSILES", "10 ticket missiles: a hit clears a cargo in front of the taxi.", "missile_ticket_icon", 10, 1000);
        addItem("missile_5", "MISSILES 5", "10 heavy missiles: a hit also clears the cargo and billboards nearby.", "missile_5_icon", 10, 2000);
        addItem("spacebox", "COSMIC BOX", "Open the box and win coins, missiles or lives.", "spacebox_icon", 1, 300);

        for (int i = 0; i < 3; i++)
        {
            // Three entries share the type mission, and their amount is the loop index, so MISSION
            // 1 gets 0 and MISSION 3 gets 2.
            addItem("mission", "MISSION " + (i + 1), "Complete mission " + (i + 1) + " of this level at once.", "mission_icon", i, 1500);
        }

        addItem("upgrade_shield", "SHIELD UPGRADE", "Each level makes the shield last 2 seconds longer.", "icon_shield", 1, 1000);
        addItem("upgrade_nitro", "NITRO UPGRADE", "Each level makes the nitro last 2 seconds longer.", "icon_nitro", 1, 1000);
        addItem("upgrade_magnet", "MAGNET UPGRADE", "Each level makes the magnet last 2 seconds longer.", "icon_magnet", 1, 1000);

        // The taxi is owned by default, but a loaded save replaces this list, so the taxi stays
        // only if the saved list holds it.
        carItems.Add("taxi");

        // The catalogue must already be filled here, because saved amounts are matched to
        // catalogue entries by type.
        if (File.Exists(Application.persistentDataPath + "/spaceinventory.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            InventoryData data;
            using (FileStream fs = File.Open(Application.persistentDataPath + "/spaceinventory.dat", FileMode.Open))
            {
                data = (InventoryData)bf.Deserialize(fs);
            }

            foreach (InventoryItem savedItem in data.inventory)
            {
                getItem(savedItem.type).amountInInventory = savedItem.amountInInventory;
            }

            carItems = new List<string>(data.carItems);
            // Assigned through the property rather than the field so the isSelected flags match
            // the saved missile.
            CurrentMissile = data.currentMissile;
        }
    }

    void addItem(string type, string title, string description, string icon, int amount, int cost)
    {
        StoreItem item = new StoreItem();
        item.type = type;
        item.title = title;
        item.description = description;
        item.icon = Resources.Load<Sprite>(icon);
        item.amount = amount;
        item.cost = cost;
        garageItems.Add(item);
    }

    public void save()
    {
        List<InventoryItem> items = new List<InventoryItem>();

        foreach (StoreItem item in garageItems)
        {
            // Items held at zero are left out of the file, so on loading they are simply not
            // restored.
            if (item.amountInInventory != 0)
            {
                InventoryItem savedItem = new InventoryItem();
                savedItem.type = item.type;
                savedItem.amountInInventory = item.amountInInventory;
                items.Add(savedItem);
            }
        }

        InventoryData data = new InventoryData();
        data.inventory = items.ToArray();
        data.carItems = carItems.ToArray();
        data.currentMissile = currentMissile;

        BinaryFormatter bf = new BinaryFormatter();
        FileStream fs = File.Create(Application.persistentDataPath + "/spaceinventory.dat");
        bf.Serialize(fs, data);
        fs.Close();
    }

    public List<StoreItem> getGarageItems()
    {
        return garageItems;
    }

    public StoreItem getItem(string type)
    {
        return garageItems.Find(item => item.type == type);
    }

    public void addToInventory(StoreItem item)
    {
        // Adds one pack of the item's amount: buying syringe missiles with 3 owned gives 13.
        item.amountInInventory += item.amount;
        save();
    }

    public StoreItem addToInventory(string type)
    {
        StoreItem item = getItem(type);
        addToInventory(item);
        return item;
    }

    public void updateUpgradeItem(StoreItem item)
    {
        // Upgrade levels stop at 5; a call at level 5 still saves but changes nothing.
        if (item.amountInInventory < 5)
        {
            item.amountInInventory++;
        }
        save();
    }

    public int upgradeItemValue(string type)
    {
        return getItem(type).amountInInventory;
    }

    public float getShieldUpgradeRatio()
    {
        // Two per upgrade level, so level 3 gives 6 and the cap of 5 gives 10.
        return upgradeItemValue("upgrade_shield") * 2f;
    }

    public float getNitroUpgradeRatio()
    {
        return upgradeItemValue("upgrade_nitro") * 2f;
    }

    public float getMagnetUpgradeRatio()
    {
        return upgradeItemValue("upgrade_magnet") * 2f;
    }

    public bool carExist(string carName)
    {
        return carItems.Contains(carName);
    }

    public void addCarToInventory(string carName)
    {
        // Adding a car already owned leaves the list unchanged but still saves.
        if (!carExist(carName))
        {
            carItems.Add(carName);
        }
        save();
    }

    public string CurrentMissile
    {
        get
        {
            return currentMissile;
        }
        set
        {
            currentMissile = value;

            // Items whose type equals value end up selected and all others are cleared, so null or
            // an unknown type leaves none selected. This setter does not save.
            foreach (StoreItem item in garageItems)
            {
                item.isSelected = item.type == value;
            }
        }
    }
}
