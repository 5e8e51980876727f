/*
 * Pins down the numeric rules under the menu and race flows. These cover the 25-level mission
 * table, the level cap, timer formatting, and the gating of the rate prompt and Next button. They
 * also cover the pads toggle and the counters for drift, speed, destruction and snowfall. Each
 * test starts from an empty save and picks its level by button index, whose remainder by five
 * selects the mission type.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests : Play
{
    [Fact]
    public void LevelTable_CyclesMissionsWithGrowingTargets()
    {
        // SelectLevel works here on all 25 buttons even with nothing saved, so the whole table can
        // be read from one menu.
        Menu();
        int[][] goals =
        {
            new[] { 1, 2, 3, 4, 5 },
            new[] { 600, 1000, 1500, 2000, 2500 },
            new[] { 10, 15, 20, 25, 30 },
            new[] { 3, 6, 10, 15, 20 },
            new[] { 4, 6, 8, 10, 12 },
        };
        // The type is types[level % 5], and the target is goals[level % 5][level / 5], read from
        // the LevelInfo field for that type: 0 distance, 1 drift, 2 air time, 3 speed, 4
        // destruction. Level 13, for example, is type 3 with goals[3][2] = 10 and a 400-second
        // clock.
        int[] types = { 1, 0, 2, 3, 4 };
        for (int level = 0; level < 25; level++)
        {
            Do("MainMenu.SelectLevel " + level);
            int type = LevelInfo.levelType;
            int[] set = { LevelInfo.distanceToTravel, LevelInfo.driftCount, LevelInfo.airTime, LevelInfo.speedTime, LevelInfo.distriction };
            Assert.Equal(types[level % 5], type);
            Assert.Equal(goals[level % 5][level / 5], set[type]);
            // Only button 3 and buttons 12 and up get 400 seconds; the rest get 300.
            Assert.Equal(level == 3 || level >= 12 ? 400 : 300, LevelInfo.levelTime);
        }
    }

    [Fact]
    public void MenuLevel_StopsAt25()
    {
        // At 25, both ways of raising the level leave it at 25.
        Menu(25);
        Do("MainMenu.IncreamentLevel", "MainMenu.UnlockSkipLevel");
        Assert.Equal(25, PlayerPrefs.GetInt("Level"));
    }

    [Theory]
    [InlineData(7, 7)]
    [InlineData(20, 20)]
    public void RaceWin_AdvancesOnlyTheHighestLevelBelow20(int saved, int after)
    {
        // Winning level 5 with 7 saved leaves 7 unchanged, and winning level 20 with 20 saved does
        // not raise it. Ten hits meet the largest goal used, button 19's destruction target
        // goals[4][3] = 10, and earning is 200 either way.
        Race(saved == 20 ? 19 : 4, 0, saved);
        Do("hit", "hit", "hit", "hit", "hit", "hit", "hit", "hit", "hit", "hit", "wait 0.1");
        Assert.Equal("LevelComplete", PlayerPrefs.GetString("GameOver"));
        Assert.Equal((after, 200), (PlayerPrefs.GetInt("Level"), PlayerPrefs.GetInt("Earning")));
    }

    [Fact]
    public void Timer_ShowsMinutesThenSeconds()
    {
        Race(0);
        var manager = Find<GameManager>();
        // The 300-second clock shows 4:59 just after the start; 250 seconds later 49 remain, and
        // the display switches to seconds alone.
        Assert.Equal("4:59", manager.timeText.text);
        Game.Run(250);
        Assert.Equal("49 Sec", manager.timeText.text);
    }

    [Theory]
    [InlineData(11, 0, true)]
    [InlineData(12, 0, false)]
    [InlineData(15, 1, false)]
    public void RatePrompt_OnlyAtListedLevelsWhileNotRated(int level, int rate, bool shown)
    {
        // Level 11 shows the prompt while Rate is 0; level 12 does not, and with Rate 1 it is not
        // shown at level 15 either.
        PlayerPrefs.SetInt("Rate", rate);
        Assert.Equal(shown, Results(level).rateNowPanel.activeSelf);
    }

    [Theory]
    [InlineData(15, true)]
    [InlineData(25, false)]
    public void Results_NextButtonBelow20_CompletePanelAbove(int level, bool next)
    {
        // At level 15 Next is shown and leads to the menu; at level 25 it is hidden, and pressing
        // it leaves the results scene in place.
        GameOver over = Results(level);
        Assert.True(over.levelComplete.activeSelf);
        Assert.Equal(next, over.nextButton.activeSelf);
        Do("GameOver.NextBtnFun", "wait 0.1");
        Assert.Equal(next ? "Menu" : "GameOver", Scene);
    }

    [Fact]
    public void Pause_FlipsPads_OtherValuesStay()
    {
        Race(0);
        // Each pause-and-resume pair flips pads between 0 and 1, while a value outside those two
        // is left as is.
        Do("GameManager.PauseGame", "GameManager.PauseGame");
        Assert.Equal(1, PlayerPrefs.GetInt("pads"));
        Do("GameManager.PauseGame", "GameManager.PauseGame");
        Assert.Equal(0, PlayerPrefs.GetInt("pads"));
        PlayerPrefs.SetInt("pads", 2);
        Do("GameManager.PauseGame");
        Assert.Equal(2, PlayerPrefs.GetInt("pads"));
    }

    [Fact]
    public void Drift_BanksAt99AndRestartsAt2()
    {
        // Button 5 is the drift mission, with goal 2. A gentle turn for 9.8 s banks nothing, while
        // a brief hard turn followed by straightening banks one drift and sets driftValue to 2.
        SUVStatePattern car = Race(5);
        Do("drive 0 10", "wait 9.8");
        Assert.Equal(0, car.driftCount);
        Do("drive 0 100", "wait 0.02", "drive 0 0", "wait 0.1");
        Assert.Equal(1, car.driftCount);
        Assert.Equal(2, car.driftValue);
        Assert.Equal("1", Find<GameManager>().DriftCountText.text);
    }

    [Fact]
    public void Speed_Above100KmhCounts_DroppingBelowResets()
    {
        // Button 8 is a speed mission. Input 30 reaches the super state with particles playing and
        // speedTime counting; dropping to 20 returns to normal and clears speedTime.
        SUVStatePattern car = Race(8);
        Do("drive 30", "wait 1");
        Assert.Same(car.superState, car.currentState);
        Assert.True(car.speedParticle.isPlaying);
        Assert.True(car.speedTime > 0.5f);
        Do("drive 20", "wait 0.1");
        Assert.Same(car.normalState, car.currentState);
        Assert.Equal(0, car.speedTime);
        Assert.False(car.speedParticle.isPlaying);
    }

    [Fact]
    public void DestructionBox_CountsOnce()
    {
        // A second collision message to an already-hit box adds nothing and the box is
        // deactivated, yet the next real hit still counts and four boxes are still found.
        SUVStatePattern car = Race(9);
        var box = Find<DestructionBox>();
        Do("hit");
        box.gameObject.SendMessage("OnCollisionEnter", new Collision(car.GetComponentInChildren<Collider>()));
        Assert.Equal(1, car.distructionCount);
        Assert.False(box.gameObject.activeSelf);
        Do("hit");
        Assert.Equal(2, car.distructionCount);
        Assert.Equal(4, Object.FindObjectsOfType(typeof(DestructionBox)).Length);
    }

    [Fact]
    public void Snowfall_FollowsTheCar()
    {
        // After driving, the snowfall matches the car's x and z but keeps its starting height.
        SUVStatePattern car = Race(1);
        Transform snowfall = Find<GameManager>().Snowfall;
        float height = snowfall.position.y;
        Do("drive 10 5", "wait 1");
        Assert.Equal((car.transform.position.x, height, car.transform.position.z), (snowfall.position.x, snowfall.position.y, snowfall.position.z));
    }
}
