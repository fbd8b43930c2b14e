/*
 * These tests play both scenes through the engine classes and check the resulting PlayerPrefs,
 * texts, materials, popup scales and console lines. The constructor resets the static state the
 * scenes read: PlayerPrefs, ad fill, the level-selection flag and the quit flag. It then sends
 * console output into a StringWriter that Said searches, and loads the menu with one frame so
 * every Start runs. The helpers tap a button and then run real-time frames, or load gameplay
 * directly by setting main's static selections. Clear and the star-band test skip the drive by
 * setting the time left and calling ShowGameCleared.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scenes through the engine stand-in, from a first launch with fresh PlayerPrefs.
public class GameTests
{
	/// <summary>
	/// xUnit creates a new instance for each test, so each test starts with an empty output.
	/// </summary>
	StringWriter output = new StringWriter();

	public GameTests()
	{
		// Clearing PlayerPrefs before the menu loads makes every test start from a first launch
		// with default data.
		PlayerPrefs.DeleteAll();
		Advertisement.noFill = false;
		controls.showLevelSelection = false;
		Engine.quit = false;
		// Output is redirected before Load, so the lines printed while the menu starts are
		// captured too.
		Console.SetOut(output);
		Scenes.Register();
		Engine.Load("menu");
		Engine.Frame();
	}

	/// <summary>
	/// Searches everything printed so far, so it can't tell the order of lines or which step
	/// printed one.
	/// </summary>
	bool Said(string line) => output.ToString().Contains(line);
	/// <summary>
	/// One frame carries the tap, and the rest of the time lets tweens run. A popup, for example,
	/// scales in over 0.25 seconds.
	/// </summary>
	static void Tap(string name, float seconds) { Engine.Tap(name); Engine.Run(seconds); }
	static bool Active(string name) => GameObject.Find(name) != null;
	static string Text(string name) => GameObject.Find(name).GetComponent<TextMesh>().text;
	static string Material(string name) => GameObject.Find(name).GetComponent<Renderer>().material.name;
	/// <summary>
	/// Only a popup fully scaled to 1 counts; one still mid-tween does not.
	/// </summary>
	static bool Shown(string popup) => GameObject.Find(popup).transform.localScale.x == 1;
	static controls Controls => GameObject.Find("controlsUI").GetComponent<controls>();

	static void ToLevels()
	{
		Tap("btnPlay", 1.8f);
		Tap("btngotolevels", 1.5f);
	}

	static gameplay Play(int level, int car = 0)
	{
		// The selections are static and set before Load, so the gameplay scripts read them when
		// they start during the frame that follows.
		main.selectedLevel = level;
		main.selectedCar = car;
		Engine.Load("gameplay");
		Engine.Frame();
		return GameObject.Find("gameplay").GetComponent<gameplay>();
	}

	// Plays until the clock runs, then drives onto the finish.
	static void DriveToFinish(int level = 0)
	{
		Play(level);
		while (!Controls.stopWatch.IsRunning) Engine.Frame();
		Scenes.Drive();
		Engine.Run(0.5f);
	}

	// Clears level 0 with 10 seconds left (3 stars) from a star total.
	static void Clear(int car, int totalStars)
	{
		// Resetting the saved count to 0 means any stars earned count as an improvement, and
		// totalstars is set directly.
		CommonFunctions.changeGameDictionary("level0star", "0");
		PlayerPrefs.SetInt("totalstars", totalStars);
		var game = Play(0, car);
		// Controls.Update would recompute the time left on the next frame, but ShowGameCleared is
		// called before any frame runs.
		Controls.tsTimeLeft = TimeSpan.FromSeconds(10);
		game.ShowGameCleared();
	}

	[Fact]
	public void Launch_SavesDefaultsAndShowsTotalsSoundSignInAndBanner()
	{
		Assert.Equal("no", PlayerPrefs.GetString("level0locked"));
		Assert.Equal("yes", PlayerPrefs.GetString("level1locked"));
		Assert.Equal("yes", PlayerPrefs.GetString("monstertruck1locked"));
		Assert.Equal("0", Text("tmTotalScore"));
		Assert.Equal("0", Text("tmTotalStar"));
		Assert.Equal("matsoundon", Material("btnSound/img"));
		// Authentication fails because PlayGamesPlatform.Authenticate here answers false.
		Assert.True(Said("Play Games activated") && Said("Authentication failed"));
		Assert.True(Said("ads initialised") && Said("ad banner"));
	}

	[Fact]
	public void LaterLaunch_KeepsSavedProgressAndSound()
	{
		// These values are written after the constructor's launch, so the menu is loaded again to
		// read them.
		PlayerPrefs.SetInt("cash", 500);
		PlayerPrefs.SetString("level3locked", "no");
		PlayerPrefs.SetInt("GameSound", 0);
		Engine.Load("menu");
		Engine.Frame();
		Assert.Equal("500", Text("tmTotalScore"));
		Assert.Equal("no", CommonFunctions.getGameDictionaryData("level3locked"));
		Assert.Equal("yes", CommonFunctions.getGameDictionaryData("level4locked"));
		Assert.Equal("matsoundoff", Material("btnSound/img"));
		Assert.Equal(0, AudioListener.volume);
	}

	[Fact]
	public void SoundButton_TogglesSoundIconAndSetting()
	{
		Tap("btnSound", 0.1f);
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("matsoundoff", Material("btnSound/img"));
		Assert.Equal(0, PlayerPrefs.GetInt("GameSound"));
		Tap("btnSound", 0.1f);
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal("matsoundon", Material("btnSound/img"));
		Assert.Equal(1, PlayerPrefs.GetInt("GameSound"));
	}

	[Fact]
	public void Trucks_BrowseToTheEnds_LockedOnesShowStarsNeeded()
	{
		// Trucks 1 to 4 need 40, 100, 160 and 200 stars, so with 12 stars each one shows as
		// locked. The previous and next buttons are hidden at the two ends.
		PlayerPrefs.SetInt("totalstars", 12);
		Tap("btnPlay", 1.8f);
		Assert.True(Active("vehicleUI") && Active("btngotolevels"));
		Assert.Equal("12", Text("tmTotalStartTruckSel"));
		Assert.False(Active("btnprevvehicle"));
		int[] needed = { 40, 100, 160, 200 };
		foreach (int stars in needed)
		{
			Tap("btnnextvehicle", 0.9f);
			Assert.False(Active("btngotolevels"));
			Assert.Equal(stars.ToString(), Text("starsneeded"));
		}
		Assert.False(Active("btnnextvehicle"));
		Tap("btnbacktomenu", 1.5f);
		Assert.True(Active("menuUI") && !Active("vehicleUI"));
	}

	[Fact]
	public void Levels_PageToTheEnds_ShowLocksAndSavePage()
	{
		ToLevels();
		Assert.True(Active("0/unlock") && !Active("0/lock") && Active("1/lock"));
		Assert.False(Active("btnprevLevel"));
		var marker = GameObject.Find("pagemarker").transform;
		// Pages 1 to 5 follow page 0. After each step the saved page and the marker's x match that
		// page's dot.
		for (int page = 1; page < 6; page++)
		{
			Tap("btnnextLevel", 0.8f);
			Assert.Equal(page, PlayerPrefs.GetInt("currPage"));
			Assert.Equal(GameObject.Find("page" + page).transform.localPosition.x, marker.localPosition.x);
		}
		Assert.False(Active("btnnextLevel"));
		Tap("btnprevLevel", 0.8f);
		Assert.Equal(4, PlayerPrefs.GetInt("currPage"));
		Tap("btnbacktoTrucks", 1f);
		Assert.True(Active("vehicleUI") && !Active("levelUI"));
	}

	[Fact]
	public void Play_LockedLevelOpensUnlockPopup_OpenLevelLoadsGameplay()
	{
		ToLevels();
		// At first launch only level 0 is open, so tapping level 5 opens the unlock popup.
		Tap("5", 0.5f);
		Assert.True(Shown("popupunlocklevel"));
		Tap("btnvideono", 0.5f);
		Assert.False(Shown("popupunlocklevel"));
		Tap("0", 0.5f);
		Assert.True(Said("popupLoading scaled in") && Active("gameplay"));
		Assert.Equal("LEVEL: 1", Text("CamUI/txt_Level"));
		Assert.True(Active("player0"));
	}

	[Fact]
	public void UnlockByVideo_OpensAndSavesTheLevel()
	{
		ToLevels();
		Tap("5", 0.5f);
		Tap("btnvideoyes", 0.5f);
		Assert.True(Said("ad video"));
		Assert.Equal("no", PlayerPrefs.GetString("level5locked"));
		Assert.True(Active("5/unlock"));
	}

	[Fact]
	public void NoAdReady_ShowsNoAdsPopup()
	{
		Advertisement.noFill = true;
		Tap("btnMoreGames", 0.5f);
		Assert.True(Shown("popupNoAds"));
		Tap("btnnoadsback", 0.5f);
		Assert.False(Shown("popupNoAds"));
		ToLevels();
		Tap("5", 0.5f);
		Tap("btnvideoyes", 0.5f);
		Assert.True(Shown("popupNoAds") && !Shown("popupunlocklevel"));
		Assert.Equal("yes", PlayerPrefs.GetString("level5locked"));
	}

	[Fact]
	public void MoreGames_ShowsAnAd()
	{
		Tap("btnMoreGames", 0.5f);
		Assert.True(Said("ad video"));
		Assert.False(Shown("popupNoAds"));
	}

	[Fact]
	public void LeaderBoard_AsksPlayGamesForHighScores()
	{
		Tap("btnLeaderBoard", 0.1f);
		Assert.True(Said("Play Games leaderboard " + CommonFunctions.HighScoresId));
	}

	[Fact]
	public void Rate_OpensTheStorePage()
	{
		Tap("btnRate", 0.1f);
		Assert.True(Said("open URL https://play.google.com/store/apps/details?id=com.example.app"));
	}

	[Fact]
	public void Escape_OpensExitPopup_NoClosesIt_YesQuits()
	{
		// A held key lasts for one frame only, so it is set again before each run.
		Engine.heldKey = KeyCode.Escape;
		Engine.Run(0.5f);
		Assert.True(Shown("popupExit"));
		// While the exit popup is open, the menu buttons don't act, so the menu stays shown.
		Tap("btnPlay", 0.1f);
		Assert.True(Active("menuUI"));
		Tap("btnexitno", 0.5f);
		Assert.False(Shown("popupExit"));
		Engine.heldKey = KeyCode.Escape;
		Engine.Run(0.5f);
		Tap("btnexityes", 0.5f);
		Assert.True(Engine.quit && Said("quit"));
	}

	[Fact]
	public void LevelStart_ShowsLevelAndTruck_CountsDownThenStartsTheClock()
	{
		Play(0);
		Assert.Equal("LEVEL: 1", Text("CamUI/txt_Level"));
		Assert.True(Active("level1") && Active("player0") && Active("Forest"));
		Assert.Equal(GameObject.Find("level1/endpos").transform.position.x, GameObject.Find("finish").transform.position.x);
		Assert.False(Controls.stopWatch.IsRunning);
		// Five seconds covers the start countdown with its four lights.
		Engine.Run(5f);
		Assert.True(Enumerable.Range(0, 4).All(i => GameObject.Find("lightboard1/light" + i).GetComponent<Renderer>().enabled));
		Assert.True(Said("sound auLighBeep") && Said("sound player0"));
		Assert.True(Camera.main.GetComponent<WorkShopCamera>().enabled);
		Assert.True(Shown("Allbtn") && Controls.stopWatch.IsRunning);
		// The default level time is 60000 ms. Once the clock has run a moment, whole seconds round
		// down to 59.
		Assert.Equal("00:59", Text("txtTime"));
	}

	[Fact]
	public void LevelCleared_GivesStarsAndCash_OpensNextLevel()
	{
		DriveToFinish();
		// The extra time lets the cleared popup and its stars scale in.
		Engine.Run(2.5f);
		Assert.Equal("3", PlayerPrefs.GetString("level0star"));
		Assert.Equal(3, PlayerPrefs.GetInt("totalstars"));
		// Three stars give 300 cash, 100 per star, as the star-band test also shows.
		Assert.Equal(300, PlayerPrefs.GetInt("cash"));
		Assert.Equal("no", PlayerPrefs.GetString("level1locked"));
		Assert.Equal("Score\n300", Text("popuplevelcleared/lblScore"));
		Assert.Equal("Level finished time\n00:00", Text("popuplevelcleared/lblTime"));
		Assert.True(Shown("popuplevelcleared") && GameObject.Find("stary2").transform.localScale.x > 1);
		// The score report fails because PlayGamesPlatform.ReportScore here answers false.
		Assert.True(Said("Failed to report score") && Said("sound auWinSound") && Said("ad interstitial"));
		Tap("btnLChome", 0.6f);
		Assert.Equal("300", Text("tmTotalScore"));
		Assert.Equal("3", Text("tmTotalStar"));
		var level = GameObject.Find("Main Camera").GetComponent<main>().levels[0].transform;
		Assert.Equal("matYellowstar", level.FindChild("star2").GetComponent<Renderer>().material.name);
	}

	[Fact]
	public void StarBands_ByWholeSecondsLeft_SaveOnlyABetterCount()
	{
		(double seconds, int stars, int cash, int saved)[] steps =
			{ (1.9, 0, 0, 0), (2, 1, 100, 1), (4.9, 1, 100, 1), (5, 2, 200, 2), (9.9, 2, 200, 2), (10, 3, 300, 3), (2, 1, 100, 3) };
		int cash = 0;
		foreach (var step in steps)
		{
			var game = Play(0);
			Controls.tsTimeLeft = TimeSpan.FromSeconds(step.seconds);
			game.ShowGameCleared();
			cash += step.cash;
			Assert.Equal(step.stars, game.cntStars);
			Assert.Equal(cash, PlayerPrefs.GetInt("cash"));
			Assert.Equal(step.saved.ToString(), PlayerPrefs.GetString("level0star"));
			Assert.Equal(step.saved, PlayerPrefs.GetInt("totalstars"));
		}
	}

	[Fact]
	public void TruckUnlock_OpensNextTruckAndShowsItsName()
	{
		// 37 saved stars plus 3 for clearing gives 40, the first truck's threshold.
		PlayerPrefs.SetInt("totalstars", 37);
		DriveToFinish();
		Assert.Equal("no", CommonFunctions.getGameDictionaryData("monstertruck1locked"));
		Assert.Equal("no", PlayerPrefs.GetString("monstertruck1locked"));
		Assert.Contains("MONSTER TRUCK 2", Text("tmUnlockTruckMsg"));
		Assert.True(Shown("popupunlocktruck") && !Shown("popuplevelcleared"));
		Tap("btnUnlockTruckYes", 0.5f);
		Assert.True(Shown("popuplevelcleared"));
	}

	[Fact]
	public void TruckUnlock_AtEachThreshold_OnlyWhileDrivingThePreviousTruck()
	{
		int[] needed = { 40, 100, 160, 200 };
		for (int truck = 1; truck < 5; truck++)
		{
			string key = "monstertruck" + truck + "locked";
			// Take truck 1 as an example. With 36 stars, clearing with truck 0 gives 39, and truck
			// 1 stays locked. With 37 and truck 1 itself, the total reaches 40, but the truck
			// stays locked. With 37 and truck 0, it unlocks. The same holds for each later
			// threshold.
			Clear(truck - 1, needed[truck - 1] - 4);
			Assert.Equal("yes", CommonFunctions.getGameDictionaryData(key));
			Clear(truck, needed[truck - 1] - 3);
			Assert.Equal("yes", CommonFunctions.getGameDictionaryData(key));
			Clear(truck - 1, needed[truck - 1] - 3);
			Assert.Equal("no", CommonFunctions.getGameDictionaryData(key));
		}
	}

	[Fact]
	public void GameOver_WhenTimeRunsOut_ShowsFailedPopupSoundAndAd()
	{
		// A 1000 ms level time runs out one second after the countdown, well within 6.8 seconds.
		CommonFunctions.changeGameDictionary("level0time", "1000");
		Play(0);
		Engine.Run(6.8f);
		Assert.True(GameObject.Find("aubg").GetComponent<AudioSource>().mute);
		Assert.True(Shown("popuplevelfailed") && !Shown("popuplevelcleared"));
		Assert.Equal("Time - 00:00", Text("popuplevelfailed/lblTime"));
		Assert.Equal("TotalScore - 0", Text("popuplevelfailed/lblTotalscore"));
		// The game-over sound and the ad come a few seconds after the failed popup.
		Engine.Run(3f);
		Assert.True(Said("sound auGameOverSound") && Said("ad interstitial"));
		Tap("btnLFhome", 0.6f);
		Assert.True(Active("menuUI"));
	}

	[Fact]
	public void ResultButtons_NextLoadsTheNextLevel()
	{
		DriveToFinish();
		Tap("btnLCNext", 0.6f);
		Assert.Equal(1, main.selectedLevel);
		Assert.Equal("LEVEL: 2", Text("CamUI/txt_Level"));
		Assert.True(Active("level2"));
	}

	[Fact]
	public void LastLevel_NextShowsGameEnd_WhoseButtonsRateAndOpenLevels()
	{
		// Index 71 is the last of the 72 levels. Next then keeps selectedLevel at 71 and shows the
		// game-end popup instead of loading a level.
		var game = Play(71);
		Controls.tsTimeLeft = TimeSpan.FromSeconds(10);
		game.ShowGameCleared();
		Engine.Run(0.5f);
		Tap("btnLCNext", 0.5f);
		Assert.Equal(71, main.selectedLevel);
		Assert.True(Shown("popupgameend") && !Shown("popuplevelcleared"));
		Tap("btnGERateus", 0.1f);
		Assert.True(Said("open URL https://play.google.com/store/apps/details?id=com.example.trucksapp"));
		Tap("btnGELevel", 1.5f);
		Assert.True(Active("levelUI") && !Active("menuUI"));
	}

	[Fact]
	public void Scenery_AndSkybox_ByBandOfTwelve()
	{
		string[] sceneries = { "Forest", "Port", "Desert", "Rocky_desert", "Beach", "Railway" };
		// Level indexes in bands of twelve pick the scenery: 0–11 Forest, 12–23 Port, 24–35
		// Desert, 36–47 Beach, 48–59 Railway and 60–71 Rocky_desert. The skies are sky0, sky1,
		// sky2, sky1, sky2 and sky3 in that order.
		foreach (var (level, scenery, sky) in new[] { (11, "Forest", "sky0"), (12, "Port", "sky1"), (24, "Desert", "sky2"),
			(36, "Beach", "sky1"), (48, "Railway", "sky2"), (60, "Rocky_desert", "sky3"), (71, "Rocky_desert", "sky3") })
		{
			Play(level);
			// Exactly one scenery object is active, the one expected for the band.
			Assert.Equal(new[] { scenery }, sceneries.Where(Active));
			Assert.Equal(sky, RenderSettings.skybox.name);
			// The finish is moved to the x position of the chosen level's endpos.
			Assert.Equal(GameObject.Find("level" + (level + 1) + "/endpos").transform.position.x, GameObject.Find("finish").transform.position.x);
		}
	}
}
