/*
 * Runs the main menu. Each frame it shows the menu while GameManager reports menu state and no
 * screenshot lock is set, and hides it otherwise. The free-coins button is shown only while Tapjoy
 * reports direct-play content. Pressing play runs a chained coroutine that enables the animator of
 * each of the five buttons in turn, 0.05 seconds apart. It then hands control to the game by
 * clearing the menu and pause flags, starting the tutorial and raising the start-game event. Other
 * buttons load scenes by name, open the leaderboard or show a video, and the money and lives
 * counters are filled once at Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.OurUtils;
using GooglePlayGames.BasicApi.Quests;
using GooglePlayGames.BasicApi.Events;

public class MainMenuButtonController : MonoBehaviour
{
    public GameObject playButton;
    public GameObject button1;
    public GameObject button2;
    public GameObject button3;
    public GameObject button4;
    public Text pleaseWaitText;
    public GameObject getFreeMoneyButtton;
    private GameObject[] animatedButtons;
    public bool lockMenuForScreenShot;
    private int currAnimation;
    private float startTime;
    public Text totalMoney;
    public Text totalLifes;
    public GameObject mainMenu;
    private bool waitTextEnabled;
    private int animateId;

    private void Awake()
    {
        // The array order is the animation order, so index 0, the play button, animates first;
        // startAnimation and returnButtonToStartPosition both index exactly five entries.
        animatedButtons = new GameObject[] { playButton, button1, button2, button3, button4 };
    }

    private void Update()
    {
        // On Android, Escape is the back key; holding it while this object updates quits the app.
        if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }

        if (GameManager.Instance.IsMenuState && !lockMenuForScreenShot)
        {
            // The gaming header is locked only on the frame the menu is shown again, not on every
            // frame.
            if (!mainMenu.activeSelf)
            {
                mainMenu.SetActive(true);
                GameManager.Instance.IsLockGamingHeader = true;
            }

            // Each branch also checks the button's current state, so SetActive is called only when
            // availability changes.
            if (TapjoyController.Instance.IsDirectPlayContentAvailible && !getFreeMoneyButtton.activeSelf)
            {
                getFreeMoneyButtton.SetActive(true);
            }
            else if (!TapjoyController.Instance.IsDirectPlayContentAvailible && getFreeMoneyButtton.activeSelf)
            {
                getFreeMoneyButtton.SetActive(false);
            }
        }
        else
        {
            disableMainMenu();
        }
    }

    private void Start()
    {
        UpdateHeader();
    }

    private IEnumerator startAnimation()
    {
        playNextAnimation();
        yield return new WaitForSeconds(0.05f);
        // currAnimation counts buttons already started. After the fifth call it is 5, so the chain
        // stops, the index is reset for the next press, and the game starts about 0.25 seconds
        // after the click.
        if (currAnimation < 5)
        {
            StartCoroutine(startAnimation());
        }
        else
        {
            currAnimation = 0;
            startGame();
        }
    }

    private void playNextAnimation()
    {
        GameObject button = animatedButtons[currAnimation];
        Animator animator = button.GetComponent<Animator>();
        animator.enabled = true;
        animator.playbackTime = 0f;
        currAnimation++;
    }

    private void OnDisable()
    {
    }

    private void UpdateHeader()
    {
        totalMoney.text = GameManager.Instance.TotalMoney.ToString();
        totalLifes.text = GameManager.Instance.Lives.ToString();
    }

    /// <summary>
    /// The flags are cleared before the menu is disabled; with IsMenuState false, Update also keeps
    /// the menu hidden on later frames.
    /// </summary>
    private void startGame()
    {
        GameManager.Instance.IsLockGamingHeader = false;
        GameManager.Instance.IsMenuState = false;
        GameManager.Instance.isPaused = false;
        StatisticsManager.Instance.includeAction("play_game", string.Empty, 1f, false);
        WindowManager.Instance.startTutorial();
        disableMainMenu();
        returnButtonToStartPosition();
        GlobalEventManager.StartGameHandled();
    }

    private void disableMainMenu()
    {
        if (mainMenu.activeSelf)
        {
            mainMenu.SetActive(false);
            pleaseWaitText.gameObject.SetActive(false);
        }
    }

    private void returnButtonToStartPosition()
    {
        // Disables and rewinds every button animator so the buttons sit at their start pose the
        // next time the menu appears.
        for (int i = 0; i < 5; i++)
        {
            GameObject button = animatedButtons[i];
            Animator animator = button.GetComponent<Animator>();
            animator.playbackTime = 0f;
            animator.enabled = false;
        }
    }

    public void handler_playButtonClick()
    {
        StartCoroutine(startAnimation());
    }

    public void handler_storeButtonClick()
    {
        Application.LoadLevel("Store");
    }

    public void handler_missionsButtonClick()
    {
        Application.LoadLevel("Missions");
    }

    public void handler_garageButtonClick()
    {
        Application.LoadLevel("Garage");
    }

    public void handler_boardButtonClick()
    {
        GamingCenterManager.Instance.showBoard();
    }

    public void handler_getFreeCoinsButtonClick()
    {
        TapjoyController.Instance.showDirectPlayVideo();
    }

    private IEnumerator waitTextAnimaor()
    {
        yield return new WaitForSeconds(0.3f);
        // animateId cycles 0, 1, 2, 3, 0, adding one dot every 0.3 seconds; the coroutine restarts
        // itself only while waitTextEnabled is true.
        animateId++;
        if (animateId > 3)
        {
            animateId = 0;
        }

        switch (animateId)
        {
            case 0:
                pleaseWaitText.text = "Please wait";
                break;
            case 1:
                pleaseWaitText.text = "Please wait.";
                break;
            case 2:
                pleaseWaitText.text = "Please wait..";
                break;
            case 3:
                pleaseWaitText.text = "Please wait...";
                break;
        }

        if (waitTextEnabled)
        {
            StartCoroutine(waitTextAnimaor());
        }
    }

    private void directPlayCallback()
    {
        pleaseWaitText.gameObject.SetActive(false);
        waitTextEnabled = true;
    }
}
