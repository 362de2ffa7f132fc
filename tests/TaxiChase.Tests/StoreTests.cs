/*
 * Checks the garage and the store through their on-screen buttons: missile packs, shield and nitro
 * upgrades, cars, the cosmic box and paid store purchases. Each test then follows the result into
 * a run or across Game.Restart. OpenBoosts starts a game with a given balance and opens the
 * garage's BOOSTS tab. Buttons, texts and frames are picked by their 1-based order on screen.
 * Money, inventory, selection and labels are read back from GameManager, InventoryManager and
 * Host's texts and objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
    static void OpenBoosts(int money)
    {
        Game.Start();
        GameManager.Instance.TotalMoney = money;
        Game.Do("click handler_garageButtonClick", "toggle GarageTab");
        Assert.Equal("BOOSTS", Game.Label("GarageTitle"));
    }

    static string Nth(string name, int n)
    {
        // n is 1-based, so Nth("Amount", 1) is the first text named Amount in Host's order.
        return Host.Texts().Where(t => t.name == name).ElementAt(n - 1).text;
    }

    static string FrameOf(int n)
    {
        // Returns the sprite name of the nth Frame image, which shows whether that item is
        // selected.
        return Host.Objects().Where(go => go.name == "Frame").ElementAt(n - 1).GetComponent<Image>().sprite.name;
    }

    static StoreItem Item(string type)
    {
        return InventoryManager.Instance.getItem(type);
    }

    [Fact]
    public void BoughtMissilePackSelectedByItsFrameIsTheRunsMissile()
    {
        OpenBoosts(5000);
        // Buy button 1 costs 500 here (5000 down to 4500) and adds 10 missiles.
        Game.Do("press BuyButton 1");
        Assert.Equal(10, Item("missile_syringe").amountInInventory);
        Assert.Equal("4500", Game.Label("GarageMoney"));
        Assert.Equal("10", Nth("Amount", 1));

        // Frame 2's pack has not been bought, so clicking it selects nothing.
        Game.Do("click 2 handler_frameClicked");
        Assert.Null(InventoryManager.Instance.CurrentMissile);

        Game.Do("click 1 handler_frameClicked");
        Assert.Equal("missile_syringe", InventoryManager.Instance.CurrentMissile);
        Assert.True(Item("missile_syringe").isSelected);
        // The selected item's frame uses the red sprite and every other frame the grey one.
        Assert.Equal("store_renderer_frame_center_red", FrameOf(1));
        Assert.Equal("store_renderer_frame_grey", FrameOf(2));

        // Buying and selecting pack 2 moves the selection and clears isSelected on the syringe
        // pack.
        Game.Do("press BuyButton 2", "click 2 handler_frameClicked");
        Assert.Equal("missile_ticket", InventoryManager.Instance.CurrentMissile);
        Assert.False(Item("missile_syringe").isSelected);
        Assert.Equal("store_renderer_frame_grey", FrameOf(1));
        Assert.Equal("store_renderer_frame_center_red", FrameOf(2));

        Game.Do("click handler_menuButtonClick");
        Game.Play();
        Game.Do("wait 1");
        // The selected pack carries into the run: 10 rockets are shown, and a double tap spends
        // one.
        Assert.Equal("10", Game.Label("Rockets"));
        Game.Do("doubletap");
        Assert.Equal("9", Game.Label("Rockets"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ShieldUpgradedToFiveShowsMaxAndLastsLongerInTheRun()
    {
        OpenBoosts(6000);
        // After six presses the upgrade value stops at 5, the button reads MAX while the next
        // still reads buy, and 6000 ends at 1000.
        for (int i = 0; i < 6; i++)
        {
            Game.Do("press BuyButton 8");
        }
        Assert.Equal(5, InventoryManager.Instance.upgradeItemValue("upgrade_shield"));
        Assert.Equal("1000", Game.Label("GarageMoney"));
        Assert.Equal("MAX", Nth("BuyText", 8));
        Assert.Equal("buy", Nth("BuyText", 9));

        Game.Do("click handler_menuButtonClick");
        Game.Play();
        Game.Do("wait 1");
        // The shield is put at the taxi's x and y, 3 ahead, so it is picked up within the
        // 0.5-second wait.
        var shield = Object.Instantiate(Game.Find<InfinityObjectManager>().shieldPrefab) as GameObject;
        Vector3 taxi = TaxiController.Instance.transform.position;
        shield.GetComponent<ShieldObject>().shift = new Vector3(taxi.x, taxi.y, 0);
        shield.transform.position = new Vector3(taxi.x, taxi.y, 3);
        Game.Do("wait 0.5");
        // Shield level 5 adds 10 to the shield time, while nitro, which was not upgraded, stays at
        // the default.
        Assert.Equal(GameManager.DEFAULT_PROGRESS_TIME + 10, GameManager.Instance.shieldTime);
        Assert.Equal(GameManager.DEFAULT_PROGRESS_TIME, GameManager.Instance.nitroTime);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CarBoughtWithEnoughCoinsIsSelectedAndTooFewCoinsOpensTheBankDialog()
    {
        Game.Start();
        GameManager.Instance.TotalMoney = 6000;
        // Clicking a car that is not owned asks for confirmation before buying it.
        Game.Do("click handler_garageButtonClick", "click handler_carRendererClick police_taxi");
        Assert.Equal("Buy this car?", Game.Label("ConfirmText"));
        Game.Do("click handler_buyCarConfirmOk");
        Assert.True(InventoryManager.Instance.carExist("police_taxi"));
        Assert.Equal("police_taxi", GameManager.Instance.selectedTaxi);
        // police_taxi costs 5000 (6000 down to 1000); once owned it is selected and its button
        // turns red.
        Assert.Equal(1000, GameManager.Instance.TotalMoney);
        Assert.Equal("1000", Game.Label("GarageMoney"));
        Assert.Equal("in garage", Game.Label("police_taxi price"));
        Assert.Equal("garage_car_button1_red", Host.Objects().First(go => go.name == "police_taxi").GetComponent<Image>().sprite.name);
        Assert.Null(Game.Label("ConfirmText"));

        // Selecting a car that is already owned needs no confirmation.
        Game.Do("click handler_carRendererClick taxi");
        Assert.Equal("taxi", GameManager.Instance.selectedTaxi);
        Assert.Null(Game.Label("ConfirmText"));

        // With 1000 left the carrier cannot be bought: nothing is charged, the selection stays
        // taxi and the not-enough-money window opens instead.
        Game.Do("click handler_carRendererClick carrier", "click handler_buyCarConfirmOk");
        Assert.False(InventoryManager.Instance.carExist("carrier"));
        Assert.Equal(1000, GameManager.Instance.TotalMoney);
        Assert.Equal("taxi", GameManager.Instance.selectedTaxi);
        Assert.Contains("Not enouth money", Game.Label("NotEnoughMoneyWindowText"));
        // The window's bank button leaves for the Store scene.
        Game.Do("click handler_clickBankButton");
        Assert.Equal("Store", Application.loadedLevelName);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CosmicBoxPrizeIsCredited()
    {
        OpenBoosts(1000);
        // The box costs 300 (1000 down to 700), so the prize is whatever the balance holds above
        // 700.
        Game.Do("press BuyButton 4");
        Assert.Equal(700, GameManager.Instance.TotalMoney);
        Assert.Equal("tap the box", Game.Label("CosmicBoxTapMe"));
        Game.Do("click handler_cosmicBoxClick");
        string prize = Game.Label("CosmicBoxPrize");
        Assert.Equal("You win " + (GameManager.Instance.TotalMoney - 700) + " coins", prize);
        Assert.Equal(GameManager.Instance.TotalMoney.ToString(), Game.Label("GarageMoney"));
        // A second tap closes the prize text.
        Game.Do("click handler_cosmicBoxClick");
        Assert.Null(Game.Label("CosmicBoxPrize"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void InventoryIsSavedAndReadBackOnANewStart()
    {
        OpenBoosts(9000);
        // Buys and selects pack 3, buys one nitro upgrade, then buys police_taxi. With the car at
        // 5000, the two boosts cost 3000 together and 1000 is left.
        Game.Do("press BuyButton 3", "click 3 handler_frameClicked", "press BuyButton 9", "toggle GarageTab",
            "click handler_carRendererClick police_taxi", "click handler_buyCarConfirmOk");
        Game.Restart();
        Assert.Equal(10, Item("missile_5").amountInInventory);
        Assert.Equal("missile_5", InventoryManager.Instance.CurrentMissile);
        Assert.True(Item("missile_5").isSelected);
        Assert.Equal(1, InventoryManager.Instance.upgradeItemValue("upgrade_nitro"));
        // One nitro upgrade gives a ratio of 2.
        Assert.Equal(2, InventoryManager.Instance.getNitroUpgradeRatio());
        Assert.True(InventoryManager.Instance.carExist("police_taxi"));
        Assert.True(InventoryManager.Instance.carExist("taxi"));
        Assert.Equal("police_taxi", GameManager.Instance.selectedTaxi);
        Assert.Equal(1000, GameManager.Instance.TotalMoney);

        // The restored state also shows in the garage: the car is in the garage, pack 3 has 10
        // missiles and its frame is red.
        Game.Do("click handler_garageButtonClick");
        Assert.Equal("in garage", Game.Label("police_taxi price"));
        Game.Do("toggle GarageTab");
        Assert.Equal("10", Nth("Amount", 3));
        Assert.Equal("store_renderer_frame_center_red", FrameOf(3));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void StorePurchaseCreditsOnlyWhenPaid()
    {
        Game.Start();
        Game.Do("click handler_storeButtonClick");
        Assert.Equal("STORE", Game.Label("StoreTitle"));
        Assert.Equal("45000 COINS", Nth("ItemTitle", 3));
        // Until test purchases count as paid, buying coins or item 1 credits nothing and leaves
        // both flags off.
        Game.Do("press BuyButton 3", "press BuyButton 1");
        Assert.Equal(0, GameManager.Instance.TotalMoney);
        Assert.False(GameManager.Instance.disableAdd);
        Assert.False(GameManager.Instance.isPayUser);
        Assert.Equal("buy", Nth("BuyText", 1));

        // From here purchases count as paid, crediting 45000 coins and setting isPayUser.
        OnePF.OpenIAB.SetTestPurchasesPaid(true);
        Game.Do("press BuyButton 3");
        Assert.Equal(45000, GameManager.Instance.TotalMoney);
        Assert.Equal("45000", Game.Label("StoreMoney"));
        Assert.True(GameManager.Instance.isPayUser);
        // Item 11 adds 30000 coins and 30 lives: 45000 rises to 75000 and 5 to 35.
        Game.Do("press BuyButton 11");
        Assert.Equal(75000, GameManager.Instance.TotalMoney);
        Assert.Equal(35, GameManager.Instance.Lives);
        Assert.Equal("35", Game.Label("StoreLives"));
        Assert.False(GameManager.Instance.disableAdd);
        // Item 1 sets disableAdd without adding coins, and its button then reads OK.
        Game.Do("press BuyButton 1");
        Assert.True(GameManager.Instance.disableAdd);
        Assert.Equal("OK", Nth("BuyText", 1));
        Assert.Equal(75000, GameManager.Instance.TotalMoney);

        // Both flags and the balance are kept across a restart.
        Game.Restart();
        Assert.True(GameManager.Instance.disableAdd);
        Assert.True(GameManager.Instance.isPayUser);
        Assert.Equal(75000, GameManager.Instance.TotalMoney);
        Assert.Empty(Host.Exceptions);
    }
}
