/*
 * Drives the game end to end through the Play helper. Each test starts from a fresh engine and
 * feeds it scripted commands such as pref, wait, touch, tap, key, press and show. It then checks
 * scene objects, PlayerPrefs keys, UI texts and printed lines. Menu puts the game on the menu
 * first, and StartRun goes on into a run with the tutorial off. Hold and Ahead move the balloon
 * directly and step frames, so collisions and scoring happen without real play. Play.Game,
 * Play.Balloon and GameEvents.instance are read afresh after each restart, because a reload
 * replaces those singletons and references taken earlier go stale.
 */
using System;
using System.Linq;
using HyperStore;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>One test for each job the game offers, played through the example's scene and commands.</summary>
public class JobTests
{
	[Fact]
	public void MainMenuShowsTheSavedBalloonCoinsAndBestScore()
	{
		using Play play = new Play();
		// The prefs are written before anything loads. After 0.4 s the game is still NotReady, and
		// the menu only appears after a further 0.2 s.
		play.Run("pref PLAYER 009Rock", "pref Coins 150", "pref BestNormalScore 42", "wait 0.4");
		Assert.Equal(GameState.NotReady, Play.Game._gameState);
		// The show command prints a description of the scene, and these assertions match fragments
		// of that text, so they depend on its wording and number format.
		string menu = play.Run("wait 0.2", "show");
		Assert.Contains("state MainMenu", menu);
		Assert.Contains("balloon 009Rock at (0.00, -1.30)", menu);
		Assert.Contains("coinsText \"C150\"", menu);
		Assert.Contains("bestScoreText \"42m\"", menu);
		Assert.Contains("SlotMachineAlert", menu);
		Assert.Contains("PatchPopUp", menu);
		// Loading the menu with 009Rock selected stores a count of one under that balloon's name
		// followed by _Count.
		Assert.Equal(1, PlayerPrefs.GetInt("009Rock_Count"));
		// The sky is one of two sprites, so either is accepted instead of relying on a particular
		// random choice.
		Assert.Contains(Play.Game.SkyMaterial1.sprite.name, new[] { "ForestSky1", "CitySky1" });
	}

	[Fact]
	public void HoldingTheRopeStartsTheTutorialThenTheRun()
	{
		using Play play = new Play();
		play.Menu();
		// Menu does not set TutorialDisabled, so holding the rope for 0.3 s and releasing it
		// enters the tutorial rather than the run.
		play.Run("touch 360 800", "wait 0.3", "release");
		Assert.Equal(GameState.Tutorial, Play.Game._gameState);
		Assert.False(Play.Shown("mainMenuUI"));
		Assert.True(Play.Shown("String"));
		// Taps at x 600 and x 100 fall on either side of the rope's touch point at x 360. Three
		// alternating taps keep the tutorial going, and the fourth tap, below, moves the state to
		// Game.
		play.Run("tap 600 640", "tap 100 640", "tap 600 640", "wait 0.1");
		Assert.Equal(GameState.Tutorial, Play.Game._gameState);
		play.Run("tap 100 640", "wait 0.1");
		Assert.Equal(GameState.Game, Play.Game._gameState);
		// Gravity is 1 once the run proper begins, and at least one background from bgPrefabs1 is
		// live as a clone.
		Assert.Equal(1f, Play.Balloon.GetComponent<Rigidbody2D>().gravityScale);
		Assert.Contains(Play.Game.bgPrefabs1, bg => GameObject.Find(bg.name + "(Clone)") != null);

		// Ending the tutorial and then reloading must leave isTutorial false in the new
		// GameManager.
		play.Run("press GameManager EndTutorial", "press GameManager Restart", "wait 1");
		Assert.False(Play.Game.isTutorial);
	}

	[Fact]
	public void TapsBlowTheBalloonAndTheCameraFollows()
	{
		using Play play = new Play();
		play.StartRun();
		Vector2 before = Play.Balloon.GetComponent<Rigidbody2D>().velocity;
		// A tap at x 100 raises both velocity components, so the balloon is pushed up and to the
		// right. It also prints a Blow sound and spawns an Air effect.
		play.Run("tap 100 640");
		Vector2 after = Play.Balloon.GetComponent<Rigidbody2D>().velocity;
		Assert.True(after.x > before.x && after.y > before.y);
		Assert.Contains(" Blow", play.Run("show"));
		Assert.True(Play.Shown("Air(Clone)"));
		// The left key must lower the horizontal velocity below its value just after the tap.
		play.Run("key left");
		Assert.True(Play.Balloon.GetComponent<Rigidbody2D>().velocity.x < after.x);

		// After several taps the camera's y matches the balloon's to one decimal place and has
		// risen above zero, so the camera follows upward.
		play.Run("tap 100 640", "wait 0.1", "tap 600 640", "wait 0.1", "tap 100 640");
		Assert.Equal(Play.Balloon.transform.position.y, Camera.main.transform.position.y, 1);
		Assert.True(Camera.main.transform.position.y > 0);
	}

