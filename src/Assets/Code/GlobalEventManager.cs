/*
 * Static relay: StartGameHandled and ShowOfferWallNow raise their events when anyone listens, and
 * updateAllHeders refreshes the main menu header and the open store list.
 */
using UnityEngine;

public static class GlobalEventManager
{
    public static event System.Action startGame, showOfferWall;

    public static void StartGameHandled()
    {
        if (startGame != null)
        {
            startGame();
        }
    }

    public static void ShowOfferWallNow()
    {
        if (showOfferWall != null)
        {
            showOfferWall();
        }
    }

    public static void updateAllHeders()
    {
        MainMenuButtonController mainMenu = Object.FindObjectOfType<MainMenuButtonController>();
        if (mainMenu != null)
        {
            // SendMessage finds UpdateHeader by name, so renaming that method breaks this call
            // without a compile error.
            mainMenu.SendMessage("UpdateHeader");
        }
        if (StoreController.Instance != null)
        {
            StoreController.Instance.updateItemList();
        }
    }
}
