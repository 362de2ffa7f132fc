/*
 * Checks missions, the daily challenge, cosmic boxes, notifications, and the pause and SOS
 * windows. Each level has three missions, and GameManager.ScoreCoefficient acts as the level that
 * StatisticsManager filters them by. Progress is fed either by real play through Game.Do or by
 * calling includeAction with an action type, a subtype and an amount. The results are read back
 * from the mission values and from on-screen labels found by object name. Crash lets an unsteered
 * run go until the SOS window shows, so that later steps start from a known moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionsTests
{
    /// <summary>
    /// The current level's missions in list order. Tests index them 0 to 2, so the order
    /// filterByLevel produces matters.
    /// </summary>
    static List<StatItem> Missions => StatisticsManager.Instance.filteredByLevelItems;

    static float[] Values() => Missions.Select(m => m.Value).ToArray();

    /// <summary>
    /// Returns the text of every object with that name in Host.Texts order. Repeated rows such as
    /// MissionTitle come back as one array.
    /// </summary>
    static string[] Labels(string name) => Host.Texts().Where(t => t.name == name).Select(t => t.text).ToArray();

    // Lets the run go on without steering until the taxi crashes and the SOS window shows.
    static void Crash()
    {
        // The loop allows at most 80 waits of 0.25 s, which is 20 s of game time. The assert below
        // fails if no crash comes within that time.
        for (int i = 0; i < 80 && Game.Label("SOSTime") == null; i++)
        {
            Game.Do("wait 0.25");
        }
        Assert.NotNull(Game.Label("SOSTime"));
    }

    [Fact]
    public void ThreeDoneMissionsLevelUpAndBringLevelTwosMissions()
    {
        Game.Start();
        // Three games and 100 coins finish two missions, but the level stays at 1 until the
        // 500-point score finishes the third. Level two's missions then replace all three,
        // starting at zero.
        StatisticsManager.Instance.includeAction("play_game", "", 3);
        StatisticsManager.Instance.includeAction("collect_money", "", 100);
        Assert.Equal(1, GameManager.Instance.ScoreCoefficient);
        StatisticsManager.Instance.includeAction("collect_score", "", 500);
        Assert.Equal(2, GameManager.Instance.ScoreCoefficient);
        Assert.Equal(new[] { "collect_money_one_game", "collect_shield", "collide_cargo" }, Missions.Select(m => m.type));
        Assert.Equal(new float[] { 0, 0, 0 }, Values());
        // The notice appears one frame later. Each hide click removes one mission notice, and
        // after the three of them comes "Level UP!".
        Game.Do("wait 0.1");
        Assert.StartsWith("You finish Mission", Game.Label("NotificationText"));
        for (int i = 0; i < 3; i++)
        {
            Game.Do("click handler_clickForHide", "wait 0.2");
        }
        Assert.Equal("Level UP!", Game.Label("NotificationText"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void OneGameMissionLeftUnfinishedGoesBackToZeroAtTheEndOfARun()
    {
        Game.Start();
        Game.Play();
        Game.Do("wait 2");
        // After 2 s of driving, the one-run score mission has progress. finishGame then counts one
        // game and resets that unfinished mission to zero.
        Assert.True(Missions[2].Value > 0);
        GameManager.Instance.finishGame();
        Assert.Equal(new float[] { 1, 0, 0 }, Values());
        // 500 points reach this mission's 500-point target. A finished one-run mission keeps its
        // value through finishGame, so it stays at 500.
        StatisticsManager.Instance.includeAction("collect_score", "", 500);
        GameManager.Instance.finishGame();
        Assert.Equal(500, Missions[2].Value);
    }

    [Fact]
    public void MissionWithASubtypeCountsOnlyActionsOfItsSubtype()
    {
        Game.Start();
        // Level one's coin mission has no subtype and counts these "left" coins: 2.
        StatisticsManager.Instance.includeAction("collect_money", "left", 2);
        Assert.Equal(2, Missions[1].Value);
        // Level three's third mission carries the "left" subtype. The 5 coins with an empty
        // subtype add nothing to it, and the 2 "left" coins do.
        GameManager.Instance.ScoreCoefficient = 3;
        StatisticsManager.Instance.filterByLevel();
        Assert.Equal("left", Missions[2].subType);
        StatisticsManager.Instance.includeAction("collect_money", "", 5);
        Assert.Equal(0, Missions[2].Value);
        StatisticsManager.Instance.includeAction("collect_money", "left", 2);
        Assert.Equal(new float[] { 0, 0, 2 }, Values());
    }

    [Fact]
    public void MissionProgressIsSavedAndReadBackOnANewStart()
    {
        Game.Start();
        Game.Play();
        // After the restart the saved progress reads back: one game played, 40 coins, and 0 for
        // the one-run score mission, which reset at the finish.
        StatisticsManager.Instance.includeAction("collect_money", "", 40);
        GameManager.Instance.finishGame();
        Game.Restart();
        Assert.Equal(new float[] { 1, 40, 0 }, Values());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DailyChallengePaysItsPrizeOnceWhenTheStarsReachTheCost()
    {
        Game.Start();
        // A last win dated yesterday opens today's challenge, and the first prize costs 3 stars.
        GameManager.Instance.dayOfDailyBonusWin = DateTime.Now.AddDays(-1);
        Game.Do("click handler_missionsButtonClick", "toggle ChallengeTab");
        Assert.Equal("CHALLANGE", Game.Label("Title"));
        Assert.Equal("3 stars left to win", Game.Label("ComeBack"));
        GameManager.Instance.CollectDailyItem();
        GameManager.Instance.CollectDailyItem();
        // The label refreshes only when the tab is shown again, so it is toggled off and on. Two
        // stars collected out of 3 leaves 1.
        Game.Do("toggle ChallengeTab", "toggle ChallengeTab");
        Assert.Equal("1 stars left to win", Game.Label("ComeBack"));
        Assert.Equal(0, GameManager.Instance.TotalMoney);
        // The third star pays 500 coins once. A fourth star pays nothing more, and this prize adds
        // no box.
        GameManager.Instance.CollectDailyItem();
        Assert.Equal(500, GameManager.Instance.TotalMoney);
        GameManager.Instance.CollectDailyItem();
        Assert.Equal(500, GameManager.Instance.TotalMoney);
        Assert.Equal(0, GameManager.Instance.currentBoxAmount);
        Game.Do("toggle ChallengeTab", "toggle ChallengeTab");
        Assert.Equal("come back in:", Game.Label("ComeBack"));
        Assert.NotNull(Game.Label("ComeBackTime"));
        Assert.Equal("daily challenge complete", Game.Label("NotificationText"));
        Assert.Empty(Host.Exceptions);
        // Started again the same day, the streak is kept: tomorrow's prize is the next one.
        Game.Do("click handler_menuButtonClick");
        Game.Restart();
        GameManager.Instance.dayOfDailyBonusWin = DateTime.Now.AddDays(-1);
        GameManager.Instance.dailyBonusAmount = 0;
        Game.Do("click handler_missionsButtonClick", "toggle ChallengeTab");
        Assert.Equal("5 stars left to win", Game.Label("ComeBack"));
    }

    [Fact]
    public void DailyChallengeWonOnThisDayOfAnEarlierYearIsOpenToday()
    {
        Game.Start();
        // The date is built as Jan 1 four years back plus today's day-of-year minus one, so only
        // the year differs from today's day number. The challenge must treat it as an old win: it
        // is open and starts again at the 3-star, 500-coin prize.
        GameManager.Instance.dayOfDailyBonusWin = new DateTime(DateTime.Now.Year - 4, 1, 1).AddDays(DateTime.Now.DayOfYear - 1);
        Game.Do("click handler_missionsButtonClick", "toggle ChallengeTab");
        Assert.Equal("3 stars left to win", Game.Label("ComeBack"));
        for (int i = 0; i < 3; i++)
        {
            GameManager.Instance.CollectDailyItem();
        }
        Assert.Equal(500, GameManager.Instance.TotalMoney);
    }

    [Fact]
    public void DailyPrizesDayAfterDayWalkThroughTheCoinsToTheCosmicBox()
    {
        Game.Start();
        Game.Do("click handler_missionsButtonClick", "toggle ChallengeTab");
        // Five days in a row, with costs of 3, 5, 7, 4 and 4 stars, pay 4000 coins in all and
        // leave two cosmic boxes.
        foreach (int cost in new[] { 3, 5, 7, 4, 4 })
        {
            GameManager.Instance.dayOfDailyBonusWin = DateTime.Now.AddDays(-1);
            GameManager.Instance.dailyBonusAmount = 0;
            Game.Do("toggle ChallengeTab", "toggle ChallengeTab");
            Assert.Equal(cost + " stars left to win", Game.Label("ComeBack"));
            for (int i = 0; i < cost; i++)
            {
                GameManager.Instance.CollectDailyItem();
            }
        }
        Assert.Equal(4000, GameManager.Instance.TotalMoney);
        Assert.Equal(2, GameManager.Instance.currentBoxAmount);
    }

    [Fact]
    public void CosmicBoxCaughtInTheRunIsOpenedAtTheFinishAndItsPrizeCredited()
    {
        Game.Start();
        Game.Play();
        // A magic box is placed ahead on the course so that the unsteered run catches it before
        // the crash.
        var box = (GameObject)UnityEngine.Object.Instantiate(InfinityObjectManager.Instance.magicBoxPrefab);
        MagicBoxObject script = box.GetComponent<MagicBoxObject>();
        script.shift = RailsManager.Instance.getCoinsPosition(script.shift, 4);
        InfinityObjectManager.Instance.positionOnEath(box, 10, script.shift, false);
        Crash();
        // By 5.5 s after the crash, the SOS countdown has ended and the finish window shows the
        // caught box.
        Game.Do("wait 5.5");
        Assert.Equal("You have 1 boxes", Game.Label("BonusText"));
        // The first click opens the box and shows its prize. The second click credits it, so the
        // rise in TotalMoney must equal the number shown.
        Game.Do("click handler_bonusImageClicked");
        string prize = Game.Label("BonusText");
        int money = GameManager.Instance.TotalMoney;
        Game.Do("click handler_bonusImageClicked");
        Assert.Equal(GameManager.Instance.TotalMoney - money + " coins, tap to get", prize);
        Assert.Equal(0, GameManager.Instance.currentBoxAmount);
        Assert.Equal("Catch a cosmic box to win a prize", Game.Label("BonusLeftText"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void MissionsScreenListsTheLevelsThreeMissions()
    {
        Game.Start();
        // Three games finish one of three missions, so the screen shows one check mark and 33%.
        StatisticsManager.Instance.includeAction("play_game", "", 3);
        Game.Do("click handler_missionsButtonClick");
        Assert.Equal("Missions", Application.loadedLevelName);
        Assert.Equal("MISSIONS", Game.Label("Title"));
        Assert.Equal(new[] { "Play 3 games", "Collect 100 coins", "Score 500 points in one run" }, Labels("MissionTitle"));
        Assert.Equal(new[] { "3", "0", "0" }, Labels("MissionAmount"));
        Assert.Single(Host.Objects(), o => o.name == "CheckMark");
        Assert.Equal("33%", Game.Label("Progress"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TwoNotificationsInARowShowOneAfterTheOther()
    {
        Game.Start();
        // The second notice is queued behind the first. The first is still showing at 4.5 s, and
        // by 6 s the second has replaced it.
        NotificationManager.Instance.showNotification("first");
        NotificationManager.Instance.showNotification("second");
        Game.Do("wait 4.5");
        Assert.Equal("first", Game.Label("NotificationText"));
        Game.Do("wait 1.5");
        Assert.Equal("second", Game.Label("NotificationText"));
    }

    [Fact]
    public void PauseButtonOpensThePauseWindowWithTheMissionsAndBackResumes()
    {
        Game.Start();
        Game.Play();
        // Pausing stops the run: the score does not change during a second of waiting. Going back
        // closes the window, and the score grows again.
        Game.Do("click handler_pauseButtonClick");
        Assert.False(GameManager.Instance.IsPlaying);
        Assert.Equal("MISSIONS", Game.Label("Title"));
        Assert.Equal(new[] { "Play 3 games", "Collect 100 coins", "Score 500 points in one run" }, Labels("MissionTitle"));
        int score = GameManager.Instance.CurrentScore;
        Game.Do("wait 1");
        Assert.Equal(score, GameManager.Instance.CurrentScore);
        Game.Do("click handler_backButtonClick");
        Assert.Null(Game.Label("Title"));
        Assert.True(GameManager.Instance.IsPlaying);
        Game.Do("wait 1");
        Assert.True(GameManager.Instance.CurrentScore > score);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PauseWindowAfterTheLastLevelsMissionsAreDoneShowsNoneLeft()
    {
        Game.Start();
        // Level 14 is the last with missions. Closing its three by money raises the level to 15,
        // and the pause window then lists none.
        GameManager.Instance.ScoreCoefficient = 14;
        StatisticsManager.Instance.filterByLevel();
        Game.Play();
        Game.Do("click handler_pauseButtonClick");
        Assert.Equal(3, Labels("MissionTitle").Length);
        Game.Do("click handler_backButtonClick");
        for (int i = 0; i < 3; i++)
        {
            StatisticsManager.Instance.CloseMissionByMoney(i);
        }
        Assert.Equal(15, GameManager.Instance.ScoreCoefficient);
        Game.Do("click handler_pauseButtonClick");
        Assert.Empty(Labels("MissionTitle"));
        Assert.Equal("All missions done!", Game.Label("AllMissionsDone"));
    }

    [Fact]
    public void BeatHighScoreCountsOnlyWhenTheRunPassesTheHighScore()
    {
        Game.Start();
        // At level 9 the second mission is beat_high_score. With the high score at 1000, the first
        // second of play does not pass it.
        GameManager.Instance.ScoreCoefficient = 9;
        StatisticsManager.Instance.filterByLevel();
        GameManager.Instance.highScore = 1000;
        Game.Play();
        Game.Do("wait 1");
        Assert.NotNull(Game.Label("LeftToHighScore"));
        Game.Do("click handler_pauseButtonClick");
        Assert.Equal("beat_high_score", Missions[1].type);
        Assert.Equal(0, Missions[1].Value);
        Game.Do("click handler_backButtonClick");
        // With the high score set just 5 points above the current score, two more seconds pass it,
        // and the mission counts 1.
        GameManager.Instance.highScore = GameManager.Instance.CurrentScore + 5;
        Game.Do("wait 2");
        Assert.Equal(1, Missions[1].Value);
    }

    [Fact]
    public void SaveMeSpendsTheLivesItCostsAndWithoutEnoughLivesShowsTheDialog()
    {
        Game.Start();
        Game.Play();
        Crash();
        // The first save costs one of 5 lives, leaving 4, and the run resumes. The second crash
        // doubles the cost to x2.
        Assert.Equal("5", Game.Label("SOSLives"));
        Assert.Equal("x1", Game.Label("SOSCost"));
        int score = GameManager.Instance.CurrentScore;
        Game.Do("click handler_sosbutton_click");
        Assert.Equal(4, GameManager.Instance.Lives);
        Assert.Null(Game.Label("SOSTime"));
        Assert.True(GameManager.Instance.IsPlaying);
        Assert.True(GameManager.Instance.CurrentScore > score);
        Crash();
        Assert.Equal("x2", Game.Label("SOSCost"));
        // With 1 life against a cost of 2, the click spends nothing and shows the no-lives dialog.
        // Cancel then leads to the finish window, which shows the 1 life left.
        GameManager.Instance.Lives = 1;
        Game.Do("click handler_sosbutton_click");
        Assert.Equal(1, GameManager.Instance.Lives);
        Assert.False(GameManager.Instance.IsPlaying);
        Assert.Equal("Not enough lives to go on.", Game.Label("NoLivesDialogText"));
        Assert.Null(Game.Label("FinishLives"));
        Game.Do("click handler_clickCancelButton");
        Assert.Null(Game.Label("NoLivesDialogText"));
        Assert.Equal("1", Game.Label("FinishLives"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SosCountdownOpensFinishAndReplayLoadsGameSceneAgain()
    {
        Game.Start();
        Game.Play();
        Crash();
        // Four seconds after the crash the countdown shows one second left. 1.5 s more ends it,
        // and the finish window shows the run's score.
        Game.Do("wait 4");
        Assert.Equal("00 : 01", Game.Label("SOSTime"));
        Game.Do("wait 1.5");
        Assert.Null(Game.Label("SOSTime"));
        Assert.Equal(GameManager.Instance.CurrentScore.ToString(), Game.Label("FinishScore"));
        FinishWindowController finish = Game.Find<FinishWindowController>();
        // Replay reloads GameScene, which destroys the finish window. A second later a new run is
        // playing with a score counted from zero, between 1 and 30.
        Game.Do("click handler_replayButton");
        Assert.Equal("GameScene", Application.loadedLevelName);
        Assert.True(finish == null);
        Assert.Null(Game.Label("FinishScore"));
        Game.Do("wait 1");
        Assert.True(GameManager.Instance.IsPlaying);
        Assert.InRange(GameManager.Instance.CurrentScore, 1, 30);
        Assert.Empty(Host.Exceptions);
    }
}
