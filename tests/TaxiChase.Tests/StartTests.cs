/*
 * Checks how the game starts from the menu: what GameScene shows on boot, that handlers answer
 * only while their button is on screen, and that the text from the show command is enough to steer
 * the taxi through a run. Tests issue commands with Game.Do and read printed replies with
 * Game.Output.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void GameSceneBootsToTheMainMenuAndThePlayButtonStartsARun()
    {
        Game.Start();
        Assert.Equal("GameScene", Application.loadedLevelName);
        // The splash screen is gone by the time Start returns, and the menu shows 0 coins and 5
        // lives.
        Assert.Null(Game.Label("SplashScreen"));
        Assert.Equal("0", Game.Label("MenuMoney"));
        Assert.Equal("5", Game.Label("MenuLives"));
        Game.Play();
        Game.Do("wait 2");
        Assert.True(GameManager.Instance.CurrentScore > 0);
        Assert.Null(Game.Label("MenuMoney"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void HandlersAnswerOnlyThroughTheirButtonsOnScreen()
    {
        Game.Start();
        Game.Do("click handler_garageButtonClick");
        // A handler whose button is not on screen prints this line and has no effect, so money
        // stays 0 and lives stay 5.
        Assert.Equal("nothing on screen answers handler_cosmicBoxClick\n", Game.Output("click handler_cosmicBoxClick"));
        Assert.Equal(0, GameManager.Instance.TotalMoney);
        Game.Do("click handler_menuButtonClick");
        Game.Play();
        Assert.Equal("nothing on screen answers handler_sosbutton_click\n", Game.Output("click handler_sosbutton_click"));
        Assert.Equal(5, GameManager.Instance.Lives);
        Assert.True(GameManager.Instance.IsPlaying);
        Assert.Empty(Host.Exceptions);
    }

    // Reads the taxi's lane and each lane's nearest wall, billboard or cargo from show, and swipes off a taken lane.
    [Fact]
    public void ShowTellsTheRoadSoThatAPlayerCanSteerAroundWhatTakesTheLane()
    {
        Game.Start();
        Game.Play();
        int swipes = 0;
        for (int i = 0; i < 30; i++)
        {
            string road = Game.Output("show");
            int lane = int.Parse(Regex.Match(road, @"road: taxi in lane (\d)").Groups[1].Value);
            // Free gives the distance of the nearest wall, billboard or cargo listed for a lane,
            // or 999 when the lane lists none.
            int Free(int to) => Regex.Matches(Regex.Match(road, "lane " + to + ": (.*)").Value, @"(wall|billboard|cargo) (\d+)").Select(m => int.Parse(m.Groups[2].Value)).DefaultIfEmpty(999).Min();
            // Up and down step by 3 between the two rows of three lanes. Left and right stay
            // within a row and give −1 at a row's end, which the filter below drops.
            var moves = new[] { ("up", lane - 3), ("down", lane + 3), ("left", lane % 3 > 0 ? lane - 1 : -1), ("right", lane % 3 < 2 ? lane + 1 : -1) };
            var best = moves.Where(m => m.Item2 >= 0 && m.Item2 < 6).OrderByDescending(m => Free(m.Item2)).First();
            // Swipes only when something in the current lane is closer than 25 and the best
            // neighbouring lane is clearer; 30 rounds of 0.5 seconds cover 15 seconds of play.
            if (Free(lane) < 25 && Free(best.Item2) > Free(lane))
            {
                Game.Do("swipe " + best.Item1);
                swipes++;
            }
            Game.Do("wait 0.5");
        }
        Assert.True(swipes > 3);
        Assert.True(GameManager.Instance.IsPlaying);
        Assert.Empty(Host.Exceptions);
    }
}
