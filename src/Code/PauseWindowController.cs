/*
 * Drives the pause panel, whose left toggle switches between a daily challenge view and a missions
 * view. open shows the panel, hides the pause button and calls handlerToggle to rebuild the
 * contents, and close reverses the two visibility changes. handlerToggle clears the mission rows.
 * It then either fills the progress bar from the daily bonus state or builds one row per mission
 * and fills the bar from how many are done. Once the countdown is shown, Update rewrites it every
 * frame through getTime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.OurUtils;
using GooglePlayGames.BasicApi.Quests;
using GooglePlayGames.BasicApi.Events;

public class PauseWindowController : MonoBehaviour, IGuiWindow
{
    public GameObject panel;
    public GameObject pauseButton;
    public Text title;
    public GameObject missionRendererPrefab;
    public GameObject missionLayoutGroup;
    public Toggle toggleButtonLeft;
    public GameObject progressBarMask;
    public Text progressBarText;
    public Text comeBackTitle;
    public Text comeBackTime;
    public Image starImage;
    public GameObject muteOnButton;
    public GameObject muteOffButton;
    public Text allMissionDoneText;
    private string param;
    /// <summary>
    /// Missions shown in the missions view. They are refetched from StatisticsManager only when the
    /// cache is empty or belongs to a level other than GameManager.ScoreCoefficient.
    /// </summary>
    private List<StatItem> missionItems;
    /// <summary>
    /// Turned on when the challenge view shows the countdown, after which Update refreshes
    /// comeBackTime every frame.
    /// </summary>
    private bool updateComeBackTime;

    private void Update()
    {
        if (updateComeBackTime)
        {
            comeBackTime.text = getTime();
        }
    }

    /// <summary>
    /// Only the muted case is applied at startup, so otherwise the buttons keep their scene
    /// visibility.
    /// </summary>
    private void Start()
    {
        if (GameManager.Instance.isMute)
        {
            muteOnButton.SetActive(true);
            muteOffButton.SetActive(false);
        }
    }

    public void open()
    {
        if (panel != null)
        {
            panel.SetActive(true);
        }
        if (pauseButton != null)
        {
            pauseButton.SetActive(false);
        }
        // Rebuilding on every open keeps the view in line with the current toggle state and daily
        // bonus data.
        handlerToggle();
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
        }
        if (pauseButton != null)
        {
            pauseButton.SetActive(true);
        }
    }

    /// <summary>
    /// Missions left unfinished on this level are reset before GameScene is reloaded.
    /// </summary>
    public void handler_menuButtonClick()
    {
        close();
        StatisticsManager.Instance.ResetUnfinishedLevelMissions();
        WindowManager.Instance.HideSnapShot();
        GameManager.Instance.returnToMainMenu();
        Application.LoadLevel("GameScene");
    }

    public void handler_backButtonClick()
    {
        close();
        GameManager.Instance.unPauseGame();
    }

    /// <summary>
    /// Runs on open and on toggle changes. isOn selects the challenge view and off selects the
    /// missions view, and both paths end by setting the progress bar.
    /// </summary>
    public void handlerToggle()
    {
        if (toggleButtonLeft == null)
        {
            return;
        }

        if (toggleButtonLeft.isOn)
        {
            title.text = "CHALLANGE";
            allMissionDoneText.gameObject.SetActive(false);
            foreach (RectTransform child in missionLayoutGroup.transform)
            {
                MissionItemRenderer renderer = child.GetComponent<MissionItemRenderer>();
                renderer.destroyMe();
            }

            float progress = 0f;
            // The challenge counts as won when the recorded win date is today, so the bar is full
            // and a countdown to midnight replaces the star count.
            if (GameManager.Instance.dayOfDailyBonusWin.Date == DateTime.Now.Date)
            {
                progress = 1f;
                comeBackTitle.text = "come back in:";
                comeBackTitle.gameObject.SetActive(true);
                comeBackTime.gameObject.SetActive(true);
                comeBackTime.text = getTime();
                updateComeBackTime = true;
                starImage.gameObject.SetActive(false);
            }
            else
            {
                // The next bonus is the one after the last won index. Example: cost 10 with
                // dailyBonusAmount 4 gives progress 0.4 and the text "6 stars left to win".
                DailyBonusItem bonus = DailyBonusInventory.getDailyBonus(GameManager.Instance.lastDalyBonusWin + 1);
                progress = (float)GameManager.Instance.dailyBonusAmount / bonus.cost;
                int starsLeft = bonus.cost - GameManager.Instance.dailyBonusAmount;
                comeBackTitle.text = starsLeft.ToString() + " stars left to win";
                comeBackTitle.gameObject.SetActive(true);
                starImage.gameObject.SetActive(true);
            }
            setProgress(progress);
        }
        else
        {
            title.text = "MISSIONS";
            comeBackTitle.gameObject.SetActive(false);
            comeBackTime.gameObject.SetActive(false);
            starImage.gameObject.SetActive(false);

            // Cached items are kept while the level of their first entry still matches the score
            // coefficient, and in any other case they are refetched.
            if (missionItems == null || missionItems.Count == 0 || missionItems[0].level != GameManager.Instance.ScoreCoefficient)
            {
                missionItems = StatisticsManager.Instance.filteredByLevelItems;
            }

            foreach (RectTransform child in missionLayoutGroup.transform)
            {
                MissionItemRenderer renderer = child.GetComponent<MissionItemRenderer>();
                renderer.destroyMe();
            }

            // When no missions are left for the level, the done message replaces the list and the
            // bar is cleared.
            if (missionItems.Count == 0)
            {
                allMissionDoneText.gameObject.SetActive(true);
                setProgress(0f);
                return;
            }

            int doneCount = 0;

            foreach (StatItem item in missionItems)
            {
                GameObject rendererObject = Instantiate(missionRendererPrefab) as GameObject;
                rendererObject.transform.SetParent(missionLayoutGroup.transform, false);
                MissionItemRenderer renderer = rendererObject.GetComponent<MissionItemRenderer>();
                renderer.init(item);
                if (item.isDone)
                {
                    doneCount++;
                }
            }

            // Progress counts done missions out of three, so 2 done gives 0.667, shown as 67%.
            float progress = doneCount / 3f;
            setProgress(progress);
        }
    }

    public void handler_muteOnClick()
    {
        muteOnButton.SetActive(false);
        muteOffButton.SetActive(true);
        AudioController.Instance.unMute();
    }

    public void handler_muteOffClick()
    {
        muteOnButton.SetActive(true);
        muteOffButton.SetActive(false);
        AudioController.Instance.mute();
    }

    /// <summary>
    /// Returns the time left until midnight as HH:MM:SS, with each part zero padded. Example: at
    /// 14:05:30 it computes 23-14, 59-5 and 59-30, giving 09:54:29.
    /// </summary>
    private string getTime()
    {
        DateTime now = DateTime.Now;
        string hours = (23 - now.Hour).ToString();
        if (hours.Length == 1)
        {
            hours = "0" + hours;
        }
        string minutes = (59 - now.Minute).ToString();
        if (minutes.Length == 1)
        {
            minutes = "0" + minutes;
        }
        string seconds = (59 - now.Second).ToString();
        if (seconds.Length == 1)
        {
            seconds = "0" + seconds;
        }
        return hours + ":" + minutes + ":" + seconds;
    }

    /// <summary>
    /// The bar width scales a full 944 units by value, and the label rounds the same value to a
    /// whole percent. Example: 0.5 gives a width of 472 and "50%".
    /// </summary>
    private void setProgress(float value)
    {
        RectTransform maskTransform = progressBarMask.transform as RectTransform;
        Vector2 size = maskTransform.sizeDelta;
        size.x = 944f * value;
        maskTransform.sizeDelta = size;
        progressBarText.text = Mathf.Round(value * 100f).ToString() + "%";
    }
}
