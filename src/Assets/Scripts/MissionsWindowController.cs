/*
 * Fills one window with either the daily challenge progress or the mission list, depending on
 * toggleButtonLeft. handlerToggle rebuilds the visible content and the shared progress bar; Start
 * runs it once and uses GameManager's saved snapshot as the background. While updateComeBackTime
 * is set, Update rewrites the countdown on every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class MissionsWindowController : MonoBehaviour {
    public GameObject missionRendererPrefab;
    public GameObject missionLayoutGroup;

    public GameObject progressBarMask;
    public Text progressBarText;
    public Text title;
    public Toggle toggleButtonLeft;
    public Text comeBackTitle;

    public Text comeBackTime;
    public Image starImage;
    List<StatItem> missionItems;

    public Text allMissionDoneText;
	
    bool updateComeBackTime = false;
    public Image bgImage;

	void Start () {
        handlerToggle();
        bgImage.sprite = GameManager.Instance.getSavedSnapshot();
	}

    void Update()
    {
        if (updateComeBackTime)
        {
            comeBackTime.text = getTime();
        }
    }

    public void handlerToggle()
    {
        if (toggleButtonLeft == null)
        {
            return;
        }
        if (toggleButtonLeft.isOn)
        {
            // Challenge view: existing mission renderers are destroyed and the list is hidden.
            title.text = "CHALLANGE";
            missionLayoutGroup.SetActive(false);
            allMissionDoneText.gameObject.SetActive(false);
             
            foreach (RectTransform child in missionLayoutGroup.transform) 
            {
                MissionItemRenderer itemRender = child.GetComponent<MissionItemRenderer>();
                itemRender.destroyMe();
            }
            
            float progress = 0;
            // If the bonus was already won today, the bar shows full and a countdown to midnight
            // starts.
            if (GameManager.Instance.dayOfDailyBonusWin.Date == DateTime.Now.Date)
            {
                progress = 1;
                comeBackTitle.text = "come back in:";
                comeBackTitle.gameObject.SetActive(true);
                comeBackTime.gameObject.SetActive(true);
                comeBackTime.text = getTime();
                updateComeBackTime = true;
                starImage.gameObject.SetActive(false);
            }
            else
            {
                // Otherwise progress is measured against the next bonus, lastDalyBonusWin + 1. For
                // example, 30 of 50 stars gives 0.6 and the text "20 stars left to win".
                DailyBonusItem db = DailyBonusInventory.getDailyBonus(GameManager.Instance.lastDalyBonusWin + 1);
                progress = (float) GameManager.Instance.dailyBonusAmount / db.cost;
                int left = db.cost - GameManager.Instance.dailyBonusAmount;
                comeBackTitle.text = left.ToString() + " stars left to win";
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
            missionLayoutGroup.SetActive(true);
            // The cached list is reloaded when it is missing or when its first item belongs to a
            // different level than ScoreCoefficient. An empty cached list is kept, because the
            // level check needs an item.
            if (missionItems == null || (missionItems.Count > 0 && missionItems[0].level != GameManager.Instance.ScoreCoefficient))
            {
                missionItems = StatisticsManager.Instance.filteredByLevelItems;
            }
            
            if (missionItems.Count == 0)
            {
                allMissionDoneText.gameObject.SetActive(true);
                setProgress(0);
                return;
            }
            
            int missionDone = 0;
            // Old renderers are destroyed before new ones are created, so repeated toggles do not
            // stack entries.
            foreach (RectTransform child in missionLayoutGroup.transform) 
            {
                MissionItemRenderer itemRender = child.GetComponent<MissionItemRenderer>();
                itemRender.destroyMe();
            }
            foreach (StatItem item in missionItems)
            {
                GameObject newMissionItem = Instantiate(missionRendererPrefab) as GameObject;
                newMissionItem.transform.SetParent(missionLayoutGroup.transform, false);
                MissionItemRenderer itemRender = newMissionItem.GetComponent<MissionItemRenderer>();
                itemRender.init(item);

                if (item.isDone)
                {
                    missionDone++;
                }
            }
            
            // The done count is divided by 3. For example, two done missions give 0.67, shown as
            // 67%.
            float progress = (float) missionDone / 3;
            setProgress(progress);   
        }
    }
    
    private string getTime()
    {
        DateTime now = DateTime.Now;
        
        // Counts down to the end of the current day. For example, 14:20:05 gives 09:39:54, with
        // single digits zero-padded.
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

    void setProgress(float value)
    {
        Vector2 sizeDelta = (progressBarMask.transform as RectTransform).sizeDelta;
        // The mask width grows linearly up to 944 at a value of 1. For example, 0.5 gives 472.
        sizeDelta.x = 944 * value;
        (progressBarMask.transform as RectTransform).sizeDelta = sizeDelta;
        
        progressBarText.text = Mathf.Round(value * 100).ToString() + "%";
    }

    public void handler_menuButtonClick()
    {
        GameManager.Instance.resetLevel();
    }
}
