/*
 * Stores bank and cancel callbacks passed in through the two setters and calls them from the
 * matching button handlers; it also sets the window's description label.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotEnouthMoneyWindow : MonoBehaviour {

    public Text descriptionLabel;
    NotificationManager.HandlerClickCancel hanlerCancelClick;
    NotificationManager.HandlerClickBank handlerBankClick;

    public void SetBankClickHandler(NotificationManager.HandlerClickBank handler)
    {
        handlerBankClick = handler;
    }
    
    public void SetCancelClickHandler(NotificationManager.HandlerClickCancel handler)
    {
        hanlerCancelClick = handler;
    }
    
    public void handler_clickBankButton()
    {
        // Invoked without a null check, so the bank handler must be set before this button runs.
        handlerBankClick();
    }

    public void handler_clickCancelButton()
    {
        hanlerCancelClick();
    }

    public void SetDescriptionText (string val)
    {
        descriptionLabel.text = val;
    }
}
