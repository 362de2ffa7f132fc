/*
 * Checks that scores, achievements and Tapjoy currency reach Google Play Games, Tapjoy and the
 * menu labels. Each test starts with Game.Start, which resets the game's statics and loads
 * GameScene. The test then drives play with Game.Do commands or direct calls on the managers. Some
 * tests sign the player in before the scene loads and others sign in mid-game. Each test ends by
 * asserting that Host.Exceptions is empty.
 */
using System.Collections.Generic;
using GooglePlayGames;
using TapjoyUnity;
using UnityEngine;
using Xunit;

public class BoardTests
{
    static PlayGamesPlatform PlayGames
    {
        get { return PlayGamesPlatform.Instance; }
    }

    static void SignIn()
    {
        PlayGamesPlatform.SignInForTest("player1", "Ann", "http://avatars/ann.png");
    }

    [Fact]
    public void NewHighScoreAtFinishReachesTheLeaderboardOfTheSignedInPlayer()
    {
        // Passing SignIn as beforeLoad signs the player in before GameScene loads, so the avatar
        // address is already in GameManager when the next assert reads it.
        Game.Start(SignIn);
        Assert.Equal("http://avatars/ann.png", GameManager.Instance.avatarUrl);
        Game.Play();
        // Swiping left with no other steering puts the taxi one step from losing within 1.5 s. The
        // further 5.5 s runs out the SOS countdown and reaches the finish window, where the score
        // is posted.
        Game.Do("swipe left", "wait 1.5");
        Assert.True(GameManager.Instance.isPreLoseGame);
        Game.Do("wait 5.5");
        int score = GameManager.Instance.highScore;
        Assert.True(score > 0);
        Assert.Equal(score.ToString(), Game.Label("FinishScore"));
        // The posted value is the high score, stored under the game's leaderboard id.
        Assert.Equal(score, PlayGames.Scores[GamingCenterManager.LEADERBOARD_ID]);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void BoardButtonOpensTheBoardSceneWithTheHighScoreUnlessAPlayerIsSignedIn()
    {
        Game.Start();
        GameManager.Instance.highScore = 1234;
        // With nobody signed in, the board button loads the Board scene, which shows the saved
        // high score, and does not open the platform's leaderboard.
        Game.Do("click handler_boardButtonClick");
        Assert.Equal("Board", Application.loadedLevelName);
        Assert.Equal("1234", Game.Label("HighScore"));
        Assert.False(PlayGames.LeaderboardUIShown);

        Game.Do("click handler_menuButtonClick");
        Assert.Equal("GameScene", Application.loadedLevelName);
        // Once a player is signed in, the same button leaves GameScene loaded and opens the
        // platform leaderboard instead.
        SignIn();
        Game.Do("click handler_boardButtonClick");
        Assert.Equal("GameScene", Application.loadedLevelName);
        Assert.True(PlayGames.LeaderboardUIShown);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AchievementReachedIsUnlockedOnceAndItsTotalSurvivesARestart()
    {
        Game.Start();
        SignIn();
        Game.Play();
        Assert.Equal(new[] { "first_ride" }, PlayGames.UnlockedAchievements);
        // 990 coins does not reach the coin achievement. Saving keeps that total for the restart
        // below.
        StatisticsManager.Instance.includeAction("collect_money", string.Empty, 990);
        Assert.Equal(new[] { "first_ride" }, PlayGames.UnlockedAchievements);
        GameManager.Instance.save();

        Game.Restart();
        SignIn();
        // Nothing has been unlocked since the restart, so the list starts empty here.
        Assert.Empty(PlayGames.UnlockedAchievements);
        // The saved 990 plus these 10 makes 1000, which unlocks coin_collector. The extra coin and
        // the later Play report neither achievement again.
        StatisticsManager.Instance.includeAction("collect_money", string.Empty, 10);
        Assert.Equal(new[] { "coin_collector" }, PlayGames.UnlockedAchievements);
        StatisticsManager.Instance.includeAction("collect_money", string.Empty, 1);
        Game.Play();
        Assert.Equal(new[] { "coin_collector" }, PlayGames.UnlockedAchievements);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AchievementReachedWithNobodySignedInIsUnlockedOnceAPlayerSignsIn()
    {
        Game.Start();
        Game.Play();
        // The first ride happened while nobody was signed in. After the restart with a player
        // signed in, the unlock is reported on the next Play.
        Game.Restart(SignIn);
        Assert.Empty(PlayGames.UnlockedAchievements);
        Game.Play();
        Assert.Equal(new[] { "first_ride" }, PlayGames.UnlockedAchievements);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TapjoyCurrencyAndRewardsRaiseTotalMoneyAndTheMenuMoneyLabel()
    {
        Game.Start();
        // Earned currency and a placement reward both add to TotalMoney and refresh the menu label
        // at once: 250 plus 50 gives 300.
        Tapjoy.EarnCurrencyForTest("coins", 250);
        Assert.Equal(250, GameManager.Instance.TotalMoney);
        Assert.Equal("250", Game.Label("MenuMoney"));
        TJPlacement.GrantRewardForTest("Video_app_launch", "coins", 50);
        Assert.Equal(300, GameManager.Instance.TotalMoney);
        Assert.Equal("300", Game.Label("MenuMoney"));
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// The handlers are subscribed before Connect so every event is caught. Both request success
    /// and request failure record "request", so either outcome counts as asking. Ad_app_launch is
    /// marked as having content, and the store-and-back clicks with a one-second wait give the app
    /// launch placement its chance to run.
    /// </summary>
    static List<string> ConnectWithAppLaunchAd()
    {
        var placements = new List<string>();
        TJPlacement.OnRequestSuccess += p => placements.Add("request " + p.GetName());
        TJPlacement.OnRequestFailure += (p, error) => placements.Add("request " + p.GetName());
        TJPlacement.OnContentShow += p => placements.Add("show " + p.GetName());
        TJPlacement.SetContentForTest("Ad_app_launch", true);
        Tapjoy.Connect();
        Game.Do("click handler_storeButtonClick", "click handler_menuButtonClick", "wait 1");
        Assert.Equal("GameScene", Application.loadedLevelName);
        return placements;
    }

    [Fact]
    public void NoAppLaunchAdIsAskedForWhenAdsAreDisabled()
    {
        Game.Start();
        Assert.Contains("show Ad_app_launch", ConnectWithAppLaunchAd());
        // The flag is saved so the restarted game reads it back. After that, the placement must be
        // neither requested nor shown.
        GameManager.Instance.disableAdd = true;
        GameManager.Instance.save();

        Game.Restart();
        List<string> placements = ConnectWithAppLaunchAd();
        Assert.DoesNotContain("request Ad_app_launch", placements);
        Assert.DoesNotContain("show Ad_app_launch", placements);
        Assert.Empty(Host.Exceptions);
    }
}
