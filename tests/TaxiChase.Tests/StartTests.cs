using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void GameSceneBootsToTheMainMenuAndThePlayButtonStartsARun()
    {
        Game.Start();
        Assert.Equal("GameScene", Application.loadedLevelName);
        Assert.Null(Game.Label("SplashScreen"));
        Assert.Equal("0", Game.Label("MenuMoney"));
        Assert.Equal("5", Game.Label("MenuLives"));
        Game.Play();
        Game.Do("wait 2");
        Assert.True(GameManager.Instance.CurrentScore > 0);
        Assert.Null(Game.Label("MenuMoney"));
        Assert.Empty(Host.Exceptions);
    }
}