	[Fact]
	public void HeightScoresMetresWithAchievements()
	{
		using Play play = new Play();
		play.StartRun();
		// Two taps with short waits lift the balloon, so the score goes above zero and scoreText
		// shows it with an m suffix.
		play.Run("tap 100 640", "wait 0.2", "tap 600 640", "wait 0.2");
		Assert.True(Play.Game.score > 0);
		Assert.Equal(Play.Game.score + "m", Play.Text("scoreText"));

		// The score is set to 49 and the balloon raised 3 units. One frame later the score reads
		// exactly 50, and reaching 50 m stores ACHIEVEMENT_Takeoff as 1.
		Play.Game.score = 49;
		Play.Balloon.transform.position += new Vector3(0, 3, 0);
		Engine.Frame();
		Assert.Equal(50, Play.Game.score);
		Assert.Equal(1, PlayerPrefs.GetInt("ACHIEVEMENT_Takeoff"));
	}

	[Fact]
	public void SpaceBeginsAt450Metres()
	{
		using Play play = new Play();
		play.StartRun();
		// Starting at 449 m, a 3-unit climb crosses 450 m. That turns space on, shows
		// TransitionScreen and reskins the bird to SpaceBird.
		Play.Game.score = 449;
		play.Hold(Play.Balloon.transform.position + new Vector3(0, 3, 0));
		Assert.True(Play.Game.isSpaceEnabled);
		Assert.True(Play.Shown("TransitionScreen"));
		Assert.Equal("SpaceBird", ReskinModule.instance.BirdAnimator.name);
		// Gravity is zeroed so the balloon does not fall during the 24.1 s wait, after which the
		// level texture must be SpaceLevel.
		Play.Balloon.GetComponent<Rigidbody2D>().gravityScale = 0;
		play.Run("wait 24.1");
		Assert.Equal("SpaceLevel", Play.Game.LevelMaterial.GetTexture("_MainTex").name);
		bool seen = false;
		// Climbs one unit per step, for at most 200 steps, until the transition screen's
		// screen-space y lies between 0 and Screen.height. This proves the camera reaches it, and
		// the sky then shows SpaceParallax.
		for (int i = 0; i < 200 && !seen; i++)
		{
			play.Hold(Play.Balloon.transform.position + new Vector3(0, 1, 0));
			float y = Camera.main.WorldToScreenPoint(Play.Game.TransitionScreen.transform.position).y;
			seen = y >= 0 && y <= Screen.height;
		}
		Assert.True(seen);
		Assert.Equal("SpaceParallax", Play.Game.SkyMaterial1.sprite.name);
	}

