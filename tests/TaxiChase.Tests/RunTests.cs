/*
 * Drives whole runs of the game through the Game and Host harness and checks the state left in the
 * managers and on-screen labels. Every test calls Game.Start first and most call Game.Play.
 * Commands such as swipes, double taps, clicks and timed waits then go through Game.Do, which
 * advances the scene before assertions read GameManager, TaxiController, InventoryManager and the
 * labels. The Cargo and Coin helpers build objects the way the spawners do, so a test can put an
 * obstacle or a pickup in a chosen lane at a chosen distance. Nearly every test also requires
 * Host.Exceptions to stay empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RunTests
{
    static GameManager Gm => GameManager.Instance;

    /// <summary>
    /// The level-filtered mission list; index 1 is the entry that the coin and missile tests expect
    /// to count their event.
    /// </summary>
    static List<StatItem> Missions => StatisticsManager.Instance.filteredByLevelItems;

    // A cargo on a lane, as CargoSpawner places one.
    static GameObject Cargo(int line, float z)
    {
        GameObject prefab = CargoSpawner.Instance.cars[0];
        // Places the cargo with getCargoPosition from the distance and lane, then parents it under
        // the spawner like spawned cargo.
        var cargo = (GameObject)Object.Instantiate(prefab, RailsManager.Instance.getCargoPosition(new Vector3(0, 0, z), line), prefab.transform.rotation);
        cargo.transform.parent = CargoSpawner.Instance.transform;
        // The lane is set on the mover by hand; the spawn test reads this same field to learn
        // which lane the spawner chose.
        cargo.GetComponent<MoveCargoBackward>().line = line;
        return cargo;
    }

    // A coin on a lane, as InfinityObjectManager lays them along a building.
    static GameObject Coin(int line, float z)
    {
        InfinityObjectManager manager = InfinityObjectManager.Instance;
        var coin = (GameObject)Object.Instantiate(manager.coinPrefab);
        CoinScript script = coin.GetComponent<CoinScript>();
        script.line = line;
        // The coin's shift is turned into this lane's offset before positionOnEath puts it at
        // distance z.
        script.shift = RailsManager.Instance.getCoinsPosition(script.shift, line);
        manager.positionOnEath(coin, z, script.shift, false);
        coin.transform.SetParent(manager.goods.transform);
        return coin;
    }

    /// <summary>
    /// Maps a world position back to a lane id, so a test can see where the taxi actually is rather
    /// than the lane it is heading for.
    /// </summary>
    static int Line(Component c) => RailsManager.Instance.getRailsId(c.transform.position);

    static AudioSource[] Sources()
    {
        AudioController audio = AudioController.Instance;
        // The mute tests check all six sources, so muting only one of them is not enough to pass.
        return new[] { audio.themeSource, audio.coinSource, audio.collectSource, audio.collideSource, audio.explosionSource, audio.policeSource };
    }

    [Fact]
    public void BuildingsPassAndAreReplacedWhileSpeedAndScoreGrow()
    {
        Game.Start();
        Gm.ScoreCoefficient = 3;
        Game.Play();
        Transform buildings = InfinityObjectManager.Instance.buildings.transform;
        GameObject first = buildings.GetChild(0).gameObject;
        GameObject last = buildings.GetChild(buildings.childCount - 1).gameObject;
        int count = buildings.childCount;
        Gm.totalBuildingsLeft = 14; // one building short of the next speed step
        Assert.Equal(9, Gm.Speed);
        Game.Do("wait 4");
        // Unity's overloaded == reports a destroyed object as null, so this checks that the first
        // building was destroyed once passed.
        Assert.True(first == null);
        // The child count is unchanged and the last child is a new object, so each passed building
        // was replaced at the far end.
        Assert.Equal(count, buildings.childCount);
        Assert.NotEqual(last, buildings.GetChild(count - 1).gameObject);
        Assert.Equal(15, Gm.totalBuildingsLeft);
        Assert.Equal(10, Gm.Speed);
        // The threshold is 9 × 4 = 36, the distance at the starting speed over the 4-second wait.
        Assert.True(Gm.distance > 36);
        // The score should track distance times the coefficient of 3 with up to 1.1 of lag; a
        // distance of 40 allows a float score from 118.9 to 120.
        Assert.InRange(3 * Gm.distance - Gm.currentFloatScore, 0, 1.1f);
        Assert.Equal("x3", Game.Label("Coefficient"));
        Assert.True(int.Parse(Game.Label("Score")) > 100);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SwipesMoveTheTaxiBetweenLanesAndTheCameraFollows()
    {
        Game.Start();
        Game.Play();
        TaxiController taxi = TaxiController.Instance;
        Vector3 camera = Game.Find<CameraScript>().transform.position;
        // Lanes run from 0 to 5 in two rows of three. The taxi starts in 4, the middle of the row
        // 3–5, and a swipe up moves it to 1.
        Assert.Equal(4, taxi.currentLine);
        Game.Do("swipe up");
        Assert.Equal(1, taxi.currentLine);
        // From lane 1 there is no row further up, so the second swipe up keeps it in 1 and swipe
        // right ends in 2.
        Game.Do("swipe up", "swipe right");
        Assert.Equal(2, taxi.currentLine);
        Game.Do("wait 1.5");
        // After 1.5 seconds the taxi's position must be in lane 2, not just its currentLine.
        Assert.Equal(2, Line(taxi));
        Vector3 now = Game.Find<CameraScript>().transform.position;
        // Moving from lane 4 to lane 2 should pull the camera more than 0.5 in x and 0.3 in y.
        Assert.True(now.x > camera.x + 0.5f && now.y > camera.y + 0.3f);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CoinInTheTaxisLaneAddsMoneyAndOneInAnotherLaneDoesNot()
    {
        Game.Start();
        Game.Play();
        // Both coins are 10 ahead; lane 4 is the taxi's starting lane and lane 5 is beside it.
        GameObject coin = Coin(4, 10);
        GameObject other = Coin(5, 10);
        Game.Do("wait 1.5");
        Assert.True(coin == null);
        Assert.False(other == null);
        Assert.Equal(1, Gm.CurrentMoney);
        Assert.Equal("1", Game.Label("RunMoney"));
        Assert.Equal(1, Missions[1].Value);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void CargoSideHitBurnsAndCallsThePoliceAndASecondHitOpensTheSOSWindow()
    {
        Game.Start();
        Game.Play();
        // The cargo sits 7.6 ahead in lane 1, so swiping up from 4 into 1 strikes its side.
        Cargo(1, 7.6f);
        Game.Do("swipe up");
        Assert.True(TaxiController.Instance.IsIBurning);
        Assert.True(PoliceController.Instance.policeEnabled);
        Assert.True(AudioController.Instance.policeSource.isPlaying);
        // A first hit sets the taxi burning and calls the police without ending the run, and no
        // SOSTime label exists yet.
        Assert.False(Gm.isPreLoseGame);
        Assert.Null(Game.Label("SOSTime"));
        Game.Do("wait 0.5");
        // A second cargo in lane 4 is hit on the way back down. This moves the game into the
        // pre-lose state, shows the SOS timer and turns the police off.
        Cargo(4, 7.6f);
        Game.Do("swipe down");
        Assert.True(Gm.isPreLoseGame);
        Assert.NotNull(Game.Label("SOSTime"));
        Assert.False(PoliceController.Instance.policeEnabled);
        Assert.Empty(Host.Exceptions);
        // The police steps sideways within its row, never past the row's end into the next.
        Assert.Equal(2, RailsManager.Instance.getLineByDirection(2, "right"));
        Assert.Equal(3, RailsManager.Instance.getLineByDirection(3, "left"));
    }

    [Fact]
    public void BuildingLengthSpansAllItsParts()
    {
        Game.Start();
        var building = new GameObject("two parts");
        // Each part is 6 deep, at z −5 and 5, so together they span −8 to 8. The building's bounds
        // must therefore be 16 long, not one part's 6.
        foreach (float z in new[] { -5f, 5f })
        {
            var part = new GameObject("part");
            part.transform.SetParent(building.transform);
            part.transform.localPosition = new Vector3(0, 0, z);
            part.transform.localScale = new Vector3(10, 10, 6);
            part.AddComponent<MeshRenderer>();
        }
        Assert.Equal(16, GameObjectHelper.calculateBounds(building.transform).size.z, 3);
    }

    [Fact]
    public void CargoIsSpawnedOnlyOnALaneFreeInTheBuildingsItMeets()
    {
        Game.Start();
        Game.Play();
        foreach (Transform building in InfinityObjectManager.Instance.buildings.transform)
        {
            bool[] holes = building.GetComponent<InfiniteObject>().passability.holes;
            for (int i = 0; i < holes.Length; i++)
            {
                // Every building gets holes set to true except at indices 0 and 3; the test then
                // expects cargo to appear only in one of those two lanes.
                holes[i] = i != 0 && i != 3;
            }
        }
        Transform spawner = CargoSpawner.Instance.transform;
        // Polls up to 30 × 0.2 = 6 seconds and stops as soon as the spawner has a child.
        for (int i = 0; i < 30 && spawner.childCount == 0; i++)
        {
            Game.Do("wait 0.2");
        }
        MoveCargoBackward cargo = spawner.GetChild(0).GetComponent<MoveCargoBackward>();
        Assert.Contains(cargo.line, new[] { 0, 3 });
        // The spawned cargo's shift must be exactly its lane's offset from getCargoPosition at
        // zero.
        Assert.Equal(RailsManager.Instance.getCargoPosition(Vector3.zero, cargo.line), cargo.shift);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DoubleTapWithAMissileLeftBlowsUpTheCargoAheadFor250Points()
    {
        Game.Start();
        Gm.ScoreCoefficient = 6;
        // Filtering runs before the run starts, so Missions[1] is the level's blow_cargo mission
        // checked below.
        StatisticsManager.Instance.filterByLevel();
        Game.Play();
        GameObject cargo = Cargo(4, 40);
        // With no missile selected, a double tap leaves the cargo 40 ahead intact.
        Game.Do("doubletap", "wait 0.3");
        Assert.False(cargo == null);
        // One addToInventory call is expected to show as 10 on the Rockets label after a short
        // wait.
        InventoryManager.Instance.addToInventory("missile_syringe");
        InventoryManager.Instance.CurrentMissile = "missile_syringe";
        Game.Do("wait 0.1");
        Assert.Equal("10", Game.Label("Rockets"));
        Game.Do("doubletap", "wait 1");
        Assert.True(cargo == null);
        Assert.Equal(9, InventoryManager.Instance.getItem("missile_syringe").amountInInventory);
        Assert.Equal("9", Game.Label("Rockets"));
        // Everything above 6 × distance is the blown cargo's bonus, expected to be 250.
        Assert.InRange(Gm.currentFloatScore - 6 * Gm.distance, 249, 250.01f);
        Assert.Equal("blow_cargo", Missions[1].type);
        Assert.Equal(1, Missions[1].Value);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TutorialCompletesAfterFourSwipesADoubleTapAndTwoTimedSteps()
    {
        Game.Start();
        Assert.True(Gm.tutorialState);
        // With tutorialState set, the play button starts the tutorial with its Hand pointer.
        Game.Do("click handler_playButtonClick");
        Assert.Contains(Host.Objects(), go => go.name == "Hand");
        Assert.Equal(0, TutotialControler.Instance.CurrentStep);
        // The three swipes take it from step 0 to step 2, and right then left bring up the
        // double-tap step.
        Game.Do("swipe up", "swipe down", "swipe down");
        Assert.Equal(2, TutotialControler.Instance.CurrentStep);
        Game.Do("swipe right", "swipe left");
        Assert.Equal("Double tap to launch rockets.", Game.Label("TutorialText"));
        Game.Do("doubletap");
        Assert.Equal("The higher the level, the more points you gain.", Game.Label("TutorialText"));
        // The last two steps are timed: 4 seconds until "Go now!", then one more second before the
        // tutorial closes and play goes on.
        Game.Do("wait 4");
        Assert.Equal("Go now!", Game.Label("TutorialText"));
        Assert.True(Gm.tutorialState);
        Game.Do("wait 1");
        Assert.False(Gm.tutorialState);
        Assert.Null(Game.Label("TutorialText"));
        Assert.True(Gm.IsPlaying);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void MuteFromThePauseWindowSurvivesARestart()
    {
        Game.Start();
        Game.Play();
        Game.Do("click handler_pauseButtonClick");
        Assert.Contains(Host.Objects(), go => go.name == "PausePanel");
        Game.Do("click handler_muteOffClick");
        Assert.True(Gm.isMute);
        Assert.All(Sources(), s => Assert.True(s.mute));
        // Mute is kept across Game.Restart, and the pause window then offers MuteOnButton to
        // unmute.
        Game.Restart();
        Assert.True(Gm.isMute);
        Assert.All(Sources(), s => Assert.True(s.mute));
        Game.Play();
        Game.Do("click handler_pauseButtonClick");
        Assert.Contains(Host.Objects(), go => go.name == "MuteOnButton");
        Game.Do("click handler_muteOnClick");
        Assert.False(Gm.isMute);
        Assert.All(Sources(), s => Assert.False(s.mute));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ThemePlaysOnMutedAfterAVisitToTheStore()
    {
        Game.Start();
        Game.Play();
        // Mutes from the pause window, goes to the menu, then to the store and back, ending in
        // GameScene again.
        Game.Do("click handler_pauseButtonClick", "click handler_muteOffClick", "click handler_menuButtonClick");
        Game.Do("click handler_storeButtonClick", "click handler_menuButtonClick");
        Assert.Equal("GameScene", Application.loadedLevelName);
        Assert.True(AudioController.Instance.themeSource.isPlaying);
        Assert.All(Sources(), s => Assert.True(s.mute));
        Assert.Empty(Host.Exceptions);
    }
}
