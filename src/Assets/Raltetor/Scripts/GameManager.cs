/*
 * Keeps the game's global run state and saved player data in one lazily created singleton.
 * `initilaize` runs `load` once, which restores fields from a BinaryFormatter file in the
 * persistent data path. `save` asks the inventory, statistics and achievement managers to save,
 * then writes a `GameData` snapshot. During a run, other controllers read and write score, money,
 * power-up timers and speed here. `resetLevel` and `returnToMainMenu` clear the per-run fields,
 * and `finishGame` adds run money to the total and records a new high score.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class GameManager
{
    static GameManager instance;
    /// <summary>
    /// Set after the first `load` so later `initilaize` calls do nothing.
    /// </summary>
    bool initialized = false;
    public bool tutorialState = true;
    public bool lowQualityMode = false;

    /// <summary>
    /// Base score multiplier; `CurrentScoreCoefficient` doubles it while `nitroCurrentTime` is
    /// above zero.
    /// </summary>
    int scoreCoefficient=1;

    /// <summary>
    /// `totalMoney` is saved to disk; `currentMoney` is what the current run earned, added to the
    /// total in `finishGame` and zeroed on reset.
    /// </summary>
    int totalMoney;
    int currentMoney;
    public float currentFloatScore;
    public float distance;
    public int totalBuildingsLeft;
    public float MAX_SPEED = 18;
    /// <summary>
    /// Revives used in this run; it drives `CurrentSaveCost` and goes back to 0 in `resetLevel` and
    /// `returnToMainMenu`.
    /// </summary>
    int totalSaves = 0;
    public static float NITRO_MAX_SPEED = 12;
    public int currentBoxAmount;

    public bool isPreLoseGame = false;
    public bool isPaused = false;

    int lives = 5;

    bool isMenuState = true;

    public string selectedTaxi = "taxi";

    public float shieldTime = DEFAULT_PROGRESS_TIME;
    public float magnetTime = DEFAULT_PROGRESS_TIME;
    public float nitroTime = DEFAULT_PROGRESS_TIME;

    /// <summary>
    /// Remaining power-up time; all three are zeroed on each reset, and a positive
    /// `nitroCurrentTime` doubles the score multiplier.
    /// </summary>
    public float shieldCurrentTime;
    public float magnetCurrentTime;
    public float nitroCurrentTime;

    public float nitroSpeed;

    public bool disableAdd;

    Sprite snapshot;

    public DateTime dayOfDailyBonusWin;
    public int dailyBonusAmount;
    public DateTime lastDalyBonusMine;
    public int highScore;
    /// <summary>
    /// Index of the last daily bonus won, with -1 meaning none, so the next target is
    /// `lastDalyBonusWin + 1`.
    /// </summary>
    public int lastDalyBonusWin = -1;
    public string avatarUrl = string.Empty;
    private bool isFirstRun;
    public bool splashScreenShowed;
    public bool isPayUser;
    public bool isMute;
	bool isLockGamingHeader=true;

    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameManager();
            }
            return instance;
        }
    }

    public void initilaize()
    {
        if (initialized)
            return;

        load();

        this.initialized = true;
    }

    public int ScoreCoefficient
    {
        get { return scoreCoefficient; }
        set { scoreCoefficient = value; }
    }

    public int CurrentScoreCoefficient
    {
        get 
        {
            if (nitroCurrentTime > 0)
            {
                return scoreCoefficient * 2;
            }
            return scoreCoefficient; }
    }

    public int TotalMoney
    {
        get
        {
            return totalMoney;
        }
        set
        {
            // Every assignment, including `+=`, rewrites the whole save file through `save`.
            totalMoney = value;
            save();
        }
    }

    public int CurrentMoney
    {
        get
        {
            return currentMoney;
        }
        set
        {
            currentMoney = value;
        }
    }

    public int CurrentScore
    {
        get
        {
            // `Math.Round` rounds halves to even by default, so 2.5 gives 2 and 3.5 gives 4.
            return (int)Math.Round(currentFloatScore);
        }
    }

    public int Lives
    {
        get
        {
            return lives;
        }
        set
        {
            lives = value;
        }
    }

    public int CurrentSaveCost
    {
        get
        {
            // Cost grows with revives used: 0 saves costs 1, 4 saves costs 5, and any later revive
            // stays at 5.
            if (totalSaves <= 4)
            {
                return 1 + totalSaves;
            }
            else
            {
                return 5;
            }
        }
    }
    const float MAX_ADD_SPEED = 9;
    float speed = 9;
	public float Speed
    {
        get
        {
            // `totalBuildingsLeft / 15` is integer division before `Min`, so 40 buildings add 2,
            // and from 135 buildings the bonus is capped at 9.
            float adSpeed = Mathf.Min(totalBuildingsLeft / 15, MAX_ADD_SPEED);

            var resultSpeed = (speed + adSpeed + nitroSpeed);

            // The cap applies only without nitro: 9 + 9 + 0 = 18 is allowed, but with `nitroSpeed`
            // 5 the result of 23 is returned uncapped.
            if (resultSpeed > MAX_SPEED && nitroSpeed == 0)
            {
                resultSpeed = MAX_SPEED;
            }

            return resultSpeed;
        }
    }

	public bool IsPlaying
	{
		get
		{
			// `destroyState` from `InfinityObjectManager` is part of the check, so the resets that
			// set it to true also stop play here.
			return !isPreLoseGame && !isPaused && !InfinityObjectManager.Instance.destroyState && !isMenuState;
		}
	}


	public bool IsMenuState
	{
		get
		{
			return isMenuState;
		}
		set
		{
			isMenuState = value;
		}
	}
	public bool IsLockGamingHeader
	{
		get
		{
			return isLockGamingHeader;
		}
		set
		{
			isLockGamingHeader = value;
		}
	}

    public static float DEFAULT_PROGRESS_TIME = 10;

    /// <summary>
    /// Deducts the current cost before `totalSaves++`, so each revive costs more. From 5 lives, the
    /// first revive leaves 4 and the second leaves 2; the third needs 3 and returns false.
    /// </summary>
    public bool saveMeWithLifes()
    {
        if (Lives >= CurrentSaveCost)
        {
            Lives -= CurrentSaveCost;
            totalSaves++;
            return true;
        }

        return false;
    }

    public void CollectDailyItem()
    {
        // Progress counts only while no bonus has been won today.
        if (dayOfDailyBonusWin.Date == DateTime.Now.Date)
            return;

        var dailyBonus = DailyBonusInventory.getDailyBonus(lastDalyBonusWin + 1);
        // Counts collected items toward the target `cost` of the next bonus in the chain.
        dailyBonusAmount++;

        lastDalyBonusMine = DateTime.Now;

        if (dailyBonusAmount >= dailyBonus.cost)
        {
            NotificationManager.Instance.showNotification("daily challenge complete", Resources.Load<Sprite>("daily_bonus_icon"));

            if (dailyBonus.prizeType == "cosmicBox")
            {
                NotificationManager.Instance.showNotification("You win " + dailyBonus.prizeValue + " " + dailyBonus.prizeType,Resources.Load<Sprite>("spacebox_icon"));
                currentBoxAmount += dailyBonus.prizeValue;
            }
            else
            {
                NotificationManager.Instance.showNotification("You win " + dailyBonus.prizeValue + " " + dailyBonus.prizeType, Resources.Load<Sprite>("coinTexture"));
                TotalMoney += dailyBonus.prizeValue;
            }

            // Moving the index on and stamping today's date blocks further progress until the next
            // day.
            lastDalyBonusWin = lastDalyBonusWin + 1;
            dayOfDailyBonusWin = DateTime.Now;
            StatisticsManager.Instance.includeAction("complete_dailychallenge", string.Empty, 1, false);
        }        
    }

    public void finishGame()
    {
        // A new high score is reported to `GamingCenterManager` only when this run beats the
        // stored one.
        if (CurrentScore > highScore)
        {
            highScore = CurrentScore;
            GamingCenterManager.Instance.includeScore(highScore);
        }

        // Writes the field directly so the `TotalMoney` setter does not save; a single `save`
        // follows below.
        totalMoney += CurrentMoney;
        StatisticsManager.Instance.ResetUnfinishedLevelMissions();
		save();
    }

    /// <summary>
    /// Clears the per-run fields, then reloads `GameScene`.
    /// </summary>
    public void resetLevel()
    {
		totalSaves = 0;
		distance = 0;
		isPreLoseGame = false;
		isPaused = false;
		totalBuildingsLeft = 0;
		currentMoney = 0;
		currentFloatScore = 0;

		shieldCurrentTime = 0;
		magnetCurrentTime = 0;
		nitroCurrentTime = 0;

        // Setting `destroyState` to true makes `IsPlaying` false.
        InfinityObjectManager.Instance.destroyState = true;

        TapjoyController.Instance.updateTapjoyPoints();

        Application.LoadLevel("GameScene");
    }

	/// <summary>
	/// Clears the same run fields as `resetLevel` but does not load a scene; instead it replays the
	/// taxi and police appearance and switches to menu state.
	/// </summary>
	public void returnToMainMenu()
	{
		totalSaves = 0;
		distance = 0;
		isPreLoseGame = false;
		isPaused = false;
		totalBuildingsLeft = 0;
		currentMoney = 0;
		currentFloatScore = 0;

		shieldCurrentTime = 0;
		magnetCurrentTime = 0;
		nitroCurrentTime = 0;

		InfinityObjectManager.Instance.destroyState = true;

		PoliceController.Instance.ReplayAppearance();
		TaxiController.Instance.ReplayAppearance();

		IsMenuState = true;
	}

    /// <summary>
    /// Hides the tutorial and controllers and takes a snapshot; `postPauseGame` then opens the
    /// pause window as a separate step.
    /// </summary>
    public void prePauseGame()
    {
        if (TutotialControler.Instance != null && GameManager.Instance.tutorialState)
        {
            TutotialControler.Instance.hide();
        }

        isPaused = true;
        isLockGamingHeader = true;

        TaxiController.Instance.hide();
        PoliceController.Instance.hide();

        CameraScript.Instance.TakeInGameSnapshot();
    }

    public void postPauseGame()
    {
        WindowManager.Instance.openWindow(WindowManager.PAUSE_WINDOW);
    }

    /// <summary>
    /// Reverses `prePauseGame`: it shows the hidden objects again, unlocks the header and hides the
    /// snapshot.
    /// </summary>
    public void unPauseGame()
    {
        if (TutotialControler.Instance != null && GameManager.Instance.tutorialState)
        {
            TutotialControler.Instance.show();
        }

        isPaused = false;
        isLockGamingHeader = false;

        TaxiController.Instance.show();
        PoliceController.Instance.show();

        WindowManager.Instance.HideSnapShot();
    }

    public void SaveShapshot(Sprite val)
    {
        snapshot = val;
    }

    /// <summary>
    /// When no snapshot was stored, returns a sprite over a new screen-sized texture instead of
    /// null.
    /// </summary>
    public Sprite getSavedSnapshot()
    {
        if (snapshot != null)
        {
            return snapshot;
        }
        else
        {
            var texture2D = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

            return Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
        }
    }

    /// <summary>
    /// Stays true until a bonus is won on the current calendar day.
    /// </summary>
    public bool DailyBonusEnabled()
    {
        if (dayOfDailyBonusWin.Date != DateTime.Now.Date)
            return true;

        return false;
    }


    /// <summary>
    /// The other managers save first; `File.Create` then overwrites any existing file. Values are
    /// read through `GameManager.Instance`, so this saves the singleton's state.
    /// </summary>
    public void save()
    {
        InventoryManager.Instance.save();
        StatisticsManager.Instance.save();
        AchievementController.Instance.save();

        BinaryFormatter bf = new BinaryFormatter();

        FileStream fs = File.Create(Application.persistentDataPath + "/spacesheep.dat");

        GameData data = new GameData();

        data.lives = GameManager.Instance.Lives;
        data.money = GameManager.Instance.TotalMoney;
        data.scoreCoefficient = GameManager.Instance.scoreCoefficient;
        data.isMute = GameManager.Instance.isMute;
        data.lastDalyBonusWin = GameManager.Instance.lastDalyBonusWin;
        data.lastDalyBonusMine = GameManager.Instance.lastDalyBonusMine;
        data.dailyBonusAmount = GameManager.Instance.dailyBonusAmount;
        data.dayOfDailyBonusWin = GameManager.Instance.dayOfDailyBonusWin;
        data.isPayUser = GameManager.Instance.isPayUser;
        data.highScore = GameManager.Instance.highScore;
        data.tutorialState = GameManager.Instance.tutorialState;
        data.disableAdd = GameManager.Instance.disableAdd;
        data.selectedTaxi = GameManager.Instance.selectedTaxi;

        bf.Serialize(fs, data);
        fs.Close();

    }

    public bool IsFirstRun
    {
        get
        {
            return isFirstRun;
        }
    }

    /// <summary>
    /// `DailyBonusInventory` is initialized even when no save file exists.
    /// </summary>
    public void load()
    {
        DailyBonusInventory.initialize();

        if (File.Exists(Application.persistentDataPath + "/spacesheep.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();

            GameData data;
            using (FileStream fs = File.Open(Application.persistentDataPath + "/spacesheep.dat", FileMode.Open))
            {
                data = (GameData)bf.Deserialize(fs);
            }

            lives = data.lives;
            totalMoney = data.money;
            scoreCoefficient = data.scoreCoefficient;

            // A null or empty saved taxi falls back to "taxi".
            if (data.selectedTaxi == null || data.selectedTaxi == string.Empty)
            {
                selectedTaxi = "taxi";
            }
            else
            {
                selectedTaxi = data.selectedTaxi;
            }


            highScore = data.highScore;
            isPayUser = data.isPayUser;
			isMute = data.isMute;
            tutorialState = data.tutorialState;
            disableAdd = data.disableAdd;		

            this.dayOfDailyBonusWin = data.dayOfDailyBonusWin;

            // The bonus chain is kept only if the last win was yesterday or today. A win two days
            // ago resets it to -1, so the chain starts again from the first bonus.
            if (this.dayOfDailyBonusWin.Date == DateTime.Now.Date.AddDays(-1) || this.dayOfDailyBonusWin.Date == DateTime.Now.Date)
                this.lastDalyBonusWin = data.lastDalyBonusWin;
            else
                this.lastDalyBonusWin = -1;

            this.dailyBonusAmount = data.dailyBonusAmount;
            this.lastDalyBonusMine = data.lastDalyBonusMine;

            // Daily progress that was not made today is cleared, and the collection timestamp
            // moves to now.
            if (lastDalyBonusMine.Date != DateTime.Now.Date)
            {
                dailyBonusAmount = 0;
                lastDalyBonusMine = DateTime.Now;
            }

        }
        else
        {
            // A missing save file marks a first run, and every field keeps its default value.
            isFirstRun = true;
        }

    }
}

/// <summary>
/// Serialized snapshot of the values `save` writes; BinaryFormatter stores fields by name, so
/// renaming or removing one affects reading existing files.
/// </summary>
[Serializable]
class GameData
{
    public int lives;
    public int money;
    public int scoreCoefficient;
    public string selectedTaxi;
    public int lastDalyBonusWin;
    public DateTime dayOfDailyBonusWin;
    public int dailyBonusAmount;
    public DateTime lastDalyBonusMine;
    public bool tutorialState;
    public bool isPayUser;
    public int highScore;
    public bool isMute;
    public bool disableAdd;
}

/// <summary>
/// Serializable shape for inventory contents: item counts by type, car item names and the current
/// missile.
/// </summary>
[Serializable]
class InventoryData
{
    public InventoryItem [] inventory;
    public string [] carItems;
    public string currentMissile;
}
[Serializable]
class InventoryItem
{
    /// <summary>
    /// How many of the item named by `type` the player holds.
    /// </summary>
    public int amountInInventory;
    public string type;
}
