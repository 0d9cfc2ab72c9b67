/*
 * Drives the game through Host the way a player would, then checks the visible objects, labels,
 * saved PlayerPrefs and the statics of the scripts. Each test first calls Boot, which wipes the
 * prefs file and writes the prefs it was given. It also resets the statics that outlive a scene
 * load, sends console output into log, and boots the host into the menu. Commands go through Do to
 * Host.Command, so every click, key or touch also runs the frames it causes, and wait counts 0.02
 * s frames.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using OnePF;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Tests that drive the program as a player does.</summary>
public class GameTests
{
    /// <summary>
    /// Console.SetOut in Boot points all output here, so the assertions can look for what the stubs
    /// log: ads, shares and addresses. Output stays redirected after the test ends.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    // Starts the program as a new process would: the given PlayerPrefs and the statics' first values.
    void Boot(params (string key, int value)[] prefs)
    {
        // DeleteAll empties the prefs file before the given pairs are written, so keys from an
        // earlier test cannot leak in.
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in prefs)
            PlayerPrefs.SetInt(key, value);
        // These statics keep their values across scene loads and across tests, so each is set back
        // to the value a fresh process would have.
        MenuScript.isLevelComplete = false;
        StartGame.currentMode = null;
        StartGame.currentlevel = 0;
        StartGame.setting = StartGame.ishelp = StartGame.reward = false;
        InappPurchases.unlock = false;
        // The private static field is set through reflection; if it were renamed, GetField would
        // return null and this line would throw.
        typeof(InappPurchases).GetField("initializeOnce", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        OpenIAB.paid = false;
        Input.acceleration = default;
        // Output is redirected before Host.Boot, so messages logged while the menu starts are
        // captured too.
        Console.SetOut(log);
        Host.Boot();
    }

    static void Do(params string[] commands)
    {
        foreach (var c in commands)
            Host.Command(c);
    }

    static GameObject Find(string name) => Host.Find(name);
    /// <summary>
    /// Shown means active in the hierarchy, so an object whose own flag is on still counts as
    /// hidden under an inactive parent.
    /// </summary>
    static bool Shown(string name) => Find(name).activeInHierarchy;
    static string Label(string name) => Find(name).GetComponent<Text>().text;
    static bool Interactable(int level) => Find("Level" + level).GetComponent<Button>().interactable;
    /// <summary>
    /// Only instantiated copies end in "(Clone)", so the prefabs under the inactive Prefabs holder
    /// are left out. Sorting by z puts the rear-most clone first.
    /// </summary>
    static GameObject[] Clones(string prefix) => Engine.objects.Where(o => o.name.StartsWith(prefix) && o.name.EndsWith("(Clone)")).OrderBy(o => o.transform.position.z).ToArray();

    [Fact]
    public void Boot_LaneOpensTheMenu()
    {
        Boot();
        // Boot's Step keeps running frames through scene loads, so by the time it returns the Lane
        // of the Boot scene is gone and scene 1 is loaded.
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(Shown("MainPanel"));
        Assert.Null(Find("Lane"));
    }

    [Fact]
    public void MenuOpens_WithCoinsSavedBikeAndLevelsUpToTheStoredOne()
    {
        // With levels 3 saved, buttons Level0 to Level3 are expected open and Level4 locked, and
        // bike 2 is the only bike shown.
        Boot(("coins", 1234), ("bike", 2), ("levels", 3));
        Assert.Equal("1234", Label("Coins"));
        Assert.True(Shown("Bike2"));
        Assert.False(Shown("Bike0"));
        Assert.True(Interactable(0) && Interactable(3));
        Assert.False(Interactable(4));
    }

    [Fact]
    public void Garage_WrapsBothWaysAndShowsPriceAndLock()
    {
        Boot(("unlock2", 1));
        Do("click Garage");
        Assert.True(Shown("GaragePanel"));
        Assert.False(Shown("LockPanel"));
        // Previous from bike 0 wraps to 3, whose price 15000 shows with the lock. Three Next
        // clicks then go 3, 0, 1, 2, and bike 2 has no lock because unlock2 was saved.
        Do("click Previous");
        Assert.Equal(3, PlayerPrefs.GetInt("bike"));
        Assert.Equal("15000 $", Label("Price"));
        Assert.True(Shown("LockPanel"));
        Assert.Equal(new[] { "Bike3" }, Engine.objects.Where(o => o.name.StartsWith("Bike") && o.activeSelf).Select(o => o.name));
        Do("click Next", "click Next", "click Next");
        Assert.Equal(2, PlayerPrefs.GetInt("bike"));
        Assert.Equal("10000 $", Label("Price"));
        Assert.False(Shown("LockPanel"));
        Do("click Previous", "click Previous");
        // Two Previous clicks go back to bike 0, which is expected to be unlocked without any
        // saved key.
        Assert.False(Shown("LockPanel"));
        Do("click GarageSelect");
        Assert.True(Shown("MainPanel"));
    }

    [Fact]
    public void BuyBike_TakesThePriceOrShowsNoCoins()
    {
        Boot(("coins", 7000));
        // Bike 1 costs 5000 here: 7000 less 5000 leaves 2000, and bike 1 is saved as unlocked.
        // Bike 2 costs 10000, more than 2000, so NoCoins shows and the coins and unlock2 stay as
        // they were.
        Do("click Garage", "click Next", "click PurchasBike");
        Assert.Equal(2000, PlayerPrefs.GetInt("coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("unlock1"));
        Assert.False(Shown("LockPanel"));
        Do("click Next");
        Assert.True(Shown("LockPanel"));
        Do("click PurchasBike");
        Assert.True(Shown("NoCoins"));
        Assert.Equal(2000, PlayerPrefs.GetInt("coins"));
        Assert.Equal(0, PlayerPrefs.GetInt("unlock2"));
        Do("click close");
        Assert.False(Shown("NoCoins"));
    }

    [Fact]
    public void UnlockTheme_UnlocksNoBikeAndStaysUnlocked()
    {
        Boot(("coins", 60000));
        // The two themes together take all 60000 coins, so a third unlock finds none and shows
        // NoCoins. Buying a theme must not write unlock2, which the garage uses for bike 2.
        Do("click JapanUnlock", "click BeachUnlockbtn");
        Assert.Equal(0, PlayerPrefs.GetInt("coins"));
        Assert.False(Find("JapanLock").activeSelf || Find("BeachLock").activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("unlock2"));
        Do("click JapanUnlock");
        Assert.True(Shown("NoCoins"));
        // A ride and a return to the menu rebuild scene 1 from scratch, so the locks staying
        // hidden shows that the theme unlocks were saved.
        Do("click modes time", "wait 3", "click MainMenu");
        Assert.Equal(1, Application.loadedLevel);
        Assert.False(Find("JapanLock").activeSelf || Find("BeachLock").activeSelf);
    }

    [Fact]
    public void Career_LevelListThenLevelStartsTheRide()
    {
        Boot();
        Do("click Play");
        Assert.True(Shown("GameModes"));
        Do("click modes career");
        Assert.True(Shown("LevelList"));
        Do("click Stageback");
        Assert.True(Shown("GameModes"));
        Assert.False(Shown("LevelList"));
        Do("click Modeback");
        Assert.True(Shown("MainPanel"));
        // Choosing a level shows the Loading canvas, and about 2.5 s later Stage1 is loaded with
        // the mode and level kept in StartGame's statics. An interstitial is requested because no
        // Removeads key is saved.
        Do("click modes career", "click Levels 2");
        Assert.True(Shown("Loading"));
        Do("wait 2.5");
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal("career", StartGame.currentMode);
        Assert.Equal(2, StartGame.currentlevel);
        Assert.Contains("Ads: show interstitial", log.ToString());
    }

    [Fact]
    public void ModeButtons_LoadStage1InThatModeAfterTheDelay()
    {
        // With Removeads saved, no interstitial is logged. Stage1 is not yet loaded after 2.4 s
        // but is after 2.6 s, which brackets the loading delay.
        Boot(("Removeads", 1));
        Do("click modes traffic");
        Assert.True(Shown("Loading"));
        Do("wait 2.4");
        Assert.Equal(1, Application.loadedLevel);
        Do("wait 0.2");
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal("traffic", StartGame.currentMode);
        // MainMenu on the ride returns to scene 1, and ModeFuel there starts a new ride in fuel
        // mode.
        Do("click MainMenu", "click ModeFuel", "wait 2.6");
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal("fuel", StartGame.currentMode);
        Assert.DoesNotContain("Ads: show interstitial", log.ToString());
    }

    [Fact]
    public void Settings_TogglePanelsAndFlags()
    {
        Boot();
        Do("click Setting");
        Assert.True(Shown("Settings"));
        // Music and Sound set their prefs to 0 and swap the On buttons for the Off ones. Turning
        // music off also hides the BGMusic object.
        Do("click Music", "click Sound", "click help");
        Assert.Equal(0, PlayerPrefs.GetInt("MUSIC"));
        Assert.Equal(0, PlayerPrefs.GetInt("SOUND"));
        Assert.True(Shown("MusicOff") && Shown("SoundOff") && Shown("Help"));
        Assert.False(Shown("MusicOn") || Shown("SoundOn") || Shown("BGMusic"));
        // Turning sound back on does not bring back BGMusic while music is still off.
        Do("click Sound");
        Assert.False(Shown("BGMusic"));
        Do("click Music", "click help", "click Setting");
        Assert.Equal(1, PlayerPrefs.GetInt("MUSIC"));
        Assert.True(Find("MusicOn").activeSelf && Shown("BGMusic"));
        Assert.False(Shown("Help") || Shown("Settings"));
    }

    [Fact]
    public void ShareAndLinks_ReachTheDevice()
    {
        Boot();
        // Each link ends in a log line from the SocialNetworks or Application stubs, which the
        // assertions read back.
        Do("click Rate", "click SniperGame", "click BMXGame", "click Policy");
        var text = log.ToString();
        Assert.Contains("Share: BikeRider https://", text);
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.snipergame", text);
        Assert.Contains("id=com.example.cyclegame", text);
        Assert.Contains("OpenURL: https://studio.example/privacy-policy/", text);
    }

    [Fact]
    public void Reward_AsksForARewardedAd()
    {
        Boot();
        // Only the request is checked: the AdsManager stub never completes a rewarded ad.
        Do("click Reward");
        Assert.Contains("Ads: show rewarded ad", log.ToString());
        Assert.True(StartGame.reward);
    }

    [Fact]
    public void QuitPanel_EscapeTogglesNoClosesYesQuits()
    {
        Boot();
        // In the menu, Escape toggles the quit panel and asks for a banner; with the garage open,
        // Escape leaves the panel closed.
        Do("key Escape");
        Assert.True(Shown("QuitPanel"));
        Assert.Contains("Ads: show banner", log.ToString());
        Do("key Escape");
        Assert.False(Shown("QuitPanel"));
        Do("click Garage", "key Escape");
        Assert.False(Shown("QuitPanel"));
        Do("click GarageSelect", "key Escape", "click NoBuuton");
        Assert.False(Shown("QuitPanel"));
        Do("key Escape");
        Assert.True(Shown("QuitPanel"));
        // YesBuuton quits through Application.Quit, which sets Engine.quit.
        Do("click YesBuuton");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void InappPurchases_UnpaidUnlocksNothingPaidUnlocks()
    {
        Boot();
        // The stub answers on the next frame, which the Step after the click runs, so the failure
        // is logged before the command returns.
        Do("click Purchase removeads");
        Assert.Contains("purchaseFailedEvent", log.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("Removeads"));
        Assert.True(Shown("RemoveAds"));
        // The paid flag is read when a purchase starts, so setting it here affects only the
        // purchases that come after it.
        OpenIAB.paid = true;
        Do("click Purchase removeads", "click Purchase unlocklevels");
        Assert.Equal(1, PlayerPrefs.GetInt("Removeads"));
        // Unlocking the levels saves 19, the last level index, which opens Level19.
        Assert.Equal(19, PlayerPrefs.GetInt("levels"));
        Assert.False(Shown("RemoveAds") || Shown("UnlockLevels"));
        Assert.True(Interactable(19));
        // Booting again without clearing the prefs rebuilds the menu from the saved keys, so both
        // offers stay hidden.
        Host.Boot();
        Assert.False(Shown("RemoveAds") || Shown("UnlockLevels"));
    }

    [Fact]
    public void Ride_LaysRoadAndFuelAheadAndCountsTheRide()
    {
        Boot();
        // Patches 2 picks the start patch and the wallpaper. The wait of 3 s covers the loading
        // delay of about 2.5 s and then about half a second of riding.
        Do("click Patches 2", "click modes career", "click Levels 1", "wait 3");
        Assert.True(Shown("Wallpaper2") && Shown("StartPatch2"));
        Assert.False(Shown("Wallpaper0") || Shown("StartPatch0"));
        var bike = Find("Bike").transform;
        var roads = Clones("Road");
        Assert.Equal("Road4(Clone) Road4(Clone) Road4(Clone) Road5(Clone) Road4(Clone) Road4(Clone) Road5(Clone)",
            string.Join(" ", roads.Take(7).Select(r => r.name)));
        // Each road must begin where the one behind it ends: the previous end equals this end less
        // this floor's length, so no gap or overlap appears.
        for (int i = 1; i < roads.Length; i++)
            Assert.Equal(End(roads[i - 1]), End(roads[i]) - roads[i].transform.Find("floor").localScale.z, 3);
        // The first fuel pickup is expected at z 500, and after 20 more seconds the only one left
        // is at 1000.
        Assert.Equal(500, Clones("Fuel").Single().transform.position.z);
        Do("wait 20");
        // Speed climbs 20 KM/H each second, so 200 is reached after 10 s, having covered about 278
        // m at an average of 100 KM/H. The rest of the ride runs at about 55.6 m/s, which places
        // the bike inside this range.
        Assert.InRange(bike.position.z, 612.5f, 887.5f);
        Assert.Equal(new[] { 1000f }, Clones("Fuel").Select(f => f.transform.position.z));
        // Roads behind the bike are expected to be removed, so the rear-most road ends at most 225
        // m behind it.
        Assert.InRange(End(Clones("Road")[0]), bike.position.z - 225, bike.position.z);
        // The bike starts at z 0 heading along z, so ScrCoin, the metres travelled, equals its z,
        // and distCoin is that distance in KM.
        Assert.Equal(bike.position.z, PlayerMovement.ScrCoin, 1);
        Assert.Equal(bike.position.z / 1000, PlayerMovement.distCoin, 3);
        Assert.Equal(200, PlayerMovement.speedCoin);
    }

    /// <summary>
    /// A road's position is its floor's centre, so its far end lies half the floor's length beyond
    /// it.
    /// </summary>
    static float End(GameObject road) => road.transform.position.z + road.transform.Find("floor").localScale.z / 2;

    [Fact]
    public void FuelPickups_OnlyInFuelModeAndOddCareerLevels()
    {
        Boot();
        Do("click modes time", "wait 3");
        Assert.Empty(Clones("Fuel"));
        Do("click MainMenu", "click ModeFuel", "wait 3");
        Assert.Single(Clones("Fuel"));
        Do("click MainMenu", "click modes career", "click Levels 2", "wait 3");
        Assert.Empty(Clones("Fuel"));
    }

    [Fact]
    public void Steering_FollowsTheTilt()
    {
        Boot();
        Do("click modes time", "wait 3");
        var wheel = Find("Wheel").GetComponent<WheelCollider>();
        Do("tilt 0.3", "wait 0.02");
        // 24 is 80 × 0.3, the tilt scaled to a steering angle. The bike's lean and the body's turn
        // are expected as fixed fractions of it.
        Assert.Equal(24, wheel.steerAngle, 3);
        Assert.Equal(9.6f, Find("Bike").transform.localEulerAngles.z, 3);
        Assert.Equal(-1.2f, Find("Body").transform.localEulerAngles.y, 3);
        Do("tilt 0.8", "wait 0.02");
        Assert.Equal(80 * (0.8f + 0.2f * 0.02f / 6), wheel.steerAngle, 3);
        Do("tilt -0.8", "wait 0.02");
        Assert.Equal(-80 * (0.8f + 0.2f * 0.02f / 6), wheel.steerAngle, 3);
    }

    [Fact]
    public void Pause_StopsTimeAndResumesRestartsAndLeaves()
    {
        Boot();
        // Escape during a ride pauses the game: timeScale 0 stops FixedUpdate, so the bike stays
        // put over the following second.
        Do("click modes time", "wait 3", "key Escape");
        float z = Find("Bike").transform.position.z;
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("PauseCanvas"));
        Assert.False(Shown("GameCanvas"));
        Assert.Contains("Ads: show video ad", log.ToString());
        Do("wait 1");
        Assert.Equal(z, Find("Bike").transform.position.z);
        // A second Escape resumes at timeScale 1, and the bike moves again.
        Do("key Escape", "wait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown("GameCanvas") && !Shown("PauseCanvas"));
        Assert.True(Find("Bike").transform.position.z > z);
        // RestartLevel reloads Stage1, so a new bike starts again from z 0, behind where the old
        // one was.
        Do("click RestartLevel");
        Assert.Equal(2, Application.loadedLevel);
        Assert.True(Find("Bike").transform.position.z < z);
        Do("click Next");
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void Crash_ShowsTheTallyTwoSecondsLater()
    {
        Boot(("coins", 100));
        // About 2.5 s of riding leaves the bike far short of the car at z 150, so touch simulates
        // the contacts: two near misses, then the car, which ends the ride.
        Do("click modes time", "wait 5", "touch nearmiss", "touch nearmiss", "touch car");
        Assert.True(Shown("Crash"));
        Assert.False(Shown("Resume"));
        // The tally appears two seconds after the crash: it is hidden at 1.9 s and shown by 2.1 s.
        Do("wait 1.9");
        Assert.False(Shown("GameOverCanvas"));
        Do("wait 0.2");
        Assert.True(Shown("GameOverCanvas"));
        // Speed coins are ten per KM/H of top speed and score coins one per ten metres, both
        // truncated to whole numbers.
        int speed = (int)PlayerMovement.speedCoin * 10, score = (int)PlayerMovement.ScrCoin / 10;
        Assert.Equal(2, PlayerMovement.NearMiss);
        // Two near misses give 40, 20 each, and distance coins are 50 here. With the rest, the
        // total is 90 plus speed and score, and the saved coins rise from 100 by that total.
        Assert.Equal("40", Label("NearMissCoins"));
        Assert.Equal("50", Label("DistanceCoins"));
        Assert.Equal(speed.ToString(), Label("SpeedCoins"));
        Assert.Equal(score.ToString(), Label("ScoreCoins"));
        Assert.Equal((90 + speed + score).ToString(), Label("Total"));
        Assert.Equal(190 + speed + score, PlayerPrefs.GetInt("coins"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void CareerLevelComplete_RaisesLevelsAndNextOpensTheLevelList()
    {
        Boot();
        // Level 1 ends at 2 KM. After about 30 s of riding the bike has covered about 278 + 20 ×
        // 55.6 ≈ 1390 m, still short of it. Fifteen seconds later it is near 2220 m, so the ride
        // has ended and levels has become 2.
        Do("click modes career", "click Levels 1", "wait 2.6", "wait 30");
        Assert.False(PlayerMovement.Isdead);
        Do("wait 15");
        Assert.True(PlayerMovement.Isdead && MenuScript.isLevelComplete);
        Assert.Equal(2, PlayerPrefs.GetInt("levels"));
        Do("wait 2.1");
        // Completing a level is expected to pay 200 distance coins and to add 100 more to the
        // total.
        Assert.Equal("200", Label("DistanceCoins"));
        int speed = (int)PlayerMovement.speedCoin * 10, score = (int)PlayerMovement.ScrCoin / 10;
        Assert.Equal((200 + speed + score + 100).ToString(), Label("Total"));
        // Next after a completed career level opens the level list instead of the main menu, with
        // Level2 open and Level3 still locked.
        Do("click Next");
        Assert.True(Shown("LevelList"));
        Assert.False(Shown("MainCanvas"));
        Assert.True(Interactable(2));
        Assert.False(Interactable(3));
    }

    [Fact]
    public void CareerLevelComplete_NeverLowersLevelsNorPasses19()
    {
        Boot(("levels", 5));
        Do("click modes career", "click Levels 1", "wait 2.6", "wait 45");
        Assert.True(MenuScript.isLevelComplete);
        // A saved levels value of 5 stays 5, because PlayerMovement only raises the key when it is
        // lower.
        Assert.Equal(5, PlayerPrefs.GetInt("levels"));
        Do("click Next", "click Levels 19", "wait 2.6");
        var bike = Find("Bike").GetComponent<PlayerMovement>();
        // With both set to a million, the bike reaches top speed in one frame and covers about 5.6
        // km per frame, so the 20 KM of level 19 pass within a second.
        bike.acceleration = bike.topSpeed = 1e6f;
        Do("wait 1");
        Assert.True(MenuScript.isLevelComplete);
        // The next level would be 20, but PlayerMovement caps it at 19.
        Assert.Equal(19, PlayerPrefs.GetInt("levels"));
    }

    [Fact]
    public void Lane_TurnsAndPushesVehicles()
    {
        Boot();
        // Stage1 is loaded directly, and the Lane added to it with a heading of 90 gets its Start
        // from the next frame.
        Engine.Load(2);
        var lane = new GameObject("Lane");
        lane.transform.localEulerAngles = new Vector3(0, 90, 0);
        lane.AddComponent<Lane>();
        Engine.Frame();
        // In Stage1 the Lane is expected not to load another scene.
        Assert.Equal(2, Application.loadedLevel);
        var car = new GameObject("car") { tag = "Vehicles" };
        var other = new GameObject("tree");
        lane.SendMessage("OnTriggerEnter", car.AddComponent<Collider>());
        lane.SendMessage("OnTriggerEnter", other.AddComponent<Collider>());
        // The car is expected to be turned to 270, opposite the lane's 90, and moved to x 0.4 at z
        // 0, while the untagged tree is left untouched.
        Assert.Equal(270, car.transform.localEulerAngles.y);
        Assert.Equal(0.4f, car.transform.localPosition.x, 3);
        Assert.Equal(0, car.transform.localPosition.z, 3);
        Assert.Equal(default, other.transform.localEulerAngles);
    }
}
