/*
 * Checks each player-facing job end to end, going from an empty save through the splash, menu,
 * race and results scenes. Each test reaches its starting point through the shared Menu, Race or
 * Results helpers and then issues text commands through Do. It then reads back scene names, panel
 * states, PlayerPrefs and LevelInfo. Printed captures console output so that ad requests, toasts
 * and opened links can be asserted. A level button index is one less than its level number, so a
 * saved Level 3 unlocks button 2.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of JOBS.md, each from the splash through the example's scenes.</summary>
public class JobTests : Play
{
    /// <summary>
    /// A button counts as locked while its second child is active; the first child holds the
    /// BubbleFast highlight that later tests check.
    /// </summary>
    static bool Locked(MainMenu menu, int button) { return menu.levelHolder[button].transform.GetChild(1).gameObject.activeSelf; }

    [Fact]
    public void Launch_WaitsThenLoadsMenu_ClearingSavedKeys()
    {
        // The Level key is set after the constructor's wipe, so its absence at the end can only
        // come from starting with true.
        PlayerPrefs.SetInt("Level", 5);
        Game.Start(true);
        // The splash is still up at 0.7 s and gone by 1.0 s, which brackets the moment the menu
        // scene loads.
        Game.Run(0.7f);
        Assert.Equal("Splash", Scene);
        Game.Run(0.3f);
        Assert.Equal("Menu", Scene);
        Assert.False(PlayerPrefs.HasKey("Level"));
    }

    [Fact]
    public void MenuOpens_UnlocksAndHighlightsSavedLevel()
    {
        PlayerPrefs.SetInt("Level", 3);
        // Starting with false, unlike the launch test, lets the saved Level 3 survive into the
        // menu.
        Game.Start(false);
        Game.Run(0.7f);
        // Slowing time during the splash checks that opening the menu puts timeScale back to 1.
        Time.timeScale = 0.5f;
        Game.Run(0.5f);
        var menu = Find<MainMenu>();
        Assert.Equal(1, Time.timeScale);
        // Saved Level 3 maps to button index 2, which is unlocked and highlighted, while index 3
        // (level 4) stays locked.
        Assert.False(Locked(menu, 2));
        Assert.True(menu.levelHolder[2].transform.GetChild(0).GetComponent<BubbleFast>().enabled);
        Assert.True(Locked(menu, 3));
    }

    [Fact]
    public void LetsStart_ShowsLoadingThenLevelSelection()
    {
        MainMenu menu = Menu(3);
        // LetsStart asks for an ad, hides the garage and shows nativePlay and Loading at once; the
        // level list replaces Loading only after about two seconds.
        Assert.Contains("MainMenu_Ads", Printed("MainMenu.LetsStart"));
        Assert.False(menu.garage.activeSelf);
        Assert.True(menu.nativePlay.activeSelf);
        Assert.True(menu.Loading.activeSelf);
        Game.Run(2.1f);
        Assert.False(menu.Loading.activeSelf);
        Assert.True(menu.LevelSelection.activeSelf);
        Assert.True(menu.levelHolder[1].interactable);
        // Buttons 0 to 2 are open for saved Level 3, and index 3 is the first locked one.
        Assert.False(Locked(menu, 0) || Locked(menu, 1) || Locked(menu, 2));
        Assert.True(Locked(menu, 3));
    }

    [Fact]
    public void Garage_ShowsSelectedCarAndEarning()
    {
        // The saved Earning is read when the garage opens and appears as plain text in
        // RCCCarChange.
        PlayerPrefs.SetInt("Earning", 150);
        MainMenu menu = Menu();
        // After the wait the garage shows car 0 by default, with the nativePlay view hidden.
        Do("MainMenu.VehicleSelect", "wait 1");
        Assert.True(menu.VehicleSelection.activeSelf && menu.garage.activeSelf);
        Assert.False(menu.nativePlay.activeSelf);
        Assert.True(menu.Cars[0].activeSelf);
        Assert.False(menu.Cars[1].activeSelf);
        Assert.Equal("150", Find<RCCCarChange>().earningText.text);
    }

    [Fact]
    public void SelectMode_UncoversChosenEnvironment()
    {
        MainMenu menu = Menu();
        // Picking mode 0 and then mode 2 leaves only the last choice uncovered, so cover 0 is
        // active again and envType ends at 2.
        Do("MainMenu.LetsStart", "wait 2.1", "MainMenu.SelectMode 0", "MainMenu.SelectMode 2");
        Assert.Equal(new[] { true, true, false }, menu.blacks.Select(b => b.activeSelf));
        Assert.Equal(2, LevelInfo.envType);
    }

    [Fact]
    public void SelectLevel_MovesHighlightTypesMessageAndSetsLevel()
    {
        MainMenu menu = Menu(5);
        // After 0.25 s of typing, only the first three characters of message 3 are shown; three
        // more seconds complete the text.
        Do("MainMenu.LetsStart", "wait 2.1", "MainMenu.SelectLevel 0", "MainMenu.SelectLevel 3", "wait 0.25");
        Text text = menu.MissionText.GetComponent<Text>();
        Assert.Equal(menu.message[3].Substring(0, 3), text.text);
        Game.Run(3);
        Assert.Equal(menu.message[3], text.text);
        // Choosing button 3 moves the highlight off button 0.
        Assert.False(menu.levelHolder[0].transform.GetChild(0).GetComponent<BubbleFast>().enabled);
        Assert.True(menu.levelHolder[3].transform.GetChild(0).GetComponent<BubbleFast>().enabled);
        // Button 3 gives level 4 (index plus one), mission type 3 with a speed target of 3, and a
        // 400-second clock, matching the table checked in RuleTests.
        Assert.Equal((4, 3, 3, 400f), (LevelInfo.currentlevel, LevelInfo.levelType, LevelInfo.speedTime, LevelInfo.levelTime));
    }

    [Fact]
    public void Play_PromptsWithoutLevel_ElseLoadsRace()
    {
        MainMenu menu = Menu();
        // Pressing Play before any level is picked shows the prompt in message 25 and keeps the
        // menu scene.
        Do("MainMenu.LetsStart", "wait 2.1", "MainMenu.Play", "wait 3");
        Assert.Equal(menu.message[25], menu.MissionText.GetComponent<Text>().text);
        Assert.Equal("Menu", Scene);
        // Once a level is chosen, Play shows Loading and the race scene ATMP is up within 0.1 s.
        Do("MainMenu.SelectLevel 0", "MainMenu.Play");
        Assert.True(menu.Loading.activeSelf);
        Game.Run(0.1f);
        Assert.Equal("ATMP", Scene);
    }

    [Fact]
    public void Settings_FollowAndAreShownAgain()
    {
        Menu();
        var settings = Find<GameSettingsManager>();
        // Index 1 is chosen for sound, music and controls. Sound and music at 1 mean muted, so
        // both audio sources are off and 1 is saved for each.
        Do("GameSettingsManager.CheckSound 1", "GameSettingsManager.CheckMusic 1", "GameSettingsManager.SetQuality 2", "GameSettingsManager.ControlSettings 1");
        Assert.True(settings.soundImage[1].gameObject.activeSelf && settings.MusicImage[1].gameObject.activeSelf);
        Assert.False(settings.soundImage[0].gameObject.activeSelf || settings.soundAudioSource.enabled || settings.musicAudioSource.enabled);
        Assert.Equal(new[] { false, false, true }, settings.qualitySettings.Select(m => m.gameObject.activeSelf));
        Assert.Equal(new[] { false, true, false }, settings.controlImages.Select(m => m.gameObject.activeSelf));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal((1, 1, 2, 1), (PlayerPrefs.GetInt("Sound"), PlayerPrefs.GetInt("Music"), PlayerPrefs.GetInt("Quality"), PlayerPrefs.GetInt("Controls")));

        // The panel is closed, Sound is changed in PlayerPrefs, and the panel is reopened. This
        // shows that settingButton rereads the saved values: Sound 0 turns the sound image and
        // source back on, while Music keeps 1.
        Do("qualitysetting.settingcross");
        PlayerPrefs.SetInt("Sound", 0);
        Do("qualitysetting.settingButton");
        Assert.True(settings.soundImage[0].gameObject.activeSelf && settings.soundAudioSource.enabled);
        Assert.False(settings.soundImage[1].gameObject.activeSelf);
        Assert.True(settings.MusicImage[1].gameObject.activeSelf);
    }

    [Fact]
    public void QualityPanel_OpensOnFirstRunAndSetsLevels()
    {
        MainMenu menu = Menu();
        var quality = Find<qualitysetting>();
        // With nothing saved, the quality panel is already open when the menu shows.
        Assert.True(menu.qualityPanel.activeSelf);
        // High maps to quality level 6 and Low to 2, and Low also turns HDR off on the main
        // camera.
        Do("qualitysetting.QualityHigh");
        Assert.Equal(6, QualitySettings.GetQualityLevel());
        Assert.True(quality.highimage.activeSelf);
        Do("qualitysetting.QualityLow");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.True(quality.lowimage.activeSelf && !quality.highimage.activeSelf);
        Assert.False(Camera.main.allowHDR);
        Do("qualitysetting.settingcross");
        Assert.False(menu.qualityPanel.activeSelf);
        // StartQuality and CrossQuality reopen and close the same panel from the menu.
        Do("MainMenu.StartQuality");
        Assert.True(menu.qualityPanel.activeSelf);
        Do("MainMenu.CrossQuality");
        Assert.False(menu.qualityPanel.activeSelf);

        // The constructor runs only once per test, so this second start keeps what the first run
        // saved, and the panel stays closed.
        menu = Menu();
        Assert.False(menu.qualityPanel.activeSelf);
    }

    [Fact]
    public void Skip_RaisesAndUnlocksLevel()
    {
        MainMenu menu = Menu(2);
        // YesSkipThisLevel opens the skip dialog and records SkipLevel 1 but does not yet raise
        // Level.
        Do("MainMenu.SkipButton", "MainMenu.YesSkipThisLevel");
        Assert.True(menu.SkipDialog.activeSelf);
        Assert.Equal((1, 2), (PlayerPrefs.GetInt("SkipLevel"), PlayerPrefs.GetInt("Level")));
        // The level rises to 3 only once UnlockSkipLevel runs, which also unlocks button 2 and
        // closes the dialog.
        Do("MainMenu.UnlockSkipLevel");
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
        Assert.False(Locked(menu, 2) || menu.SkipDialog.activeSelf);
        // IncreamentLevel is a second way to raise the level by one, here from 3 to 4.
        Do("MainMenu.SkipButton", "MainMenu.IncreamentLevel");
        Assert.Equal(4, PlayerPrefs.GetInt("Level"));
        Assert.False(Locked(menu, 3) || menu.SkipDialog.activeSelf);
        Do("MainMenu.SkipButton", "MainMenu.NoSkip");
        Assert.False(menu.SkipDialog.activeSelf);
    }

    [Fact]
    public void FreeCash_ToastsOffline_AsksAdOnline_AddsEarning()
    {
        Menu();
        // Pressing the button counts one FreeCashAdds use.
        Do("MainMenu.FreeCashButton");
        Assert.Equal(1, PlayerPrefs.GetInt("FreeCashAdds"));
        // While offline, as set by the constructor, OnFreecash only prints a toast; the online
        // command before the second call makes it print an ad request instead.
        Assert.Contains("Toast: No Internet Connection", Printed("MainMenu.OnFreecash"));
        Assert.Contains("Ad: FreeCash", Printed("online", "MainMenu.OnFreecash"));
        // Earnings add up across calls, so 100 plus 100 gives 200, and the garage text follows.
        Do("MainMenu.IncreamentEarning 100", "MainMenu.IncreamentEarning 100");
        Assert.Equal(200, PlayerPrefs.GetInt("Earning"));
        Assert.Equal("200", Find<RCCCarChange>().earningText.text);
    }

    [Fact]
    public void StoreAndLinks_OpenUrls_PurchaseStaysUnpaid()
    {
        Menu();
        // More, OnMore and RateUs each open a URL, so the marker appears three times; the store
        // page uses the app's own identifier.
        string printed = Printed("MainMenu.More", "MainMenu.OnMore", "MainMenu.RateUs", "MainMenu.OnPurchased coins");
        Assert.Equal(3, printed.Split("Open URL: ").Length - 1);
        Assert.Contains("market://details?id=" + Application.identifier, printed);
        // A coins purchase prints that it was not paid and leaves no Purchasing key.
        Assert.Contains("coins: not paid", printed);
        Assert.False(PlayerPrefs.HasKey("Purchasing"));
    }

    [Fact]
    public void RaceStarts_InChosenEnvironmentWithMission()
    {
        // The mode index (2) chooses the environment, its particles, fog, light tint, effect
        // colour and spawn point; the level button (4) chooses the mission text and the four
        // boxes.
        SUVStatePattern car = Race(4, 2);
        var manager = Find<GameManager>();
        Assert.Equal(new[] { false, false, true }, manager.Enviornments.Select(e => e.activeSelf));
        Assert.True(manager.enviornmentParticles[2].activeSelf);
        Assert.Equal(0.003f, RenderSettings.fogDensity);
        Assert.Equal(0xCF / 255f, GameObject.FindGameObjectWithTag("MainLight").GetComponent<Light>().color.g);
        Assert.True(manager.GetComponentInChildren<AudioSource>().isPlaying);
        // The car starts at the spawn point of the chosen mode.
        Assert.Equal(manager.spawnPoints[2].position.x, car.transform.position.x);
        Assert.Equal(("Distruct", manager.MissionString[4]), (manager.missionText.text, manager.MissionDetail.text));
        Assert.All(EffectsManager.Instance.effects[0].GetComponentsInChildren<ParticleSystem>(), p => Assert.Equal(manager.effectColor[2], p.startColor));
        Assert.Equal(4, Object.FindObjectsOfType(typeof(DestructionBox)).Length);
    }

    /// <summary>
    /// Each row pairs a button with the first-column goal of its mission type from the level table
    /// (drift 1, distance 600, air time 10, speed 3, destruction 4), followed by the player
    /// commands that meet it.
    /// </summary>
    [Theory]
    [InlineData(0, 1, "drive 0 10", "wait 10.5")]
    [InlineData(1, 600, "drive 30", "wait 20.5")]
    [InlineData(2, 10, "jump", "wait 10.5", "land")]
    [InlineData(3, 3, "drive 30", "wait 3.5")]
    [InlineData(4, 4, "hit", "hit", "hit", "hit")]
    public void Missions_AreWonByPlaying(int button, int goal, params string[] commands)
    {
        Race(button);
        // The mission counter starts at zero over the goal.
        Assert.Equal("0/" + goal, Find<GameManager>().MissionText.text);
        Do(commands);
        // Only the format is checked because the reached count may pass the goal; the clock must
        // also have moved off 5:00.
        Assert.Matches(@"^\d+/" + goal + "$", Find<GameManager>().MissionText.text);
        Assert.NotEqual("5:00", Find<GameManager>().timeText.text);
        // The results scene follows three seconds after the win.
        Game.Run(3);
        Assert.Equal(("GameOver", "LevelComplete"), (Scene, PlayerPrefs.GetString("GameOver")));
    }

    [Fact]
    public void Jump_FliesTiltsAndLandsWithReward()
    {
        SUVStatePattern car = Race(2);
        // Tilting in the air feeds the angular velocity; comparing the ToString text avoids an
        // exact float comparison.
        Do("jump", "tilt 0.5 0.2", "wait 1");
        Assert.Same(car.airBorn, car.currentState);
        Assert.False(car.carControl.enabled || car.grounded);
        Assert.Equal(new Vector3(0.6f, 1.5f, 0).ToString(), car.CarRigidbody.angularVelocity.ToString());
        // Landing returns the car to the normal state, restores control, pays 50, and plays
        // effects 0 and 2 but not 1.
        Do("land", "wait 0.1");
        Assert.Same(car.normalState, car.currentState);
        Assert.True(car.carControl.enabled);
        Assert.Equal(50, PlayerPrefs.GetInt("Earning"));
        Assert.Equal(new[] { true, false, true }, EffectsManager.Instance.effects.Select(e => e.GetComponent<ParticleSystem>().isPlaying));
    }

    [Fact]
    public void RaceEnds_WinSavesProgress_TimeOutCrashes()
    {
        Race(4);
        // With no Level saved, winning the level-5 destruction race stores Level 2, Earning 200,
        // and 299 seconds left from its 300-second clock.
        Do("hit", "hit", "hit", "hit", "wait 0.1");
        Assert.Equal((2, 200, 299, "LevelComplete"), (PlayerPrefs.GetInt("Level"), PlayerPrefs.GetInt("Earning"), PlayerPrefs.GetInt("Time"), PlayerPrefs.GetString("GameOver")));
        // The race scene stays for two more seconds, and the results scene is up by the third.
        Game.Run(2);
        Assert.Equal("ATMP", Scene);
        Game.Run(1);
        Assert.Equal("GameOver", Scene);

        Race(0);
        // Running past the 300-second clock of button 0 ends the race as a Crash with no time
        // left, and the results then disable Next.
        Game.Run(301);
        Assert.Equal(("Crash", 0), (PlayerPrefs.GetString("GameOver"), PlayerPrefs.GetInt("Time")));
        Game.Run(3);
        var over = Find<GameOver>();
        Assert.True(over.crash.activeSelf);
        Assert.False(over.levelComplete.activeSelf || over.nextButton.GetComponent<Button>().interactable);
    }

    [Fact]
    public void Pause_TogglesAndLeaves()
    {
        Race(0);
        var manager = Find<GameManager>();
        AudioSource music = manager.GetComponentInChildren<AudioSource>();
        // Pausing prints an ad request, opens the panel, slows time to 0.1 and lowers the music to
        // 0.08; a second press undoes all three.
        Assert.Contains("PauseMenuAds", Printed("GameManager.PauseGame"));
        Assert.True(manager.PausePanel.activeSelf);
        Assert.Equal((0.1f, 0.08f), (Time.timeScale, music.volume));
        Do("GameManager.PauseGame");
        Assert.False(manager.PausePanel.activeSelf);
        Assert.Equal((1f, 0.4f), (Time.timeScale, music.volume));

        Do("GameManager.PauseGame");
        // Pausing left timeScale at 0.1, so Restart must set it back to 1 itself; the reloaded
        // scene then holds a new GameManager.
        Assert.Contains("Pause_RestartAds", Printed("GameManager.Restart"));
        Assert.True(manager.Loading.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Game.Run(0.1f);
        Assert.Equal("ATMP", Scene);
        Assert.NotSame(manager, Find<GameManager>());
        // Home from the pause panel prints its own ad request and loads the menu.
        Assert.Contains("Pause_HomeAds", Printed("GameManager.Menu", "wait 0.1"));
        Assert.Equal("Menu", Scene);
    }

    /// <summary>
    /// Sound and music save 0 for on, so each source is enabled exactly when its value is 0;
    /// Graphics 0, 1 and 2 give soft, no and hard shadows.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 1, LightShadows.None)]
    [InlineData(0, 1, 0, LightShadows.Soft)]
    [InlineData(0, 0, 2, LightShadows.Hard)]
    public void InRaceSettings_FollowSavedValues(int sound, int music, int graphics, LightShadows shadows)
    {
        // These are saved before Race so that the race scene reads them as it loads.
        PlayerPrefs.SetInt("Sound", sound);
        PlayerPrefs.SetInt("Music", music);
        PlayerPrefs.SetInt("Graphics", graphics);
        Race(0);
        var check = Find<CheckQualitySettingsOnGamePlay>();
        Assert.Equal((sound == 0, music == 0), (check.soundSource.GetComponent<AudioSource>().enabled, check.musicSource.GetComponent<AudioSource>().enabled));
        Assert.Equal(shadows, check.directionalLight.shadows);
    }

    [Fact]
    public void Results_ShowOutcomeAndLeadOn()
    {
        // The 200 earned in the race is added to the saved total, so 1000 plus 200 gives 1200.
        PlayerPrefs.SetInt("TotalEarning", 1000);
        GameOver over = Results(5);
        // Level 5 is one of the levels that shows the rate prompt while Rate is unset.
        Assert.True(over.levelComplete.activeSelf && over.nextButton.activeSelf && over.rateNowPanel.activeSelf);
        Assert.False(over.crash.activeSelf);
        Assert.Equal((" 299 Sec", " $200", 1200), (over.timeTxt.text, over.totalEarningTxt.text, PlayerPrefs.GetInt("TotalEarning")));
        Do("GameOver.RateNow_No");
        Assert.False(over.rateNowPanel.activeSelf);
        // Rating now opens the store and stores Rate 1.
        Assert.Contains("market://", Printed("GameOver.RateNow_Yes"));
        Assert.Equal(1, PlayerPrefs.GetInt("Rate"));
        Assert.Contains("GameOver_NextAds", Printed("GameOver.NextBtnFun", "wait 0.1"));
        Assert.Equal("Menu", Scene);
    }

    [Theory]
    [InlineData("GameOver.RestartBtnFun", "ATMP")]
    [InlineData("GameOver.HomeBtnFun", "Menu")]
    public void Results_ButtonsLoadTheirScenes(string button, string scene)
    {
        // Level 8 is saved before the win; Restart then reloads the race scene and Home loads the
        // menu, each within 0.1 s.
        Results(8);
        Do(button, "wait 0.1");
        Assert.Equal(scene, Scene);
    }
}
