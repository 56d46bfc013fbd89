/*
 * Checks the rules behind the jobs, using the same host commands as the job tests. The level table
 * checks each level's start point, time, sky, lighting, weather, road, military bases and
 * textures. The other tests cover how far finishing unlocks, how many parking steps loading takes,
 * replay at the first level, and whether a snow level changes the terrain that later levels see.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on: the level table, the terrain after a snow level, the unlock chain, the parking step count and the replay step.
/// </summary>
public class RuleTests : Play
{
    /// <summary>
    /// A start point of 0 means the truck stays where the scene put it; a null sky child or road means none.
    /// </summary>
    [Theory]
    [InlineData(2, 2, 200, "DaySky", 1, 1, null, null)]
    [InlineData(7, 4, 180, "RainySky", 1.5f, 0.5f, "Rain", "DirtRoad")]
    [InlineData(12, 1, 180, "NightSky", 0, 0.3f, "HeliLight", "NightRoad")]
    [InlineData(15, 4, 180, "NightSky", 0, 0.3f, "HeliLight", "NightRoad")]
    [InlineData(17, 2, 160, "SnowSky", 1.5f, 1, "Snow", "SnowRoad")]
    [InlineData(25, 0, 0, "DaySky", 1, 1, null, null)]
    public void LevelTable(int level, int startPoint, int time, string sky, float light, float ambient, string weather, string road)
    {
        // After the start click and one second, the timer shows the level's time minus one.
        Level(level);
        Do("click OnStartBtnClick", "wait 1");
        var truck = Find("Truck").transform;
        // A start point of 0 puts the truck at (0, 0, -10), where the scene places it.
        Assert.Equal(startPoint == 0 ? new Vector3(0, 0, -10) : Find("StartPoint" + startPoint).transform.position, truck.position);
        Assert.Equal((time - 1).ToString(), Find("TimeText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal((sky, light, ambient), (RenderSettings.skybox.name, Game().DirLight.intensity, RenderSettings.ambientIntensity));
        Assert.True(weather == null || Active(weather));
        Assert.True(road == null || Game().Road.GetTexture("_MainTex").name == road);
        // Only levels 1 to 20 spawn a military base, so level 25 has none.
        Assert.Equal(level <= 20, Find("MilitaryBaseOne(Clone)") != null || Find("MilitaryBaseTwo(Clone)") != null);
        Assert.True(weather != "Rain" || Game().SoldierMat.GetTexture("_MainTex").name == "SoldierBrown");
        // Snow levels swap the trees to SnowTree and the terrain layers to SnowTexture, in that
        // order.
        Assert.True(weather != "Snow" || Game().Trees.GetTexture("_MainTex").name == "SnowTree"
            && Game().trn.terrainData.splatPrototypes.Select(p => p.texture).SequenceEqual(Game().SnowTexture));
    }

    [Fact]
    public void ASnowLevelLeavesTheTerrainAsItWas()
    {
        // After level 16 and a return to the menu, level 1 must show only Grass, so the terrain is
        // not left changed for later levels.
        Level(16);
        Do("click OnMainMenuClick", "wait 1");
        Level(1);
        Assert.Equal(new[] { "Grass" }, Game().trn.terrainData.splatPrototypes.Select(p => p.texture.name));
    }

    [Theory]
    [InlineData(5, 6, "LevelSixUnlock")]
    [InlineData(19, 20, "LevelTwentyUnlock")]
    [InlineData(20, 20, null)]
    public void FinishingUnlocksTheNextLevel(int level, int next, string key)
    {
        // Finishing level 20 keeps Level at 20 and sets no key, since there is no next level.
        Level(level);
        Do("enter EndPoint");
        Assert.Equal(next, PlayerPrefs.GetInt("Level"));
        Assert.True(key == null || PlayerPrefs.GetString(key) == "T");
    }

    [Fact]
    public void ParkingLoadsOnThe27thStep()
    {
        // Twenty-six steps in the parking base are not enough; the 27th freezes the truck and
        // shows the stop panel.
        Level(1);
        Do("stay ParkingBase1 26");
        Assert.False(Frozen() || Active("StopPanel"));
        Do("stay ParkingBase1 1");
        Assert.True(Frozen() && Active("StopPanel"));
    }

    [Fact]
    public void ReplayAtLevelOneStaysOnLevelOne()
    {
        // Replay at level 1 leaves Level at 1.
        Level(1);
        Do("click OnLevelCompleteReplay");
        Assert.Equal(1, PlayerPrefs.GetInt("Level"));
    }
}