	[Fact]
	public void ACoinAddsOneAndShines()
	{
		using Play play = new Play();
		// Ahead climbs until an enabled Coin collider is more than 2 units above the balloon, and
		// Hold then places the balloon on it. The 40 coins become 41, shown as C41, and the coin's
		// animator enters Shine while the Coin sound follows GameMusic.
		play.StartRun("pref Coins 40");
		GameObject coin = play.Ahead("Coin");
		play.Hold(coin.transform.position);
		Assert.Equal(41, Play.Game.coins);
		Assert.Equal("C41", Play.Text("coinsText"));
		Assert.True(coin.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Shine"));
		Assert.Contains("sounds: GameMusic, Coin", play.Run("show"));
	}

	[Fact]
	public void SpikesExplodeTheBalloonAndTheRunEnds()
	{
		using Play play = new Play();
		play.StartRun();
		// Counts the chunks under Obstacles and then climbs 12 units, so the count must grow as
		// the balloon rises.
		int levels = GameObject.Find("Obstacles").transform.childCount;
		play.Hold(Play.Balloon.transform.position + new Vector3(0, 12, 0));
		Assert.True(GameObject.Find("Obstacles").transform.childCount > levels);
		GameObject spikes = play.Ahead("Spikes");
		// Touching spikes sets die at once and stores the Spikes death counter as 1. One second
		// later the state is GameOver.
		play.Hold(spikes.transform.position);
		Assert.True(Play.Balloon.die);
		Assert.Equal(1, PlayerPrefs.GetInt("Spikes"));
		play.Run("wait 1");
		Assert.Equal(GameState.GameOver, Play.Game._gameState);
	}

	[Fact]
	public void PayingCoinsContinuesTheRun()
	{
		using Play play = new Play();
		play.StartRun("pref Coins 100");
		// A score of 10 m with 100 coins qualifies for a continue, and the panel shows a cost of
		// 30 coins.
		Play.Game.score = 10;
		play.Hold(play.Ahead("Dart").transform.position);
		// The height at the hit is kept to check that the balloon stays at the point of death
		// while the continue panel is up.
		float hit = Play.Balloon.transform.position.y;
		play.Run("wait 1");
		Assert.True(Play.Shown("_continuePanel"));
		Assert.Equal(hit, Play.Balloon.transform.position.y, 3);
		Assert.Equal("C 30", Play.Text("_continueCoins"));

		// Paying takes 30 of the 100 coins, leaving 70. It revives the balloon, makes it
		// invincible with its sprite at alpha 0.2, and leaves no chunk directly under Obstacles
		// within 5 units of the balloon's height.
		play.Run("press GameManager ContinueFromThisPointPlayer");
		Assert.Equal(70, PlayerPrefs.GetInt("Coins"));
		Assert.False(Play.Balloon.die);
		Assert.True(Play.Balloon._invincible);
		Assert.Equal(0.2f, Play.Balloon.GetComponent<SpriteRenderer>().color.a, 2);
		Assert.DoesNotContain(GameObject.Find("Obstacles").GetComponentsInChildren<Transform>(), t => Math.Abs(t.position.y - Play.Balloon.transform.position.y) < 5 && t.parent != null && t.parent.name == "Obstacles");
		float vx = Play.Balloon.GetComponent<Rigidbody2D>().velocity.x;
		// Taps still push the balloon while it is invincible. After ten rounds of 0.3 s plus a
		// tap, about three seconds, the invincibility has worn off.
		play.Run("tap 100 640");
		Assert.True(Play.Balloon.GetComponent<Rigidbody2D>().velocity.x > vx);
		for (int i = 0; i < 10; i++)
			play.Run("wait 0.3", "tap 100 640");
		Assert.False(Play.Balloon._invincible);
	}

	[Fact]
	public void GameOverSavesTheBestScoreAndShowsTheEndPanel()
	{
		using Play play = new Play();
		// GameCount 2 becomes 3 when this run ends.
		play.StartRun("pref GameCount 2");
		// Ahead climbs before the fall into Void Left, which can add metres, so the score is only
		// required to be at least 160. The saved BestNormalScore and the end panel must show that
		// final score, and HARD_MODE_POP gets written.
		Play.Game.score = 160;
		play.Hold(play.Ahead("Void Left").transform.position);
		play.Run("wait 1.5");
		Assert.True(Play.Game.score >= 160);
		Assert.Equal(Play.Game.score, PlayerPrefs.GetInt("BestNormalScore"));
		Assert.Equal(Play.Game.score + "m", Play.Text("bestScoreTextEG"));
		Assert.Equal(3, PlayerPrefs.GetInt("GameCount"));
		Assert.True(Play.Shown("endGameUI"));
		Assert.True(PlayerPrefs.HasKey("HARD_MODE_POP"));
	}

	[Fact]
	public void RestartReloadsKeepingSavedDataAndCommands()
	{
		using Play play = new Play();
		play.StartRun("pref Coins 77");
		GameManager first = Play.Game;
		// A command set on DataHolder before the restart survives the reload and opens the second
		// present panel on the menu.
		DataHolder.instance.SetCommand("CMD_SANTAPRESENT", "048FatNick");
		play.Run("pause", "press GameManager Restart", "wait 1");
		// Unity's overloaded == makes the destroyed old GameManager compare equal to null, while
		// Play.Game returns the new instance.
		Assert.True(first == null);
		Assert.Equal(GameState.MainMenu, Play.Game._gameState);
		Assert.NotNull(Play.Game);
		Assert.Equal("C77", Play.Text("coinsText"));
		Assert.True(Play.Shown("_presentPanel2"));
	}

	[Fact]
	public void HardModeHasItsOwnUIAndBestScore()
	{
		using Play play = new Play();
		// Hard mode shows BestScore (12) and normal mode shows BestNormalScore (34). Each mode
		// switch needs a restart before the menu reflects it.
		play.Menu("pref BestScore 12", "pref BestNormalScore 34");
		play.Run("press GameManager SetModeHard", "press GameManager Restart", "wait 1");
		Assert.False(Play.Game.EasyMode);
		Assert.True(Play.Shown("HardModeLabel"));
		Assert.Equal("HardBoard", Play.Game.GameOverBoard.sprite.name);
		Assert.Equal("12m", Play.Text("bestScoreText"));
		play.Run("press GameManager SetModeNormal", "press GameManager Restart", "wait 1");
		Assert.Equal("34m", Play.Text("bestScoreText"));
		Assert.False(Play.Shown("HardModeLabel"));
	}

	[Fact]
	public void SettingsAreSavedShownAndHeard()
	{
		using Play play = new Play();
		play.Menu();
		// With both FX and MUSIC toggled, no sound plays: the sounds line printed by show is empty
		// on the menu, after a reload and after starting a run with a tap.
		play.Run("press SettingsManager ToggleSwapFX", "press SettingsManager ToggleSwapMusic", "press SettingsManager ToggleSwapController", "press SettingsManager ToogleNotifications", "press SettingsManager ToogleFriendMarks");
		Assert.Equal(1, PlayerPrefs.GetInt("FX"));
		Assert.Equal(1, PlayerPrefs.GetInt("MUSIC"));
		Assert.Equal(0, PlayerPrefs.GetInt("PlayerDirection"));
		Assert.Equal(1, PlayerPrefs.GetInt("CanNotify"));
		Assert.Contains("sounds: \n", play.Run("show").Replace("\r", ""));
		string shown = play.Run("pref FRIEND_SCORES 1", "press GameManager Restart", "wait 1", "show");
		Assert.Contains("bttMusic [Off], bttFx [Off], bttControls [OnControls], bttNotifs [OnControls], bttFriends [OnControls]", shown);
		Assert.Contains("sounds: \n", shown.Replace("\r", ""));
		play.Run("pref TutorialDisabled 1", "touch 360 800", "wait 0.3", "release", "tap 100 640");
		Assert.Contains("sounds: \n", play.Run("show").Replace("\r", ""));
	}

	/// <summary>A store that takes the payment: only the tests have one.</summary>
	class PaidStore : HyperStoreManager
	{
		/// <summary>
		/// Calls the success callback at once with a new Product for the id, so every purchase
		/// completes without a real store.
		/// </summary>
		public override void BuyProductID(string productId) { successCall(new Product(productId)); }
	}

	[Fact]
	public void PurchasesReachTheStore()
	{
		using Play play = new Play();
		play.Menu();
		// The scene's own store prints not paid and unlocks nothing, but the restore-purchases
		// request still reaches it.
		string unpaid = play.Run("press CharacterSelectionController SelectIAP com.example.balloons.supercoin", "press RestorePurchasesManager TryPurchase", "press SettingsManager CallRestorePurchases");
		Assert.Contains("BuyProductID com.example.balloons.supercoin -> not paid", unpaid);
		Assert.Contains("RestorePurchases", unpaid);
		Assert.False(PlayerPrefs.HasKey("999SUPER COIN"));

		// The store singleton is replaced with PaidStore and given the scene's product ids. The
		// first TryPurchase reuses the supercoin selection made earlier, and the second follows a
		// new selection, so both balloons unlock.
		HyperStoreManager.instance = GameObject.Find("Singletons").AddComponent<PaidStore>();
		HyperStoreManager.instance.productIds = Scene.ProductIds;
		play.Run("press RestorePurchasesManager TryPurchase", "press CharacterSelectionController SelectIAP com.example.balloons.goldengifty", "press RestorePurchasesManager TryPurchase");
		Assert.Equal(1, PlayerPrefs.GetInt("999SUPER COIN"));
		Assert.Equal(1, PlayerPrefs.GetInt("996GOLDEN GIFTY"));
	}

	[Fact]
	public void GiftyComesAfterThreeGamesAndGivesTheOldBalloonBack()
	{
		using Play play = new Play();
		// GameCount 3 is enough for the first-Gifty banner to show on the menu.
		play.Menu("pref GameCount 3", "pref PLAYER 009Rock");
		Assert.True(Play.Shown("FirstGiftyBanner"));
		// Starting the Gifty event with the tutorial off switches the chunk type to Gifty and the
		// balloon to 998Gifty. It begins a first display (hasBFD) and sets the next Gifty date in
		// the future.
		play.Run("pref TutorialDisabled 1", "press GameEvents FirstGiftyEvent", "wait 1");
		Assert.True(Play.Game.isGifty);
		Assert.Equal(eChunkType.Gifty, LevelManager.instance._chunkType);
		Assert.Equal("998Gifty", Play.Balloon._skinName);
		Assert.True(Play.Game.hasBFD);
		Assert.True(GameEvents.instance.GetGiftyDate() > DateTime.Now);

		// After the display ends and a run starts, the first chunk is Gifty Coins. Ten seconds
		// later the run is over and PLAYER is back to 009Rock.
		play.Run("press GameManager EndBFD", "touch 360 800", "wait 0.3", "release", "wait 0.3");
		Assert.Equal("Gifty Coins(Clone)", GameObject.Find("Obstacles").transform.GetChild(0).name);
		play.Run("wait 10");
		Assert.Equal(GameState.GameOver, Play.Game._gameState);
		Assert.Equal("009Rock", PlayerPrefs.GetString("PLAYER"));
		play.Run("press GameManager Restart", "wait 1.5");
		// After a restart the countdown reads 00:mm:ss, so the next Gifty is less than an hour
		// away.
		Assert.Matches(@"^00:\d\d:\d\d$", Play.Text("GiftyCountDown"));

		// Moving GiftyDate one second into the past makes Gifty available on the next load.
		DateEvents.UpdateDatePair("GiftyDate", DateTime.Now.AddSeconds(-1));
		play.Run("press GameManager Restart", "wait 1.5");
		Assert.True(GameEvents.instance.isGiftyAvailable);
	}

	[Fact]
	public void NotificationsAreAskedScheduledAndCancelled()
	{
		using Play play = new Play();
		play.Menu("pref GameCount 5");
		// With GameCount 5, the AskNotif command shows the ask window after the reload, and
		// granting permission closes it and stores CanNotify 1.
		DataHolder.instance.SetCommand("AskNotif", "Ask");
		play.Run("press GameManager Restart", "wait 1");
		Assert.True(Play.Shown("AskNotificationsWindow"));
		play.Run("press GameEvents SetNotificationPermission true");
		Assert.False(Play.Shown("AskNotificationsWindow"));
		Assert.Equal(1, PlayerPrefs.GetInt("CanNotify"));
		DateEvents.UpdateDatePair("GiftyDate", DateTime.Now.AddHours(1));
		// With permission granted and a Gifty date an hour ahead, pausing schedules a reminder and
		// resuming cancels all reminders. Once notifications are toggled off, pausing schedules
		// nothing.
		Assert.Contains("Notifications: scheduled \"The Balloons: Gifty is waiting for you!\"", play.Run("pause"));
		Assert.Contains("Notifications: cancel all", play.Run("resume"));
		play.Run("press SettingsManager ToogleNotifications");
		Assert.DoesNotContain("scheduled", play.Run("pause"));
	}

	[Fact]
	public void APresentUnlocksARandomBalloon()
	{
		using Play play = new Play();
		play.Menu("pref PLAYER 001Magenta");
		// Opening a present picks one of three balloons and stores it as unlocked under its
		// upper-case name. The previous balloon is kept in OLDPLAYER, and a first display starts.
		play.Run("press GameManager ShowPresentPanel");
		Assert.True(Play.Shown("_presentPanel"));
		play.Run("press GameManager OpenPresent", "wait 1");
		string won = Play.Balloon._skinName;
		Assert.Contains(won, new[] { "012Bee", "017Unicorn", "048FatNick" });
		Assert.Equal(1, PlayerPrefs.GetInt(won.ToUpper()));
		Assert.Equal("001Magenta", PlayerPrefs.GetString("OLDPLAYER"));
		Assert.True(Play.Game.hasBFD);
		play.Run("press GameManager EndBFD");
		Assert.True(Play.Shown("_presentPanel2"));
		// The Santa event gives 048FatNick, and ending its display again brings up the second
		// present panel.
		play.Run("press GameManager HideSecondPresentPanel", "press GameEvents FirstSantaEvent", "wait 1");
		Assert.Equal("048FatNick", Play.Balloon._skinName);
		play.Run("press GameManager EndBFD");
		Assert.True(Play.Shown("_presentPanel2"));

		// With 012BEE and 017UNICORN already owned, opening a present hides the panel and leaves
		// 009ROCK at 0.
		play.Run("pref 012BEE 1", "pref 017UNICORN 1", "press GameManager ShowPresentPanel", "press GameManager OpenPresent", "wait 1");
		Assert.False(Play.Shown("_presentPanel"));
		Assert.Equal(0, PlayerPrefs.GetInt("009ROCK"));
	}

	[Fact]
	public void FirstDisplayOfABalloonWaitsForItsEnd()
	{
		using Play play = new Play();
		play.Menu();
		// CMD_BFD with a balloon name starts a first display on the next load. The left wall is
		// transparent and no sound plays until EndBFD, after which GameMusic plays.
		DataHolder.instance.SetCommand("CMD_BFD", "009Rock");
		play.Run("press GameManager Restart", "wait 1");
		Assert.Equal(0f, GameObject.Find("WallLeft").GetComponent<SpriteRenderer>().color.a);
		Assert.Contains("sounds: \n", play.Run("show").Replace("\r", ""));
		play.Run("press GameManager EndBFD", "wait 1");
		Assert.Contains("sounds: GameMusic", play.Run("show"));
	}

	[Fact]
	public void ShareTellsTheScoreAndTheDeathFillsThePicture()
	{
		using Play play = new Play();
		play.StartRun();
		// A score of 3 is below the 5 m continue threshold, so the spikes lead straight to game
		// over, and the picture is filled with the snapshot.
		Play.Game.score = 3;
		play.Hold(play.Ahead("Spikes").transform.position);
		play.Run("wait 1.5");
		Assert.Equal("Snapshot", GameObject.Find("Picture").GetComponent<UnityEngine.UI.Image>().sprite.name);
		// Sharing asks for permission to write storage, then posts a text with the score and the
		// balloon's name, which is Magenta for the default balloon.
		string shared = play.Run("press GameManager ShareGame", "press GameEvents PostShare", "wait 0.1");
		Assert.Contains("Permissions: granted WRITE_EXTERNAL_STORAGE", shared);
		Assert.Contains("Share: #TheBalloons! I got " + Play.Game.score + " points on #TheBalloons with Magenta!", shared);
	}

	[Fact]
	public void TheControlsWindowSetsTheControls()
	{
		using Play play = new Play();
		play.StartRun();
		// SetControllerInverted false closes the window, stores PlayerDirection 0 and leaves the
		// balloon uninverted. ToogleController then flips both the pref and the balloon.
		play.Run("press GameEvents ShowControlWindow");
		Assert.True(Play.Shown("ControlWindow"));
		play.Run("press GameEvents SetControllerInverted false");
		Assert.False(Play.Shown("ControlWindow"));
		Assert.Equal(0, PlayerPrefs.GetInt("PlayerDirection"));
		Assert.False(Play.Balloon.inverted);
		play.Run("press GameEvents ToogleController");
		Assert.Equal(1, PlayerPrefs.GetInt("PlayerDirection"));
		Assert.True(Play.Balloon.inverted);
	}

	[Fact]
	public void RateUsShowsAfterEnoughGames()
	{
		using Play play = new Play();
		// GameCount 8 and RateCount 2, with the first Gifty already seen, bring up the rate pop-up
		// after game over.
		play.StartRun("pref GameCount 8", "pref RateCount 2", "pref FirstGifty 1");
		play.Hold(play.Ahead("Spikes").transform.position);
		play.Run("wait 1.5");
		Assert.True(Play.Shown("RateusPopUp"));
		// Rating opens the store page and records Event_Rate, and postponing moves RateCount from
		// 2 to 12.
		Assert.Contains("Application.OpenURL: market://details?id=com.example.balloons", play.Run("press GameEvents RateUs"));
		Assert.True(PlayerPrefs.HasKey("Event_Rate"));
		play.Run("press GameEvents SetFurtureRate");
		Assert.Equal(12, PlayerPrefs.GetInt("RateCount"));
	}

	[Fact]
	public void AVideoGivesCoinsAndTheAdPopUpShows()
	{
		using Play play = new Play();
		// ADS_READY set to 1 makes an ad available. Play clears the variable when it is created
		// and when it is disposed, so other tests run without ads.
		Environment.SetEnvironmentVariable("ADS_READY", "1");
		play.Menu("pref Coins 60", "pref GameCount 5", "pref LastAd 0", "pref FirstGifty 1");
		Assert.True(Events.isAdAvailable);
		play.Run("press GameEvents EnableAdPopUp");
		Assert.True(Play.Shown("AdUI"));
		// A finished rewarded video raises the 60 coins to between 120 and 135, so the reward is
		// not a fixed amount.
		Assert.Contains("Advertisement: Show rewardedVideo -> Finished", play.Run("press GameEvents ShowAdFyber", "wait 2.5"));
		Assert.InRange(Play.Game.coins, 120, 135);
		Assert.Contains("Advertisement: Initialize", play.Run("press GameEvents StartFyber"));
		play.Run("press GameManager DisableBannerlocks");
		Assert.False(Play.Shown("Banner"));
	}

	/// <summary>
	/// Shorthand for the GameEvents singleton, read at each use so it follows reloads.
	/// </summary>
	static GameEvents Events { get { return GameEvents.instance; } }

	[Fact]
	public void LeavingTheAppPausesTheRun()
	{
		using Play play = new Play();
		play.StartRun();
		// Leaving and returning to the app pauses the run, with time scale 0 and PauseMenu shown,
		// until SetPause false restores a scale of 1.
		play.Run("pause", "resume", "wait 1");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Play.Shown("PauseMenu"));
		play.Run("press PauseManager SetPause false");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Play.Shown("PauseMenu"));
	}

	[Fact]
	public void TheGooglePlayPopUpSignsOut()
	{
		using Play play = new Play();
		play.Menu();
		// Signing out prints a logout, hides the pop-up and stores PLAYERDISABLEDCONNECT as 0. The
		// GetInt default of 5 shows that the key was actually written.
		play.Run("press GameManager ShowForcedGooglePlay");
		Assert.True(Play.Shown("googlePlayPopUp"));
		Assert.Contains("AndroidPlayManager: Logout", play.Run("press GameManager DisconnectGooglePlayAndHide"));
		Assert.False(Play.Shown("googlePlayPopUp"));
		Assert.Equal(0, PlayerPrefs.GetInt("PLAYERDISABLEDCONNECT", 5));
		// Hiding the forced pop-up clears lockStart.
		play.Run("press GameManager ShowForcedGooglePlay", "press GameManager HideGooglePlayPupOp");
		Assert.False(Play.Game.lockStart);
	}

	[Fact]
	public void ChangingTheBalloonLeavesOneBalloon()
	{
		using Play play = new Play();
		play.Menu("pref TutorialDisabled 1");
		// Changing to 012Bee must leave exactly one Camera component and one PlayerController
		// under Rope, so the old balloon is replaced, not duplicated.
		play.Run("press GameManager ChangeCharacter 012Bee", "wait 0.1");
		Assert.Equal("012Bee", Play.Balloon._skinName);
		Assert.Single(UnityEngine.Object.FindObjectOfType<Camera>().GetComponents<Camera>());
		Assert.Single(GameObject.Find("Rope").GetComponentsInChildren<PlayerController>());
		play.Run("touch 360 800", "wait 0.3", "release", "wait 0.3");
		// Holding the new balloon half a unit right of a left wall raises dust, and dying on
		// spikes still fills the picture with the snapshot.
		play.Hold(play.Ahead("Wall Left").transform.position + new Vector3(0.5f, 0, 0));
		Assert.True(Play.Shown("Dust(Clone)"));
		play.Hold(play.Ahead("Spikes").transform.position);
		play.Run("wait 1.5");
		Assert.Equal("Snapshot", GameObject.Find("Picture").GetComponent<UnityEngine.UI.Image>().sprite.name);

		// With PLAYER set to Random and 017UNICORN owned, the reload picks 017Unicorn.
		play.Run("pref PLAYER Random", "pref 017UNICORN 1", "press GameManager Restart", "wait 1");
		Assert.Equal("017Unicorn", Play.Balloon._skinName);
	}

	[Fact]
	public void ReskinsSwapSpritesFromTheirSheets()
	{
		using Play play = new Play();
		play.StartRun();
		// The first sprites loaded from Characters/001Magenta and Strings/001Magenta must be the
		// very instances that the balloon and its string render. The reskin also sets MagentaBird
		// and no butterfly.
		Sprite sheet = Resources.LoadAll<Sprite>("Characters/001Magenta")[0];
		Assert.Same(sheet, Play.Balloon.GetComponent<SpriteRenderer>().sprite);
		Assert.Same(Resources.LoadAll<Sprite>("Strings/001Magenta")[0], Play.Balloon.transform.Find("String").GetComponent<SpriteRenderer>().sprite);
		Assert.Equal("MagentaBird", ReskinModule.instance.BirdAnimator.name);
		Assert.Null(ReskinModule.instance.ButterflyAnimator);
		// The skin manager's list must equal the scene's skin list.
		Assert.Equal(SkinManager.Instance.charactersSkins, Scene.Skins);
	}

	[Fact]
	public void AnimatorBehavioursVaryTheProp()
	{
		using Play play = new Play();
		play.Menu();
		// After a second on the menu, the bird's animator has Play Animation set and a
		// RandomAnimation from 0 to 2. Its x scale keeps a magnitude of 1, mirrored or not.
		Animator bird = GameObject.Find("Bird").GetComponent<Animator>();
		play.Run("wait 1");
		Assert.True(bird.GetBool("Play Animation"));
		Assert.InRange(bird.GetInteger("RandomAnimation"), 0, 2);
		Assert.Equal(1f, Math.Abs(bird.transform.localScale.x));
	}

	[Fact]
	public void PorpertyBindCopiesTheScore()
	{
		using Play play = new Play();
		play.StartRun();
		// After a 5-unit climb, HeightLabel mirrors scoreText and no longer reads 0m.
		play.Hold(Play.Balloon.transform.position + new Vector3(0, 5, 0));
		play.Run("wait 0.1");
		Assert.NotEqual("0m", Play.Text("HeightLabel"));
		Assert.Equal(Play.Text("scoreText"), Play.Text("HeightLabel"));
	}

	[Fact]
	public void TheOtherButtonsDoTheirPart()
	{
		using Play play = new Play();
		play.Menu();
		// ShowHardPopUp also sets lockStart.
		play.Run("press GameManager ShowHardPopUp");
		Assert.True(Play.Shown("HardModePopUp") && Play.Game.lockStart);
		play.Run("press GameManager HideHardPopUp", "press GameManager ShowRateUs", "press GameManager EnableMoreGamesAlert", "press GameManager ShowGameMode");
		Assert.True(Play.Shown("RateusPopUp") && Play.Shown("MoreGamesAlert") && Play.Shown("_gameModePanel"));
		play.Run("press GameManager HideRateUs", "press GameManager ShowPatchPopUp");
		Assert.True(Play.Shown("PatchPage1"));
		play.Run("press GameManager ContinuePatchPopUps");
		Assert.True(Play.Shown("PatchPage2"));
		// ExplodeTitle triggers PopTitle, which shows up in the printed scene.
		Assert.Contains("PopTitle", play.Run("press GameManager ExplodeTitle", "show"));
		Assert.Contains("Analytics: Achivements", play.Run("press GameManager ShowAchievs"));
		// These four presses write UnlockedAll and WaitAd 1, and write Event_FreeBalloon as 0. The
		// GetInt default of 5 proves that key was written.
		play.Run("press GameEvents UnlockChars", "press GameEvents LockFreeBalloon", "press GameEvents UpdateAd", "press GameEvents HighScoreBroken");
		Assert.Equal(110388, PlayerPrefs.GetInt("UnlockedAll"));
		Assert.Equal(0, PlayerPrefs.GetInt("Event_FreeBalloon", 5));
		Assert.Equal(1, PlayerPrefs.GetInt("WaitAd"));
		// Successive calls to GetSpaceSprite return SpaceBG1 and then SpaceBG2.
		Assert.Equal("SpaceBG1", Play.Game.GetSpaceSprite().name);
		Assert.Equal("SpaceBG2", Play.Game.GetSpaceSprite().name);
		// ClearPlayerPrefs removes saved keys, including UnlockedAll.
		play.Run("press GameManager ClearPlayerPrefs");
		Assert.False(PlayerPrefs.HasKey("UnlockedAll"));
	}

	[Fact]
	public void TheLevelLabelNamesTheChunkAround()
	{
		using Play play = new Play();
		play.StartRun();
		// Holding the balloon 3 units above a coin and calling CheckLevelOnArea writes the
		// surrounding chunk's name, prefixed with Level, into DebugLabel.
		play.Hold(play.Ahead("Coin").transform.position + new Vector3(0, 3, 0));
		play.Run("press GameEvents CheckLevelOnArea");
		Assert.StartsWith("Level ", Play.Text("DebugLabel"));
		// UnlockPlayer clears PlayerLocked even after LockTutorial true.
		play.Run("press GameManager LockTutorial true", "press GameManager UnlockPlayer");
		Assert.False(Play.Balloon.PlayerLocked);
	}
}
