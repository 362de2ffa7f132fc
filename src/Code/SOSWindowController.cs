/*
 * Shows a five second rescue countdown when the game is about to be lost. open restarts the timer
 * and fills the lives texts. Update counts down while the window is open, and at zero it closes
 * the window, opens the finish window and ends the game. The SOS button spends lives through
 * GameManager to revive the taxi, or shows the not enough money dialog, whose cancel also ends the
 * game.
 */
using UnityEngine;
using UnityEngine.UI;

public class SOSWindowController : MonoBehaviour, IGuiWindow
{
    public GameObject panel;
    public Text totalLifestCount;
    public Text currentLifesCount;
    public Text timeRemain;
    private float currentTime;
    private bool isOpened;
    public GameObject dialogWindow;
    private string param;

    public void open()
    {
        if (panel != null)
        {
            panel.SetActive(true);
            (panel.transform as RectTransform).SetAsLastSibling();
            currentTime = 5f;
            isOpened = true;
            setTime();
            setLifes();
        }
    }

    public string Param
    {
        set { param = value; }
    }

    public void close()
    {
        if (panel != null)
        {
            panel.SetActive(false);
            isOpened = false;
        }
    }

    private void Update()
    {
        if (!isOpened)
        {
            return;
        }

        // Clamping at zero lets the last frame show "00 : 00", and the timeout path then runs on
        // the following frame.
        if (currentTime > 0f)
        {
            currentTime -= Time.deltaTime;
            currentTime = Mathf.Max(currentTime, 0f);
            setTime();
        }
        else
        {
            close();
            WindowManager.Instance.openWindow(WindowManager.FINISH_WINDOW);
            GameManager.Instance.finishGame();
        }
    }

    public void handler_sosbutton_click()
    {
        close();
        if (GameManager.Instance.saveMeWithLifes())
        {
            TaxiController.Instance.StopMoving(false);
            // When Param was set to "building", one building is skipped before the taxi is
            // restored, and Key clones are removed from the goods afterwards.
            if (param == "building")
            {
                InfinityObjectManager.Instance.skipOneBuilding();
            }
            GameManager.Instance.isPreLoseGame = false;
            TaxiController.Instance.SaveMe();
            TaxiController.Instance.ReplayAppearance();
            InfinityObjectManager.Instance.removeGoodsByType("Key(Clone)");
        }
        else
        {
            dialogWindow.SetActive(true);
            NotEnouthMoneyWindow window = dialogWindow.GetComponent<NotEnouthMoneyWindow>();
            window.SetCancelClickHandler(handler_clickCancel);
        }
    }

    private void handler_clickCancel()
    {
        GameManager.Instance.finishGame();
        dialogWindow.SetActive(false);
        WindowManager.Instance.openWindow(WindowManager.FINISH_WINDOW);
    }

    private void setTime()
    {
        if (timeRemain == null)
        {
            return;
        }

        string timeText;
        // The value is rounded up, so 4.2 seconds left shows "00 : 05". Values under 10 get a
        // leading zero.
        int seconds = (int)Mathf.Ceil(currentTime);
        if (seconds < 10)
        {
            timeText = "00 : 0" + seconds;
        }
        else
        {
            timeText = "00 : " + seconds;
        }
        timeRemain.text = timeText;
    }

    private void setLifes()
    {
        if (totalLifestCount == null || currentLifesCount == null)
        {
            return;
        }
        totalLifestCount.text = GameManager.Instance.Lives.ToString();
        currentLifesCount.text = "x" + GameManager.Instance.CurrentSaveCost.ToString();
    }
}
