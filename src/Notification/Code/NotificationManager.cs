/*
 * Keeps one scene-persistent instance that owns a single notification window and a single not
 * enough money dialog, each created on first use under the first Canvas found. Messages that
 * arrive while the window is open go into a list, and NextNotification hands the oldest of them
 * back to showNotification. The dialog's cancel button hides it, and its bank button hides it and
 * loads the Store scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationManager : MonoBehaviour
{
    public GameObject notificationWindowPrefab;
    private GameObject notification;
    public GameObject notEnouthMoneyPrefab;
    private GameObject notEnouthMoney;
    public static NotificationManager Instance;
    private List<StackedNotification> stackedNotifications = new List<StackedNotification>();

    public delegate void HandlerClickBank();
    public delegate void HandlerClickCancel();

    private void Awake()
    {
        // The first instance becomes Instance, and later copies destroy their GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            DestroyObject(gameObject);
        }
        DontDestroyOnLoad(this);
    }

    public void showNotification(string notificationText)
    {
        showNotification(notificationText, null);
    }

    public void showNotification(string notificationText, Sprite attachedSprite)
    {
        if (notification == null)
        {
            notification = Instantiate(notificationWindowPrefab) as GameObject;
            Canvas canvas = FindObjectOfType<Canvas>();
            notification.transform.SetParent(canvas.transform, false);
        }

        NotificationWindow window = notification.GetComponent<NotificationWindow>();
        // An open window is not overwritten, so the message waits in stackedNotifications in
        // arrival order.
        if (window.isOpen)
        {
            StackedNotification stacked = new StackedNotification();
            stacked.notificationText = notificationText;
            stacked.attachedSprite = attachedSprite;
            stackedNotifications.Add(stacked);
        }
        else
        {
            window.ShowMe(notificationText, attachedSprite);
        }
    }

    public void NextNotification()
    {
        if (stackedNotifications.Count > 0)
        {
            // Index 0 holds the oldest entry, so queued messages come out first in, first out.
            StackedNotification stacked = stackedNotifications[0];
            showNotification(stacked.notificationText, stacked.attachedSprite);
            stackedNotifications.Remove(stacked);
        }
    }

    public void showNotEnouthMoneyDialog(string description)
    {
        // The bank and cancel handlers are attached only when the dialog is created, and later
        // calls just change the text and show it again.
        if (notEnouthMoney == null)
        {
            notEnouthMoney = Instantiate(notEnouthMoneyPrefab) as GameObject;
            NotEnouthMoneyWindow window = notEnouthMoney.GetComponent<NotEnouthMoneyWindow>();
            window.SetCancelClickHandler(handler_notEnouthMoneyDialogCancel);
            window.SetBankClickHandler(handler_notEnouthMoneyDialogBank);
            Canvas canvas = FindObjectOfType<Canvas>();
            notEnouthMoney.transform.SetParent(canvas.transform, false);
        }
        notEnouthMoney.GetComponent<NotEnouthMoneyWindow>().SetDescriptionText(description);
        notEnouthMoney.SetActive(true);
    }

    private void handler_notEnouthMoneyDialogCancel()
    {
        if (notEnouthMoney != null)
        {
            notEnouthMoney.SetActive(false);
        }
    }

    private void handler_notEnouthMoneyDialogBank()
    {
        if (notEnouthMoney != null)
        {
            notEnouthMoney.SetActive(false);
        }
        Application.LoadLevel("Store");
    }
}

/// <summary>
/// One queued message with its optional sprite.
/// </summary>
internal class StackedNotification
{
    public string notificationText;
    public Sprite attachedSprite;
}
