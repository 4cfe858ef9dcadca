/*
 * Pins down the numbers and conditions behind the game's features. Each test builds its state
 * through Play and then calls game methods directly or plays a few steps. Tests that cover several
 * cases open one Play after another, so each case starts from a fresh engine with only its own
 * prefs. Coin rewards are checked against ranges because the amounts vary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: costs, counters, thresholds, schedules and conditions.</summary>
public class RuleTests
{
	[Fact]
	public void ContinueCostGrowsWithTheScore()
	{
		using Play play = new Play();
		play.Menu();
		// Each pair holds a score and its expected cost, checked after SetCoinsToContinue
		// recomputes _coinsToContinue. 50 m costs 30 but 51 m costs 50, and 350 m costs 125 but
		// 351 m costs 150, so each bound belongs to the lower tier.
		int[,] tiers = { { 50, 30 }, { 51, 50 }, { 150, 50 }, { 200, 75 }, { 300, 100 }, { 350, 125 }, { 351, 150 } };
		for (int i = 0; i < tiers.GetLength(0); i++)
		{
			Play.Game.score = tiers[i, 0];
			Play.Game.SetCoinsToContinue();
			Assert.Equal(tiers[i, 1], Play.Game._coinsToContinue);
		}
	}

	[Fact]
	public void ContinueNeedsFiveMetresAndCoinsOrAVideoAndComesOnce()
	{
		// First case: no continue panel below 5 m, so the run goes straight to GameOver.
		using (Play play = new Play())
		{
			play.StartRun("pref Coins 100");
			GameObject spikes = play.Ahead("Spikes");
			// Ahead climbs and raises the score, so the score is reset to 0 just before the hit.
			Play.Game.score = 0;
			play.Hold(spikes.transform.position);
			Assert.True(Play.Game.score < 5);
			play.Run("wait 1");
			Assert.False(Play.Shown("_continuePanel"));
			Assert.Equal(GameState.GameOver, Play.Game._gameState);
		}
		// Second case: 10 m but only 10 coins, fewer than the 30 needed, so no panel appears.
		using (Play play = new Play())
		{
			play.StartRun("pref Coins 10");
			Play.Game.score = 10;
			play.Hold(play.Ahead("Spikes").transform.position);
			play.Run("wait 1");
			Assert.False(Play.Shown("_continuePanel"));
		}
		// Third case: no coins but an ad ready, so the panel offers a video, and watching it
		// revives the balloon.
		using (Play play = new Play())
		{
			Environment.SetEnvironmentVariable("ADS_READY", "1");
			play.StartRun("pref Coins 0");
			Play.Game.score = 10;
			play.Hold(play.Ahead("Dart").transform.position);
			play.Run("wait 1");
			Assert.Equal("ContinueAds", Play.Game._continuePanelRenderer.sprite.name);
			Assert.Contains("Show rewardedVideo -> Finished", play.Run("press GameManager ContinueFromThisPointPlayer"));
			Assert.False(Play.Balloon.die);
			// Keeps the balloon at the camera's height in 0.2 s steps until invincibility ends. A
			// second dart then kills it, and because the continue was already used the run ends.
			while (Play.Balloon._invincible)
			{
				play.Hold(new Vector3(0, Camera.main.transform.position.y, 0));
				play.Run("wait 0.2");
			}
			Assert.False(Play.Balloon.die);
			play.Hold(play.Ahead("Dart").transform.position);
			Assert.True(Play.Balloon.die);
			play.Run("wait 1");
			Assert.Equal(GameState.GameOver, Play.Game._gameState);
		}
	}

	[Fact]
	public void CoinTextShortensThousands()
	{
		using Play play = new Play();
		play.Menu("pref Coins 1234");
		// 1234 coins show as 1.2K. At 999 the text goes back to the C prefix, and AddCoins also
		// saves the new total.
		Assert.Equal("1.2K", Play.Text("coinsText"));
		Play.Game.AddCoins(-235);
		Assert.Equal("C999", Play.Text("coinsText"));
		Assert.Equal(999, PlayerPrefs.GetInt("Coins"));
	}

	[Fact]
	public void ALowerScoreKeepsTheModesBest()
	{
		using Play play = new Play();
		// Dying far below 500 m leaves both bests unchanged, and the end panel shows the kept
		// normal best.
		play.StartRun("pref BestNormalScore 500", "pref BestScore 7");
		play.Hold(play.Ahead("Spikes").transform.position);
		play.Run("wait 2");
		Assert.Equal(500, PlayerPrefs.GetInt("BestNormalScore"));
		Assert.Equal(7, PlayerPrefs.GetInt("BestScore"));
		Assert.Equal("500m", Play.Text("bestScoreTextEG"));
	}

	[Fact]
	public void GiftyTimesFollowTheirSchedule()
	{
		using Play play = new Play();
		play.Menu();
		// Successive UpdateGiftyTime calls put the next Gifty 30, 5, 10, 15 and then 30 minutes
		// ahead, each checked to the nearest minute.
		foreach (int minutes in new[] { 30, 5, 10, 15, 30 })
		{
			Play.Events.UpdateGiftyTime();
			Assert.Equal(minutes, (GameEvents.instance.GetGiftyDate() - DateTime.Now).TotalMinutes, 0);
		}
		DateTime kept = GameEvents.instance.GetGiftyDate();
		// With ForcedGifty set, an update leaves the date unchanged and consumes the command.
		DataHolder.instance.SetCommand("ForcedGifty", "1");
		Play.Events.UpdateGiftyTime();
		Assert.Equal(kept, GameEvents.instance.GetGiftyDate());
		Assert.Null(DataHolder.instance.GetCommand("ForcedGifty"));
	}

	[Fact]
	public void ACommandActsOnTheNextLoadOnly()
	{
		using Play play = new Play();
		play.Menu();
		// CMD_BFD causes a first display on the next load only, and the load after that has none.
		DataHolder.instance.SetCommand("CMD_BFD", "009Rock");
		play.Run("press GameManager Restart", "wait 1");
		Assert.True(Play.Game.hasBFD);
		play.Run("press GameManager EndBFD", "press GameManager Restart", "wait 1");
		Assert.False(Play.Game.hasBFD);
	}

	[Fact]
	public void MenuEventsFollowTheGameCount()
	{
		// GameCount 9 offers a try balloon and a free balloon and writes FirstTry, while GameCount
		// 10 offers neither. GameCount 20 shows the super coin pop-up and locks start until the
		// super coin is owned.
		using (Play play = new Play())
		{
			play.Menu("pref GameCount 9", "pref FirstGifty 1", "pref Coins 150");
			Assert.True(Play.Events.isTryBalloonAvailable);
			Assert.True(PlayerPrefs.HasKey("FirstTry"));
			Assert.True(Play.Events.isFreeBalloonAvailable);
		}
		using (Play play = new Play())
		{
			play.Menu("pref GameCount 10", "pref FirstGifty 1", "pref Coins 150");
			Assert.False(Play.Events.isTryBalloonAvailable || Play.Events.isFreeBalloonAvailable);
		}
		using (Play play = new Play())
		{
			play.Menu("pref GameCount 20", "pref FirstGifty 1");
			Assert.True(Play.Shown("SuperCoinUI"));
			Assert.True(Play.Game.lockStart);
			play.Run("press GameManager SetCoinPop false", "pref 999SUPER COIN 1", "press GameManager Restart", "wait 1");
			Assert.False(Play.Shown("SuperCoinUI"));
		}
	}

	[Fact]
	public void DeathCountersUnlockTheirAchievements()
	{
		using (Play play = new Play())
		{
			// Spikes 48 becomes 49 on the first hit without Spiked, and the second hit unlocks it.
			// Deads goes from 101 to 103 over the two deaths, FlyYouFool is set after the first
			// and DeadNoPls is not.
			play.StartRun("pref Spikes 48", "pref Deads 101");
			play.Hold(play.Ahead("Spikes").transform.position);
			Assert.False(PlayerPrefs.HasKey("ACHIEVEMENT_Spiked"));
			Assert.True(PlayerPrefs.HasKey("ACHIEVEMENT_FlyYouFool"));
			Assert.False(PlayerPrefs.HasKey("ACHIEVEMENT_DeadNoPls"));
			play.Run("wait 1", "press GameManager Restart", "wait 1", "touch 360 800", "wait 0.3", "release", "wait 0.3");
			play.Hold(play.Ahead("Spikes").transform.position);
			Assert.True(PlayerPrefs.HasKey("ACHIEVEMENT_Spiked"));
			Assert.Equal(103, PlayerPrefs.GetInt("Deads"));
		}
		using (Play play = new Play())
		{
			// A Dart hit starting from 50 unlocks ThatHurts, and Void 8 becomes 9 without
			// LearnToFly.
			play.StartRun("pref Dart 50", "pref Void 8");
			play.Hold(play.Ahead("Dart").transform.position);
			Assert.True(PlayerPrefs.HasKey("ACHIEVEMENT_ThatHurts"));
			play.Run("wait 1", "press GameManager Restart", "wait 1", "touch 360 800", "wait 0.3", "release", "wait 0.3");
			play.Hold(play.Ahead("Void Left").transform.position);
			Assert.Equal(9, PlayerPrefs.GetInt("Void"));
			Assert.False(PlayerPrefs.HasKey("ACHIEVEMENT_LearnToFly"));
		}
	}

	[Fact]
	public void GamesWithOneBalloonAreCounted()
	{
		using Play play = new Play();
		// Loading with 001Magenta as both the last and the current balloon turns NO.GAMES 4 into
		// 5. The next reload shows the selector notification, and switching to 009Rock resets the
		// count to 0 and saves it as LASTPLAYER.
		play.Menu("pref NO.GAMES 4", "pref LASTPLAYER 001Magenta", "pref PLAYER 001Magenta");
		Assert.Equal(5, PlayerPrefs.GetInt("NO.GAMES"));
		Assert.False(Play.Shown("BalloonSelectorNotification"));
		play.Run("press GameManager Restart", "wait 1");
		Assert.True(Play.Shown("BalloonSelectorNotification"));
		play.Run("pref PLAYER 009Rock", "press GameManager Restart", "wait 1");
		Assert.Equal(0, PlayerPrefs.GetInt("NO.GAMES"));
		Assert.Equal("009Rock", PlayerPrefs.GetString("LASTPLAYER"));
		// After a reload with MENU-PlayerSelection1 set, the count reads 1.
		DataHolder.instance.SetCommand("MENU-PlayerSelection1", "1");
		play.Run("press GameManager Restart", "wait 1");
		Assert.Equal(1, PlayerPrefs.GetInt("NO.GAMES"));
	}

	[Fact]
	public void TheFirstVideoTopsCoinsUpPastAHundred()
	{
		using (Play play = new Play())
		{
			Environment.SetEnvironmentVariable("ADS_READY", "1");
			play.Menu("pref Coins 30");
			play.Run("press GameEvents ShowAdFyber", "wait 2.5");
			Assert.InRange(Play.Game.coins, 105, 114);
			play.Run("press GameEvents ShowAdFyber", "wait 2.5");
			Assert.InRange(Play.Game.coins, 130, 139);
		}
		using (Play play = new Play())
		{
			// Without ADS_READY the video reports Failed, yet 70 coins still become 120 to 134.
			play.Menu("pref Coins 70");
			Assert.Contains("Show rewardedVideo -> Failed", play.Run("press GameEvents ShowAdFyber", "wait 2.5"));
			Assert.InRange(Play.Game.coins, 120, 134);
		}
		using (Play play = new Play())
		{
			// Starting from 120, a video adds exactly 25 and FIRSTVIDEOADD is never written.
			play.Menu("pref Coins 120");
			play.Run("press GameEvents ShowAdFyber", "wait 2.5");
			Assert.Equal(145, Play.Game.coins);
			Assert.False(PlayerPrefs.HasKey("FIRSTVIDEOADD"));
		}
	}

	[Fact]
	public void TheSuperCoinDoublesCoins()
	{
		using Play play = new Play();
		// With 999SUPER COIN owned, each coin adds 2 instead of 1.
		play.StartRun("pref 999SUPER COIN 1", "pref Coins 10");
		GameObject coin = play.Ahead("Coin");
		int coins = Play.Game.coins;
		play.Hold(coin.transform.position);
		Assert.Equal(coins + 2, Play.Game.coins);
	}

	[Fact]
	public void BackgroundsBelowTheViewAreSpawnedAgain()
	{
		using Play play = new Play();
		play.StartRun();
		// Climbs 0.4 units per step, for at most 2000 steps, tracking background clones. Any clone
		// that goes inactive must be more than 5 units below the camera. The test passes once a
		// clone seen inactive is found active again, which shows backgrounds are reused.
		HashSet<GameObject> shown = new HashSet<GameObject>(), gone = new HashSet<GameObject>();
		bool again = false;
		for (int i = 0; i < 2000 && !again; i++)
		{
			play.Hold(Play.Balloon.transform.position + new Vector3(0, 0.4f, 0));
			foreach (GameObject bg in shown)
			{
				if (!bg.activeSelf && gone.Add(bg))
					Assert.True(bg.transform.position.y < Camera.main.transform.position.y - 5);
			}
			foreach (GameObject prefab in Play.Game.bgPrefabs1)
			{
				GameObject bg = GameObject.Find(prefab.name + "(Clone)");
				if (bg != null)
					again |= !shown.Add(bg) && gone.Contains(bg);
			}
		}
		Assert.True(again);
	}

	[Fact]
	public void WallsRaiseDustFromThePool()
	{
		using Play play = new Play();
		play.StartRun();
		// Dust appears beside a wall and is gone after a second. The next wall hit returns the
		// very same object, so the dust is reused from a pool.
		GameObject wall = play.Ahead("Wall Left");
		play.Hold(wall.transform.position + new Vector3(0.5f, 0, 0));
		GameObject dust = GameObject.Find("Dust(Clone)");
		Assert.NotNull(dust);
		play.Run("wait 1");
		Assert.False(Play.Shown("Dust(Clone)"));
		play.Hold(wall.transform.position + new Vector3(2, 0, 0));
		play.Hold(wall.transform.position + new Vector3(0.5f, 0, 0));
		Assert.Same(dust, GameObject.Find("Dust(Clone)"));
	}
}
