using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    [Fact]
    public void ShotThatKillsTheEnemyWinsTheLevelWithThreeStarsAndSavesThem()
    {
        PlayNormal(1);
        Shoot(1.8f, -3);

        Assert.True(Find("ResultPanel") != null);
        Assert.Equal(3, Save.normalLevelData[1][0]);
        Assert.Equal(0, Save.normalLevelData[1][1]);
        Assert.Equal(3, Save.totalStars);
        Assert.Equal(30, Save.coinNum);
        Assert.Equal(2, MrGameController.currentLevelId);
    }
}
