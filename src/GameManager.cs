/*
 * Runs one play session in a Unity scene, from main menu through the start gesture, the optional
 * tutorial, play, the continue offer and game over. Start sets up the singleton, loads character
 * prefabs, spawns and skins the chosen player, and starts coroutines that wait for other
 * singletons before they subscribe or act. A hold over the player makes CheckStartOnDrag call
 * PreStartGame. Its NormalStart coroutine ends by raising TutorialRoutineEvent, which runs
 * StartGame, and StartGame's event starts background spawning. The player's DieEvent leads to
 * EndGame, which saves the score and shows the end panel. Coins, mode and best scores persist in
 * PlayerPrefs, and most popup show/hide pairs set or clear lockStart, which blocks the start
 * gesture.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to run Start; any later copy destroys its own GameObject there.
	/// </summary>
	public static GameManager instance;

	[Header ("Backgrounds")]
	public GameObject parent1;
	public GameObject[] bgPrefabs1;

	/// <summary>
	/// PreStartGameEvent, TutorialRoutineEvent and StartGameEvent get subscribers in Start and are
	/// invoked without a null check, so the Start wiring must stay in place.
	/// </summary>
	public delegate void GameManagerEvent ();
	public event GameManagerEvent PreStartGameEvent;
	public event GameManagerEvent InitPlayerEvent;
	public event GameManagerEvent TutorialRoutineEvent;
	public event GameManagerEvent EndTutorialEvent;
	public event GameManagerEvent StartGameEvent;
	public event GameManagerEvent FinishGameEvent;
	public event GameManagerEvent RestartGameEvent;
	public event GameManagerEvent SpaceStartEvent;
	/// <summary>
	/// ScoreIncreased receives the new total after each ScoreManager tick.
	/// </summary>
	public delegate void ScoreManagerEvent(int score);
	public event ScoreManagerEvent ScoreIncreased;
	public delegate void ObjectReturnEvent(GameObject obj);
	public event ObjectReturnEvent SpawnBgEvent;
	public event GameManagerEvent TutorialTapEvent;
	/// <summary>
	/// BFDEvent receives the CMD_BFD command value read in CheckCommandsBeforeGame.
	/// </summary>
	public event stringEvent BFDEvent;
	public delegate void stringEvent(string score);

	[Space (10)]
	public GameState _gameState;
	/// <summary>
	/// When true, InitPlayer picks a random unlocked character whatever is saved.
	/// </summary>
	public bool randomCharacter;


	[Space (10), Header("Game Objects")]
	public GameObject[] players;
	public GameObject playerParent;
	public GameObject coin;
	public GameObject ScoreMark, FriendMark;

	[Space (10), Header ("UI")]
	public GameObject mainMenuUI;
	public GameObject inGameUI;
	public GameObject endGameUI;
	public GameObject cutHand;
	public GameObject shareUI;
	public GameObject AdUI;
	public GameObject SuperCoinUI;
	public GameObject titleSprite;
	public GameObject lotteryButton;
	public GameObject BalloonSelectorNotification;
	public GameObject RateusPopUp;
	public GameObject HardModePopUp;
	public GameObject googlePlayPopUp;
	public GameObject MoreGamesAlert;
	public GameObject SlotMachineAlert;
	public GameObject _thanksCoins;
	public GameObject _pauseButton;
	public GameObject _walls;
	public GameObject LeftLabel;
	public GameObject RightLabel;

	[Space (10), Header ("HardMode UI")]
	public GameObject[] HardModeObjects;
	public GameObject _gameModePanel;
	public GameObject _continuePanel;
	public GameObject _coinsDisableOnAd;
	public Image _continuePanelRenderer;
	public Sprite continueCoinsSprite, continueAdsSprite;
	public Text _continueText,_continueCoins;

	[Space (10), Header ("UI Text")]
	public Text scoreText;
	public Text coinsText;
	public Text bestScoreText;
	public Text scoreTextEG;
	public Text coinsTextEG;
	public Text bestScoreTextEG;
	public Text shareScore;

	[Space (10), Header ("FriendsRamp")]
	public Color[] FriendsRamp;


	[Space (10), Header ("FX")]
	public AudioClip _fxPanelEnter;
	public AudioClip _fxPanelExit;
	public AudioClip _fxPopTitle;
	public AudioClip _fxEndGameTextAppearing;
	public AudioClip _fxEngGamePanelEnter;

	[Header ("Present")]
	public GameObject _presentPanel;
	public GameObject _presentPanel2;
	public string[] _freeBalloons;

	[Space (10), Header ("Misc")]
	public float timer;
	public int score; //Puntuación de la partida
	public int coins;
	public int highscore;
	/// <summary>
	/// start is true from PreStartGame until EndGame and gates scoring; end turns true in EndGame
	/// and keeps the start gesture off until the scene reloads.
	/// </summary>
	public bool start;
	public bool end;
	public bool startGrav;
	/// <summary>
	/// Debounce for ExplodeTitle, cleared one second after each explosion.
	/// </summary>
	public bool _explodeTitle;
	/// <summary>
	/// Stopped by HideContinuePanel and ExplodePlayer; ContinueCountdown nulls it when it finishes.
	/// </summary>
	public IEnumerator _continueRutine;

	public Image GameOverBoard;
	public Sprite hardGOBoard;


	[Header ("Control variables")]
	public bool EasyMode = true;

	/// <summary>
	/// StartDrag is the screen point of the press. CurrentDrag is the world point of the held
	/// pointer used for the overlap test.
	/// </summary>
	private Vector2 StartDrag = Vector2.zero;
	private Vector2 CurrentDrag = Vector2.zero;
	public GameObject player;
	/// <summary>
	/// Prefab name read from the "PLAYER" key; it is matched against CharacterAssets to skin the
	/// level.
	/// </summary>
	public string selectedPlayer = string.Empty;

	public bool isGifty;

	/// <summary>
	/// Index into the BGS pool of the last background spawned.
	/// </summary>
	public int lastBgID;

	/// <summary>
	/// True until the "TutorialDisabled" key exists, which EndTutorial writes.
	/// </summary>
	public bool isTutorial;

	/// <summary>
	/// Holds the CheckStartRoutine instance. CheckCommandsBeforeGame starts it and FinishTutorial
	/// stops it once the game starts.
	/// </summary>
	private IEnumerator TutorialNumerator;

	public LayerMask CheckMask;

	private bool SafeStart;

	private bool FirstTap;

	/// <summary>
	/// Coins gained in this scene; it drives the AmbiciousBalloon check when it passes 149.
	/// </summary>
	private float GameCoins;

	public bool bonuscoins;

	public Text GiftyCountDown;
	public Image GiftySprite;
	public bool hasBFD;

	/// <summary>
	/// Coin total when StartGame ran; EndGame reports the gain against it.
	/// </summary>
	private int StartCoins;

	[Header("Custom Skins")]
	public LevelAssets[] LevelAssets;
	public LevelAssets[] CharacterAssets;
	public Material LevelMaterial;
	public Material EdgeMaterial;
	public SpriteRenderer SkyMaterial1;
	public SpriteRenderer SkyMaterial2;
	public SpriteRenderer SkyMaterial3;
	public SpriteRenderer SkyMaterial4;
	public SpriteRenderer BaseSprite;


	public SpriteRenderer[] BGSprites;



	/// <summary>
	/// Seconds InitMusicRoutine waits before playing music; set to 0.8 while a CMD_BFD sequence
	/// runs.
	/// </summary>
	public float _delay;



	/// <summary>
	/// Set while a popup is open; CheckStartOnDrag ignores input while it is true.
	/// </summary>
	public bool lockStart;

	[Header("PatchPopuUps")]
	public bool lockPatch;
	public GameObject PatchPopUp;
	public List<GameObject> PatchPopUps = new List<GameObject>();
	private int PatchPopIndexer;
	/// <summary>
	/// Used as a PlayerPrefs key, so the patch popup sequence shows once for each distinct key.
	/// </summary>
	private string Patch = "1.3";

	[Header("SpaceData")]
	public bool isSpaceEnabled;
	public GameObject TransitionScreen;
	public Sprite[] SpaceBGs;
	public Sprite[] SpaceParallaxSprites;
	public Texture spaceLevelSkin;
	public Texture spaceLevelEdge;


	/// <summary>
	/// Score at which AddScore triggers the one-time space transition.
	/// </summary>
	private float spaceLimit = 450;

	/// <summary>
	/// Round-robin cursors for GetSpaceSprite and GetSpaceParrallax.
	/// </summary>
	private int BGSpriteIndex;
	private int ParSpriteIndex;

	public int _coinsToContinue;

	/// <summary>
	/// Skin names from SkinManager; the present loops skip the last two entries.
	/// </summary>
	private string[] _players;
	public GameObject Tutorial;
	public GameObject TutorialMessage;
	public GameObject SafeFloor;

	private bool WindowLock;
	/// <summary>
	/// Chosen when the continue panel opens: true pays with a rewarded ad, false pays with coins.
	/// </summary>
	private bool isADContinue;

	/// <summary>
	/// Pool holding one inactive instance per background prefab, filled by InitBGS.
	/// </summary>
	private List<GameObject> BGS = new List<GameObject> ();




	void Awake () {
	
	}


	/// <summary>
	/// Applies the skin of the CharacterAssets entry whose PlayerName equals selectedPlayer, or a
	/// random default skin if none matches. Sky1 goes to sky renderers 1 and 3 and Sky2 to 2 and 4.
	/// </summary>
	private void SetTextureRandomToLevel()
	{
		bool found = false;

		for (int i = 0; i < CharacterAssets.Length; i++)
		{
			if (CharacterAssets[i].PlayerName == selectedPlayer)
			{	
				
				LevelMaterial.SetTexture("_MainTex", CharacterAssets[i].LevelTexture);
				if (EdgeMaterial != null)
					EdgeMaterial.SetTexture("_MainTex", CharacterAssets[i].Edge);

				if (CharacterAssets[i].Base != null)
					BaseSprite.sprite = CharacterAssets[i].Base;

				SkyMaterial1.sprite = CharacterAssets[i].Sky1;
				SkyMaterial3.sprite = CharacterAssets[i].Sky1;

				SkyMaterial2.sprite = CharacterAssets[i].Sky2;
				SkyMaterial4.sprite = CharacterAssets[i].Sky2;

				// j cycles 0, 1, 2 over the non-null pooled backgrounds, so five backgrounds get
				// BgTextures 0, 1, 2, 0, 1. Null entries don't advance j, and the matched entry
				// needs at least three BgTextures.
				int j = 0;
				for (int k = 0; k < BGS.Count; k++)
				{
					if(j > 2)
					{
						j = 0;
					}
					if(BGS[k] != null)
					{
						BGS[k].GetComponent<SpriteRenderer>().sprite = CharacterAssets[i].BgTextures[j];
						j++;
					}
					
						
				}
				if (CharacterAssets[i].Base != null)
					BaseSprite.sprite = CharacterAssets[i].Base;

				found = true;
				break;
			}
		}

		if (!found)
		{
			SelectDefaultSkin();
		}
	}

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so any LevelAssets entry can be
	/// picked. BGSprites[i] takes BgTextures[i], so every entry needs at least as many BgTextures
	/// as there are BGSprites. Only sky renderers 1 and 2 are set here.
	/// </summary>
	void SelectDefaultSkin()
	{
		int index = UnityEngine.Random.Range(0, LevelAssets.Length);
		LevelMaterial.SetTexture("_MainTex", LevelAssets[index].LevelTexture);
		SkyMaterial1.sprite = LevelAssets[index].Sky1;
		SkyMaterial2.sprite = LevelAssets[index].Sky2;

		for (int i = 0; i < BGSprites.Length; i++)
		{
			BGSprites[i].sprite = LevelAssets[index].BgTextures[i];
		}

        if (EdgeMaterial != null)
            EdgeMaterial.SetTexture("_MainTex", LevelAssets[index].Edge);
    }

	/// <summary>
	/// Runs as a coroutine so it can wait for DataHolder at the end. CheckEasyMode runs before
	/// SetHighScore and InitUI because both pick score keys by EasyMode.
	/// </summary>
	IEnumerator Start () {

		_delay = 0;
		// 30 matches the lowest tier of SetCoinsToContinue.
		_coinsToContinue = 30;

		InitBGS();

		// Hidden until UpdateUITimerGifty decides whether a countdown applies.
		GiftySprite.gameObject.SetActive(false);
		GiftyCountDown.gameObject.SetActive(false);

		if (instance == null)
		{
			CheckEasyMode();
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
		    
		InitHighScore();
		// LoadPrefabs must run before InitPlayer, which indexes players.
		LoadPrefabs();

		InitPlayer();
		InitBGS();
		SetTextureRandomToLevel();
		InitVaribales();
		InitUI();
		
		

		isTutorial = !PlayerPrefs.HasKey("TutorialDisabled");
		
		

		// Chain of a run: PreStartGame raises PreStartGameEvent, which runs HideMenu. NormalStart
		// raises TutorialRoutineEvent, which runs StartGame. StartGame raises StartGameEvent,
		// which runs StartGameCourutines and FinishTutorial.
		PreStartGameEvent += HideMenu;
		TutorialRoutineEvent += StartGame;
		StartGameEvent += StartGameCourutines;
		StartCoroutine(SubscribeToAdEvents());
		// Created here but started only at the end of the command checks, so the start gesture
		// isn't polled before then.
		TutorialNumerator = CheckStartRoutine();
		StartGameEvent += FinishTutorial;
		StartCoroutine(CheckCommandsBeforeGame());
		StartCoroutine(UpdateUITimerGifty());
		StartCoroutine(SubscribeToGameEvents());

		// A stored 1 under this key doubles every coin passed to AddInGameCoins.
		if(PlayerPrefs.GetInt("999SUPER COIN") == 1)
		{
			bonuscoins = true;
		}
		else
		{
			bonuscoins = false;
		}

		StartCoroutine(SetTopBorder());
		


		SetHighScore();
		

		CheckPatchPopUp();

		// CheckGamesWithBalloons reads DataHolder commands, so it waits for that singleton.
		while (DataHolder.instance == null)
		{
			yield return null;
		}
		CheckGamesWithBalloons();

	}


	void CheckGameMode()
	{
		if(EasyMode)
		{
			EnableEasyUI();
		}
		else
		{
			EnableHardUI();
		}
	}
	void EnableEasyUI()
	{
		EasyMode = true;
		for (int i = 0; i < HardModeObjects.Length; i++)
		{
			if (HardModeObjects[i] != null)
				HardModeObjects[i].SetActive(false);
		}
	}

	/// <summary>
	/// Also swaps the game-over board to the hard-mode sprite and shows every HardModeObjects
	/// entry.
	/// </summary>
	void EnableHardUI()
	{
		EasyMode = false;
		GameOverBoard.sprite = hardGOBoard;

		for (int i = 0; i < HardModeObjects.Length; i++)
		{
			HardModeObjects[i].SetActive(true);
		}
	}

	/// <summary>
	/// These setters only write the preference; the mode changes when CheckEasyMode next runs.
	/// </summary>
	public void SetModeHard()
	{
		PlayerPrefs.SetInt("EasyMode", 0);
	}

	public void SetModeNormal()
	{
		PlayerPrefs.SetInt("EasyMode", 1);
	}

	/// <summary>
	/// Puts the current mode's stored best into scoreText with an "m" suffix and places the marker;
	/// nothing happens when the key is absent.
	/// </summary>
	private void SetHighScore()
	{
		if (!EasyMode)
		{
			if (PlayerPrefs.HasKey("BestScore"))
			{
				highscore = PlayerPrefs.GetInt("BestScore");
				scoreText.text = PlayerPrefs.GetInt("BestScore").ToString() + "m";
				CreateHighScoreMark();
			}
		}
		else
		{
			if (PlayerPrefs.HasKey("BestNormalScore"))
			{
				highscore = PlayerPrefs.GetInt("BestNormalScore");
				scoreText.text = PlayerPrefs.GetInt("BestNormalScore").ToString() + "m";
				CreateHighScoreMark();
			}
		}
	}

	/// <summary>
	/// On first launch it defaults to easy mode and seeds BestNormalScore with 0 so later reads
	/// find the key.
	/// </summary>
	public void CheckEasyMode()
	{
		if (PlayerPrefs.HasKey("EasyMode"))
		{
			EasyMode = PlayerPrefs.GetInt("EasyMode") == 1;
		}
		else
		{
			PlayerPrefs.SetInt("EasyMode", 1);
			if (!PlayerPrefs.HasKey("BestNormalScore"))
				PlayerPrefs.SetInt("BestNormalScore", 0);
			EasyMode = true;
		}
		CheckGameMode();
	}	

	public void SuscribeToAdPopUp()
	{
		GameEvents.instance.AdPopUp += ShowAdPopUp;
	}

	/// <summary>
	/// Each command counts as present when GetCommand returns non-null. CMD_BFD hides the walls by
	/// zero alpha, stops music, raises BFDEvent and waits until EndBFD clears hasBFD before music
	/// restarts with the 0.8 s delay. Video-coin and present commands follow, then start polling
	/// begins.
	/// </summary>
	private IEnumerator CheckCommandsBeforeGame()
	{

		yield return null;
		while (DataHolder.instance == null)
		{
			yield return null;
		}

		string Value = DataHolder.instance.GetCommand("CMD_BFD");
		string videoCoinsV = DataHolder.instance.GetCommand("CMD_VIDEOCOINS");
		string present = DataHolder.instance.GetCommand("CMD_SANTAPRESENT");

		if (Value != null)
		{

			hasBFD = true;
			SpriteRenderer[] wallsprites = _walls.GetComponentsInChildren<SpriteRenderer>();
			for (int i = 0; i < wallsprites.Length; i++)
			{
				wallsprites[i].color = new Color(1f, 1, 1, 0);
			}

			AudioManager.instance.StopMusic();
			_delay = 0.8f;
			if (BFDEvent != null)
				BFDEvent.Invoke(Value);

			while (hasBFD)
			{
				yield return null;
			}

			InitMusic();
		}

		if(videoCoinsV != null)
		{
			Debug.Log("VIDEO COINS THANKS!");
			StartCoroutine(ShowThanksCoins());
		}

		if(present != null)
		{
			Debug.Log("Show present panel");

			ShowSecondPresentPanel();
		}

		StartCoroutine(TutorialNumerator);

		// The loop exits as soon as either singleton exists.
		while (GameEvents.instance == null && TryCharacterManager.instance == null)
		{
			yield return null;
		}

		DataHolder.instance.GetCommand("HARD_POP_SHOW");

		// EndGame sets HARD_MODE_POP after a long easy run. It is used once here, and
		// HARD_MODE_SHOW then stops EndGame from setting it again. The popup waits until no gift
		// banner or notification window is active and a PlayerController exists.
		if (PlayerPrefs.HasKey("HARD_MODE_POP") && !GameEvents.instance.FirstGiftyBanner.activeInHierarchy && !GameEvents.instance.AskNotificationsWindow.gameObject.activeInHierarchy)
		{
			PlayerPrefs.DeleteKey("HARD_MODE_POP");
			PlayerPrefs.SetInt("HARD_MODE_SHOW", 1);
			while (PlayerController.instance == null)
			{
				yield return null;
			}
			ShowHardPopUp();
		}
		yield return null;
	}

	/// <summary>
	/// The key is written before the popup shows, so the sequence appears only once even if the
	/// scene reloads mid-sequence.
	/// </summary>
	private void CheckPatchPopUp()
	{
		if (PatchPopUps.Count > 0 && Patch != string.Empty && !PlayerPrefs.HasKey(Patch))
		{
			PlayerPrefs.SetInt(Patch, 1);
			ShowPatchPopUp();
		}
	}

	public void ShowPatchPopUp()
	{
		lockPatch = true;
		PatchPopUp.SetActive(true);
		if (PatchPopUps.Count > 0)
		{

			PatchPopUps[0].SetActive(true);
			PatchPopIndexer = 0;
		}
		else
		{
			PatchPopUp.SetActive(false);
			lockPatch = false;
		}
	}

	/// <summary>
	/// Hides the current page and shows the next. With three pages, the calls made on pages 0 and 1
	/// advance, and the call on page 2 closes the container and clears lockPatch. If the current
	/// entry is null, nothing happens.
	/// </summary>
	public void ContinuePatchPopUps()
	{
		if (PatchPopUps[PatchPopIndexer] != null)
		{
			PatchPopUps[PatchPopIndexer].SetActive(false);
			if (PatchPopIndexer + 1 < PatchPopUps.Count)
			{
				PatchPopIndexer++;
				PatchPopUps[PatchPopIndexer].SetActive(true);
			}
			else
			{
				PatchPopUp.SetActive(false);
				lockPatch = false;
			}
		}
	}

	/// <summary>
	/// Releases the wait in CheckCommandsBeforeGame.
	/// </summary>
	public void EndBFD()
	{
		hasBFD = false;
	}

	/// <summary>
	/// Writing TutorialDisabled makes isTutorial false on the next Start.
	/// </summary>
	public void EndTutorial()
	{
		if (EndTutorialEvent != null)
			EndTutorialEvent.Invoke();
		PlayerPrefs.SetInt("TutorialDisabled", 1);
		Analytics.CustomEvent("TUTORIAL_FINISHED");
	}

	/// <summary>
	/// Erases every saved value, including coins, best scores, unlocks and settings.
	/// </summary>
	public void ClearPlayerPrefs() {

		PlayerPrefs.DeleteAll();

	}

	/// <summary>
	/// Pads to two digits: 7 gives "07" and 12 gives "12".
	/// </summary>
	string CleanTimeValue(int Time)
	{
		return Time > 9 ? Time.ToString() : "0" + Time.ToString();
	}

	/// <summary>
	/// Showing also sets NotReady, which blocks the start gesture on its own; hiding returns to
	/// MainMenu.
	/// </summary>
	public void SetCoinPop(bool iState)
	{
		SuperCoinUI.SetActive(iState);

		if (iState)
		{
			lockStart = true;
			_gameState = GameState.NotReady;
		}
		else {
			lockStart = false;
			_gameState = GameState.MainMenu;
		}
	}

	/// <summary>
	/// Places the object named UpperLevelLimit 0.3 units above the UI top border and parents it to
	/// the main camera, so it moves with the view.
	/// </summary>
	private IEnumerator SetTopBorder()
	{
		while (UIManager.Instance == null)
		{
			yield return null;
		}

		GameObject UpperLimit = GameObject.Find("UpperLevelLimit");
		if (UpperLimit != null)
		{
			UpperLimit.transform.position = new Vector3(0, UIManager.Instance.topBorder + 0.3f, 0);
			UpperLimit.transform.parent = Camera.main.transform;
		}
	}

	/// <summary>
	/// A MinValue date means no gift timer. Otherwise, unless this run is the gift character, it
	/// loops forever at one-second steps. Before the date it shows a half-transparent icon and an
	/// hh:mm:ss countdown; after the date it hides both and calls ForceGiftyTime 0.1 s into each
	/// pass. TimeSpan.Hours drops whole days, so 26 hours left shows "02".
	/// </summary>
	IEnumerator UpdateUITimerGifty()
	{
		while (GameEvents.instance == null)
		{
			yield return null;
		}

		DateTime giftydate = GameEvents.instance.GetGiftyDate();
		bool GiftyEnabled = false;
		if (giftydate != DateTime.MinValue)
		{
			TimeSpan leftTime = giftydate - DateTime.Now;
			GiftyCountDown.gameObject.SetActive(false);
			GiftySprite.gameObject.SetActive(false);
			if (!isGifty)
			{

				while (true)
				{
					if (giftydate > DateTime.Now)
					{
						GiftySprite.gameObject.SetActive(true);
						GiftyCountDown.gameObject.SetActive(true);
						leftTime = giftydate - DateTime.Now;
						GiftySprite.color = new Color(1, 1, 1, 0.5f);
						GiftyCountDown.text = CleanTimeValue(leftTime.Hours) + ":" + CleanTimeValue(leftTime.Minutes) + ":" + CleanTimeValue(leftTime.Seconds);
					}
					else
					{
						GiftyCountDown.gameObject.SetActive(false);
						GiftySprite.gameObject.SetActive(false);
						if (!GiftyEnabled)
						{
							GiftyEnabled = true;
							GiftySprite.color = new Color(1, 1, 1, 1);
						}
						yield return new WaitForSeconds(0.1f);
						GameEvents.instance.ForceGiftyTime();

					}
					yield return new WaitForSeconds(1f);
				}
			}
			else
			{
				GiftyCountDown.gameObject.SetActive(false);
				GiftySprite.gameObject.SetActive(false);
			}
		}
		else
		{
			GiftySprite.color = new Color(1, 1, 1, 0.5f);
			GiftyCountDown.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// The marker sits at y = highscore * 2, so a best of 40 puts it at y 80; bests of 8 or less
	/// get no marker.
	/// </summary>
	public void CreateHighScoreMark()
	{
		if (highscore > 8 && ScoreMark != null)
		{
			Instantiate(ScoreMark, new Vector3(0, highscore * 2), Quaternion.identity);
		}

		if (!PlayerPrefs.HasKey("FRIEND_SCORES"))
		{
			PlayerPrefs.SetInt("FRIEND_SCORES", 1);
			
		}
		CreateFirendHighScoreMarks();
	}

	public void CreateFirendHighScoreMarks()
	{
	}

	public void UnsubscribeToPlayerEvents()
	{
		if (PlayerController.instance != null)
			PlayerController.instance.DieEvent -= EndGame;
	}

	/// <summary>
	/// Polls the start gesture once per physics step until FinishTutorial stops it.
	/// </summary>
	private IEnumerator CheckStartRoutine()
	{
		while (true)
		{
			CheckStartOnDrag();
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// UnsubscribeToPlayerEvents removes only the DieEvent handler, not this coin delegate.
	/// </summary>
	private IEnumerator SubscribeToPLayerEvents()
	{
		while (PlayerController.instance == null)
		{
			yield return null;
		}

		PlayerController.instance.DieEvent += EndGame;
		PlayerController.instance.CoinCollectEvent += delegate { AddInGameCoins(1); };
	}

	/// <summary>
	/// A watched, skipped or failed video all lead to the same thanks-coins reward.
	/// </summary>
	private IEnumerator SubscribeToAdEvents()
	{
		while (AdManager.Instance == null)
		{
			yield return null;
		}

		AdManager.Instance.VideoWatchedEvent += AddCoinsVideo;
		AdManager.Instance.VideoSkipedEvent += AddCoinsVideo;
		AdManager.Instance.VideoFailedEvent += AddCoinsVideo;

	}



	void Update () {

		if (_gameState == GameState.NotReady)
			return;
	}

	/// <summary>
	/// The bonus doubles the amount first and then takes the absolute value, so -3 with the bonus
	/// adds 6. Thresholds are strict: 51 coins triggers AtLeast. UpdateCoinText also saves the
	/// total.
	/// </summary>
	public void AddInGameCoins(int amount)
	{
		if (bonuscoins)
			amount = amount * 2;

		amount = amount < 0 ? amount * -1 : amount;
		coins += amount;
		GameCoins += amount;
		if (coins > 50)
			AchievementHandler.instance.CheckAchiev(eAchievements.AtLeast);
		if (GameCoins > 149)
			AchievementHandler.instance.CheckAchiev(eAchievements.AmbiciousBalloon);
		if (coins > 500)
			AchievementHandler.instance.CheckAchiev(eAchievements.WhatAreYouBuying);
		if (coins > 2000)
			AchievementHandler.instance.CheckAchiev(eAchievements.RichDude);
		if (coins > 5000)
			AchievementHandler.instance.CheckAchiev(eAchievements.MoneyHoneyMoney);

		UpdateCoinText();
	}

	/// <summary>
	/// A press over any UI element is ignored, for the mouse and then for each touch. While the
	/// pointer is held, its world point is tested with a 0.5-radius circle against CheckMask. A hit
	/// starts the run if none has started or ended and the notification window is closed. Release
	/// resets the drag state.
	/// </summary>
	void CheckStartOnDrag()
	{
		if (_gameState == GameState.NotReady || lockStart || lockPatch)
			return;
		if (Input.GetMouseButtonDown(0))
		{
			if (EventSystem.current.IsPointerOverGameObject())
				return;
			foreach (Touch touch in Input.touches)
			{
				if (EventSystem.current.IsPointerOverGameObject(touch.fingerId))
					return;
			}
			StartDrag = Input.mousePosition;
		}
		else if (Input.GetMouseButton(0))
		{
			CurrentDrag = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			if (Physics2D.OverlapCircle(CurrentDrag, 0.5f, CheckMask) != null && !start && !end && !GameEvents.instance.AskNotificationsWindow.gameObject.activeInHierarchy)
			{
				PreStartGame();
				if (!PlayerPrefs.HasKey("FIRST__GAME"))
				{
					AnalyticsManager.instance.LogEvent("FisrtGame", null);
					PlayerPrefs.SetInt("FIRST__GAME", 1);
				}
				if (selectedPlayer == "017Unicorn")
					AchievementHandler.instance.CheckAchiev(eAchievements.Majestic);
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			StartDrag = Vector2.zero;
			CurrentDrag = Vector2.zero;
			SafeStart = false;
		}
	}

	/// <summary>
	/// Loads every GameObject under Resources/CharactersPrefabs; players[0] serves as the default
	/// character.
	/// </summary>
	void LoadPrefabs () {

		players = Resources.LoadAll<GameObject>("CharactersPrefabs/");

	}

	private void InitMusic() {
		StartCoroutine(InitMusicRoutine( _delay));
	}

	/// <summary>
	/// Polls every 0.15 s for DataHolder and then for MusicManager, with the given delay between
	/// the two waits.
	/// </summary>
	private IEnumerator InitMusicRoutine(float delay)
	{
		while (DataHolder.instance == null)
		{
			yield return new WaitForSeconds(0.15f);
		}

		DataHolder.instance.GetCommand("GAME_SCENE");
		yield return new WaitForSeconds(delay);
		while (MusicManager._instance == null)
		{
			yield return new WaitForSeconds(0.15f);
		}

		MusicManager._instance.PlayGameMusic();
	}

	/// <summary>
	/// A stored gift-character name switches the level chunk type before chunks are set. An empty
	/// or blank name falls back to players[0] and saves it.
	/// </summary>
	private void InitPlayer() {

		selectedPlayer = PlayerPrefs.GetString("PLAYER");
		if (selectedPlayer == "998Gifty")
		{
			isGifty = true;
			LevelManager.instance._chunkType = eChunkType.Gifty;
			Analytics.CustomEvent("GIFTYTIME");
		}
		
		LevelManager.instance.SetCurrentChunks();
		if (selectedPlayer == string.Empty || selectedPlayer == " " || selectedPlayer == null)
		{
			PlayerPrefs.SetString("PLAYER", players[0].name);
			selectedPlayer = players[0].name;
		}
		if (randomCharacter || selectedPlayer.ToUpper().Contains("RANDOM")) {
		

			// isGiftyPick starts true to force at least one redraw. The loop keeps drawing until
			// the pick's uppercase name is stored as 1 and lacks "GIFTY", so at least one such
			// unlocked prefab must exist or it never ends.
			int rndm = UnityEngine.Random.Range(0, players.Length);
			bool isGiftyPick = true;
			while (PlayerPrefs.GetInt(players[rndm].name.ToUpper()) != 1 || isGiftyPick) {
				rndm = UnityEngine.Random.Range(0, players.Length);
				isGiftyPick = players[rndm].name.ToUpper().Contains("GIFTY");
			}
		
			player = Instantiate(players[rndm]);
			selectedPlayer = players[rndm].name;
		}
		else {

			player = Instantiate(System.Array.Find( players, item => item.name == selectedPlayer));
		}

		// The player hangs at y -1.3 with zero gravity until StartGame turns gravity on.
		player.transform.parent = playerParent.transform;
		player.transform.position = new Vector3(0,-1.3f,0);
		player.name = "Player";

		player.GetComponent<Rigidbody2D>().gravityScale = 0;
		if (InitPlayerEvent != null)
			InitPlayerEvent.Invoke();

		InitMusic();
		StartCoroutine(SubscribeToPLayerEvents());
	}
	/// <summary>
	/// Requires a scene object named "Singletons" carrying a SkinManager.
	/// </summary>
	void InitVaribales() {
		start = false;
		end = false;
		startGrav = false;
		lastBgID = 0;
		_explodeTitle = false;
		_players = GameObject.Find("Singletons").GetComponent<SkinManager>().charactersSkins;
	}


	/// <summary>
	/// Hides every panel now; InitUIRutine shows the menus again after 0.5 s and only then sets
	/// MainMenu.
	/// </summary>
	void InitUI() {
		
		score = 0;
		coins = PlayerPrefs.GetInt("Coins");

		scoreText.text = "0m";

		if (!EasyMode)
		{
			bestScoreText.text = PlayerPrefs.GetInt("BestScore").ToString() + "m";
			
		}
		else
		{
			bestScoreText.text = PlayerPrefs.GetInt("BestNormalScore").ToString() + "m";
		}
		
		coinsTextEG.text = coins.ToString();
		endGameUI.SetActive(false);
		_pauseButton.SetActive(false);
		inGameUI.SetActive(false);
		mainMenuUI.SetActive(false);

		StartCoroutine(InitUIRutine(0.5f));

		UpdateCoinText();
	}

	IEnumerator InitUIRutine(float delay)
	{
		yield return new WaitForSeconds(delay);

		inGameUI.SetActive(true);
		mainMenuUI.SetActive(true);

		inGameUI.SetActive(true);
		mainMenuUI.SetActive(true);
		CheckLotteryButton();

		_gameState = GameState.MainMenu;

	}

	/// <summary>
	/// At 100 coins or more, in the menu or not-ready states, the lottery button shines and its
	/// alert shows.
	/// </summary>
	public void CheckLotteryButton()
	{
		if (coins >= 100)
		{
			if (_gameState == GameState.MainMenu || _gameState == GameState.NotReady)
			{
				lotteryButton.GetComponent<Animator>().SetTrigger("Shine");
				SlotMachineAlert.SetActive(true);
			}
		}
	}

	public void EnableMoreGamesAlert()
	{
		MoreGamesAlert.SetActive(true);
	}

	/// <summary>
	/// Unsubscribes first so the old controller no longer calls EndGame, and destroys immediately
	/// so the old player is gone before InitPlayer spawns the new one.
	/// </summary>
	public void ChangeCharacter(string name){
		UnsubscribeToPlayerEvents();
		DestroyImmediate(player);
		PlayerPrefs.SetString("PLAYER", name);
		InitPlayer();
	}

	public void HideMenu(){
		mainMenuUI.SetActive(false);
		cutHand.SetActive(false);
		inGameUI.SetActive(true);
	}

	/// <summary>
	/// The start flag makes this run once per scene. The player is detached from its parent, and
	/// for the gift character the saved "PLAYER" is set back to the OLDPLAYER value so the next
	/// load uses it.
	/// </summary>
	public void PreStartGame() {

		if (!start)
		{
			scoreText.text = "0m";

			start = true;
			_gameState = GameState.Tutorial;
			_pauseButton.SetActive(true);


			PreStartGameEvent.Invoke();
			// Started by name rather than through an IEnumerator field.
			StartCoroutine("NormalStart");

		

			StartCoroutine(CutRopeFeedback());

			player.transform.parent = null;
			player.transform.Find("String").gameObject.SetActive(true);
			player.GetComponent<Animator>().SetTrigger("Start");
			player.GetComponent<PlayerController>().StartBlink();
			if (isGifty)
			{
				PlayerPrefs.SetString("PLAYER", PlayerPrefs.GetString("OLDPLAYER"));
				PlayerPrefs.SetInt("GIFTYWASSTARTED", 0);
			}
		}
	}

	void FinishTutorial()
	{
		StopCoroutine(TutorialNumerator);
	}

	private IEnumerator SubscribeToGameEvents()
	{
		while (GameEvents.instance == null)
		{
			yield return null;
		}
		GameEvents.instance.RateEvent += ShowRateUs;
	}

	/// <summary>
	/// Flashes the string black for 0.05 s, plays the coin animation, then turns the string white.
	/// </summary>
	IEnumerator CutRopeFeedback(){
	
		player.transform.Find("String").GetComponent<SpriteRenderer>().color = Color.black;
		yield return new WaitForSeconds(0.05f);
		PlayerController.instance.PlayCoinAnimation();
		player.transform.Find("String").GetComponent<SpriteRenderer>().color = Color.white;
	}

	public void LockTutorial( bool LockState )
	{
		WindowLock = LockState;
	}

	public void UnlockPlayer()
	{
		PlayerController.instance.PlayerLocked = false;
	}

	/// <summary>
	/// Outside the tutorial it pushes the player up by 300 and hides the safe floor; in the
	/// tutorial the floor moves to the bottom UI border. Jump force is cut to a quarter until the
	/// end, so 8 becomes 2.
	/// </summary>
	IEnumerator NormalStart () {

		if (!isTutorial)
		{
			PlayerController.instance.GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, 300f));
		}
		titleSprite.GetComponent<Animator>().SetBool("Enable", true);
		if (isTutorial)
		{
			SafeFloor.transform.position = new Vector3(SafeFloor.transform.position.x, UIManager.Instance.bottomBorder, SafeFloor.transform.position.z);
		} else
		{
			SafeFloor.SetActive(false);
		}
		yield return new WaitForSeconds(0.1f);

		bool Locked = true;

		float OriginalJumpForce = PlayerController.instance.jumpForceY;

		PlayerController.instance.jumpForceY = PlayerController.instance.jumpForceY * 0.25f;

		yield return new WaitForSeconds(0.05f);
		PlayerController.instance.ForceStartFlag();

		yield return new WaitForSeconds(0.05f);

		// The tutorial needs four presses alternating right half, left half, right, left; presses
		// in the wrong half are ignored. LeftLabel shows while a right-half press is awaited and
		// RightLabel while a left-half one is awaited.
		if (isTutorial)
		{
			LeftLabel.gameObject.SetActive(true);
			while (Locked)
			{
				if (Input.GetMouseButtonDown(0))
				{
					if (Input.mousePosition.x > Screen.width / 2)
					{
						Locked = false;
					}
				}
				yield return null;
			}

			if (TutorialTapEvent != null)
			{
				TutorialTapEvent.Invoke();
			}

			LeftLabel.gameObject.SetActive(false);
			RightLabel.gameObject.SetActive(true);

			Locked = true;
			while (Locked)
			{
				if (Input.GetMouseButtonDown(0))
				{
					if (Input.mousePosition.x < Screen.width / 2)
					{
						Locked = false;
					}
				}
				yield return null;
			}

			RightLabel.gameObject.SetActive(false);
			Locked = true;

			LeftLabel.gameObject.SetActive(true);
			while (Locked)
			{
				if (Input.GetMouseButtonDown(0))
				{
					if (Input.mousePosition.x > Screen.width / 2)
					{
						Locked = false;
					}
				}
				yield return null;
			}

			if (TutorialTapEvent != null)
				TutorialTapEvent.Invoke();

			LeftLabel.gameObject.SetActive(false);
			Locked = true;
			RightLabel.gameObject.SetActive(true);
			while (Locked)
			{
				if (Input.GetMouseButtonDown(0))
				{
					if (Input.mousePosition.x < Screen.width / 2)
					{
						Locked = false;
					}
				}
				yield return null;
			}

			RightLabel.gameObject.SetActive(false);
		}

		TutorialMessage.SetActive(true);
		RightLabel.gameObject.SetActive(false);
		PlayerController.instance.jumpForceY = OriginalJumpForce;

		if (TutorialTapEvent != null)
		{
			TutorialTapEvent.Invoke();
		}
		// Its subscriber StartGame begins real play.
		TutorialRoutineEvent.Invoke();
	}

	public void ShowRateUs()
	{
		RateusPopUp.gameObject.SetActive(true);
	}

	public void HideRateUs()
	{
		RateusPopUp.gameObject.SetActive(false);
	}

	public void HideHardPopUp()
	{
		HardModePopUp.SetActive(false);
		lockStart = false;
	}

	public void ShowHardPopUp() {
		HardModePopUp.SetActive(true);
		lockStart = true;
	}

	/// <summary>
	/// Stores the current GameCount as the game at which the ad popup last appeared.
	/// </summary>
	public void ShowAdPopUp()
	{
		AdUI.SetActive(true);
		PlayerPrefs.SetInt("LastAd", PlayerPrefs.GetInt("GameCount"));
	}

	public void DisableBannerlocks()
	{
		BannerManager.instance.DisableActiveBanners();
	}

	public void HideAdPopUp()
	{
		AdUI.SetActive(false);
		instance.lockStart = false;
		AnalyticsManager.instance.LogEvent("Add pop up", null);

	}

	/// <summary>
	/// Gravity goes to 1 with a second upward push of 150, and StartCoins snapshots the coin total
	/// before StartGameEvent starts spawning and stops start polling.
	/// </summary>
	void StartGame() {
		startGrav = true;
		_gameState = GameState.Game;
		_pauseButton.SetActive(true);
		if (player != null) {
			player.GetComponent<Rigidbody2D>().gravityScale = 1;
			player.GetComponent<PlayerController>().start = true;
			player.GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, 150f));
		}

		StartCoins = coins;

		StartGameEvent.Invoke();
	}

	/// <summary>
	/// NO.GAMES counts consecutive scene loads with the same character. It resets on a character
	/// change or when the MENU-PlayerSelection1 command is present, and the notification shows once
	/// it passes 5. The Rock counter rises to 10 and then checks its achievement on every later
	/// load.
	/// </summary>
	private void CheckGamesWithBalloons()
	{
		if (DataHolder.instance.GetCommand("MENU-PlayerSelection1") != null)
		{
			PlayerPrefs.SetInt("NO.GAMES", 0);
		}

		string _consecutiveGamesKey = "NO.GAMES";
		string _lastPlayerKey = "PLAYER";
		string _lastSelectedPlayer = "LASTPLAYER";

		if (PlayerPrefs.HasKey(_consecutiveGamesKey))
		{
			if (!PlayerPrefs.HasKey(_lastSelectedPlayer))
			{
				PlayerPrefs.SetString(_lastSelectedPlayer, PlayerPrefs.GetString(_lastPlayerKey));
			}
			if (PlayerPrefs.GetString(_lastPlayerKey) == PlayerPrefs.GetString(_lastSelectedPlayer))
			{
				PlayerPrefs.SetInt(_consecutiveGamesKey, PlayerPrefs.GetInt(_consecutiveGamesKey) + 1);
			}
			else
			{
				PlayerPrefs.SetInt(_consecutiveGamesKey, 0);
				PlayerPrefs.SetString(_lastSelectedPlayer, PlayerPrefs.GetString(_lastPlayerKey));
			}
		}
		else
		{
			PlayerPrefs.SetInt(_consecutiveGamesKey, 0);
		}

		String aux = PlayerPrefs.GetString("PLAYER");
		if (aux == "009Rock")
		{
			if (PlayerPrefs.HasKey("009Rock_Count"))
			{
				int instances = PlayerPrefs.GetInt("009Rock_Count");
				if (instances >= 10)
				{
					AchievementHandler.instance.CheckAchiev(eAchievements.RoughBalloon);
				}
				else {
					PlayerPrefs.SetInt("009Rock_Count", instances + 1);
				}
			}
			else
			{
				PlayerPrefs.SetInt("009Rock_Count", 1);
			}
		}

		if (PlayerPrefs.GetInt(_consecutiveGamesKey) > 5)
		{
			BalloonSelectorNotification.SetActive(true);
		}
		else
		{
			BalloonSelectorNotification.SetActive(false);
		}
	
	}

	private void StartGameCourutines()
	{
		StartCoroutine (SpawnBackgroundRutine (10f));
	}

	public void ShareGame()
	{
		endGameUI.SetActive(false);
		shareUI.SetActive(true);
		shareScore.text = score.ToString();
	}

	public void ReloadEndGameUI()
	{
		shareUI.SetActive(false);
		endGameUI.SetActive(true);
	}

	/// <summary>
	/// Reloads the saved total before adding. UpdateCoinText saves on each change, so both totals
	/// agree. continue passes a negative amount here to spend coins. Thresholds are inclusive: 50
	/// coins triggers AtLeast.
	/// </summary>
	public void AddCoins(int c){
		coins = PlayerPrefs.GetInt("Coins");
		coins += c;
		GameCoins += c;
		if (coins > 49)
			AchievementHandler.instance.CheckAchiev(eAchievements.AtLeast);
		if (GameCoins > 149)
			AchievementHandler.instance.CheckAchiev(eAchievements.AmbiciousBalloon);
		if (coins > 499)
			AchievementHandler.instance.CheckAchiev(eAchievements.WhatAreYouBuying);
		if (coins > 1999)
			AchievementHandler.instance.CheckAchiev(eAchievements.RichDude);
		if (coins > 4999)
			AchievementHandler.instance.CheckAchiev(eAchievements.MoneyHoneyMoney);

		UpdateCoinText();
		CheckLotteryButton();
	}

	public void AddCoinsVideo()
	{
		Debug.Log("Add Coins Video");
		// Unity's overloaded equality makes a destroyed component compare equal to null, so a
		// handler left on AdManager after a reload starts no coroutine.
		if (this != null)
		{
			StartCoroutine(ShowThanksCoins());
		}else
		{
			return;
		}
	}

	/// <summary>
	/// The first reward with under 100 coins tops up to 100 plus a bonus. With 40 coins it adds 60
	/// plus 5 to 14, and with 70 coins it adds 30 plus 20 to 34. Every other reward is 25.
	/// FIRSTVIDEOADD is set only in the top-up branch, so the top-up stays available until a reward
	/// comes while under 100 coins.
	/// </summary>
	IEnumerator ShowThanksCoins()
	{

		while (_thanksCoins == null)
		{
			yield return new WaitForSeconds(0.15f);
		}

		int coinsToAdd = 0;
		if (!PlayerPrefs.HasKey("FIRSTVIDEOADD"))
		{
			if (coins < 100)
			{
				coinsToAdd = 100 - coins;
				PlayerPrefs.SetInt("FIRSTVIDEOADD", 1);
				if (coins < 50)
				{
					coinsToAdd += UnityEngine.Random.Range(5, 15);
				}
				else
				{
					coinsToAdd += UnityEngine.Random.Range(20, 35);
				}
			} else
			{
				coinsToAdd = 25;
			}
		} else
		{
			coinsToAdd = 25;
		}
		Debug.Log("CoinsAdded: " + coinsToAdd);
		_thanksCoins.SetActive(true);
		AudioManager.instance.Play(_fxPanelEnter, false, null);
		// FindChild looks up the direct child named CoinText.
		_thanksCoins.transform.FindChild("CoinText").GetComponent<Text>().text = coinsToAdd.ToString();
		yield return new WaitForSeconds(1f);
		AudioManager.instance.Play(_fxPanelExit, false, null);
		AddCoins(coinsToAdd);
		yield return new WaitForSeconds(1f);

	}

	void ReportHighscoreToLeaderBoard()
	{
	}

	public void UpdateOldHighscoreToLeaderBoard()
	{
	}

	public void ShowLeaderboards()
	{
	}

	public void ShowAchievs(){
		AnalyticsManager.instance.LogEvent("Achivements", null);
	}

	/// <summary>
	/// Stores score as the current mode's best only when it exceeds the stored value, which reads
	/// as 0 when absent.
	/// </summary>
	void InitHighScore() {
		if (!EasyMode)
		{
			if (PlayerPrefs.GetInt("BestScore") < score)
			{
				PlayerPrefs.SetInt("BestScore", score);
				ReportHighscoreToLeaderBoard();
			}
		}
		else
		{
			if (PlayerPrefs.GetInt("BestNormalScore") < score)
			{
				PlayerPrefs.SetInt("BestNormalScore", score);
				ReportHighscoreToLeaderBoard();
			}
		}
	}

	/// <summary>
	/// A missing key stores the score whatever it is, even 0.
	/// </summary>
	void SaveHighScore() {
		if (!EasyMode)
		{
			if (PlayerPrefs.HasKey("BestScore"))
			{
				if (score > PlayerPrefs.GetInt("BestScore"))
				{
					PlayerPrefs.SetInt("BestScore", score);
					ReportHighscoreToLeaderBoard();
				}
			}
			else
			{
				PlayerPrefs.SetInt("BestScore", score);
				ReportHighscoreToLeaderBoard();
			}
		}
		else
		{
			if (PlayerPrefs.HasKey("BestNormalScore"))
			{
				if (score > PlayerPrefs.GetInt("BestNormalScore"))
				{
					PlayerPrefs.SetInt("BestNormalScore", score);
					ReportHighscoreToLeaderBoard();
				}
			}
			else
			{
				PlayerPrefs.SetInt("BestNormalScore", score);
				ReportHighscoreToLeaderBoard();
			}
		}
	}

	/// <summary>
	/// StopAllCoroutines ends every coroutine on this component, including the spawner, scoring,
	/// start polling and gift timer. EndGameUIActive is started afterwards so it survives. The high
	/// score is saved before FinishGameEvent is raised.
	/// </summary>
	public void EndGame() {

		SaveHighScore();
		FinishGameEvent.Invoke();

		StopAllCoroutines();

		_gameState = GameState.GameOver;
		GameEvents.instance.CheckEvents();

		if (PlayerPrefs.GetInt("GameCount") == 1)
		{
			AnalyticsManager.instance.LogEvent("First Game finish", null);
		}

		if (EasyMode)
		{
			AnalyticsManager.instance.LogEvent("Normal Mode End", null);
		}
		else
		{
			AnalyticsManager.instance.LogEvent("Hard Mode End", null);
		}

		AnalyticsManager.instance.LogEvent("Used balloon"  , new Dictionary<string, string>(){
			{ "Used Balloon", selectedPlayer }
		});

		AnalyticsManager.instance.LogEvent("Score", new Dictionary<string, string>() { { "Local Score", score.ToString() } });

		// Spending can leave coins below StartCoins, so the reported gain is clamped: 120 at start
		// and 95 now reports 0.
		int total = coins - StartCoins > 0 ? coins - StartCoins : 0;
		// A gift run restores the saved character, or players[0] if OLDPLAYER also holds the gift
		// name. It asks for notifications when CanNotify is 0 or missing.
		if (isGifty)
		{
			if (PlayerPrefs.GetString("OLDPLAYER") == "998Gifty") {
				PlayerPrefs.SetString("PLAYER", players[0].name);
				PlayerPrefs.SetString("OLDPLAYER", players[0].name);
			}else
			{ 
				PlayerPrefs.SetString("PLAYER", PlayerPrefs.GetString("OLDPLAYER"));
			}
			PlayerPrefs.DeleteKey("GIFTYWASSTARTED");
			GameEvents.instance.UpdateGiftyTime();

			if (PlayerPrefs.GetInt("CanNotify") == 0 || !PlayerPrefs.HasKey("CanNotify"))
			{
				DataHolder.instance.SetCommand("AskNotif", "Ask");
			}
			AnalyticsManager.instance.LogEvent("Total Coins Gained" , new Dictionary<string , string>(){ { "Gifty" , total.ToString()} });
		}
		else
		{
			AnalyticsManager.instance.LogEvent( "Total Coins Gained", new Dictionary<string, string>() { { "Normal", total.ToString() } });
			DataHolder.instance.SetCommand("GAME_SCENE", "GAME_SCENE");
		}
		start = false;
		startGrav = false;
		end = true;
		StartCoroutine(EndGameUIActive(0.5f));
		inGameUI.SetActive(false);

		if (!EasyMode)
		{
			bestScoreText.text = PlayerPrefs.GetInt("BestScore").ToString() + "m";
			bestScoreTextEG.text = PlayerPrefs.GetInt("BestScore").ToString() + "m";
		} else
		{
			bestScoreText.text = PlayerPrefs.GetInt("BestNormalScore").ToString() + "m";
			bestScoreTextEG.text = PlayerPrefs.GetInt("BestNormalScore").ToString() + "m";
		}

		// An easy run above 150 flags the hard-mode popup for the next load unless it was already
		// shown.
		if (EasyMode && score > 150 && !PlayerPrefs.HasKey("HARD_MODE_SHOW"))
		{
			PlayerPrefs.SetInt("HARD_MODE_POP", 0);
		}
	}

	IEnumerator EndGameUIActive( float delay )
	{

		yield return new WaitForSeconds(delay);
		endGameUI.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		AudioManager.instance.Play(_fxEngGamePanelEnter, false, null);
	}



	/// <summary>
	/// Destroy is deferred to the end of the frame, so RestartGameEvent handlers still run after
	/// this call.
	/// </summary>
	public void Restart() {
		Destroy(gameObject);
		Application.LoadLevel(Application.loadedLevel);
		if (RestartGameEvent != null)
			RestartGameEvent.Invoke();

	}

	/// <summary>
	/// Round-robin over SpaceBGs: with three sprites, calls return 0, 1, 2, 0. It returns null when
	/// the array is empty; GetSpaceParrallax works the same way.
	/// </summary>
	public Sprite GetSpaceSprite()
	{
		if (SpaceBGs.Length > 0)
		{
			Sprite aux = SpaceBGs[BGSpriteIndex];
			BGSpriteIndex++;
			if (BGSpriteIndex >= SpaceBGs.Length)
			{
				BGSpriteIndex = 0;
			}

			return aux;
		}
		return null;
	}

	public Sprite GetSpaceParrallax()
	{
		if (SpaceParallaxSprites.Length > 0)
		{
			Sprite aux = SpaceParallaxSprites[ParSpriteIndex];
			ParSpriteIndex++;
			if (ParSpriteIndex >= SpaceParallaxSprites.Length)
			{
				ParSpriteIndex = 0;
			}

			return aux;
		}
		return null;
	}

	/// <summary>
	/// Fires once per run, when score reaches spaceLimit. It attaches the transition screen to the
	/// given background at local y -18.5, swaps level materials 24 s later and returns true;
	/// otherwise it returns false.
	/// </summary>
	public bool StartSpaceTransition( GameObject BG )
	{
		if (score >= spaceLimit && !isSpaceEnabled)
		{
			Debug.Log("SPACE LIMIT");
			Analytics.CustomEvent("SPACE");
			if (TransitionScreen != null)
			{
				TransitionScreen.transform.parent = BG.transform;
				TransitionScreen.transform.localPosition = new Vector3(0, -18.5f, 0);
				TransitionScreen.SetActive(true);
			}
			StartCoroutine(SwitchSpaceMaterial( 24f ));
			AnalyticsManager.instance.LogEvent("SPACE", null);
			if (SpaceStartEvent != null)
			{
				SpaceStartEvent.Invoke();
			}
			isSpaceEnabled = true;
			return true;
		}
		return false;
	}

	IEnumerator SwitchSpaceMaterial(float delay)
	{
		yield return new WaitForSeconds(delay);

		LevelMaterial.SetTexture("_MainTex", spaceLevelSkin);
		EdgeMaterial.SetTexture("_MainTex", spaceLevelEdge);
	}

	public void AddScore(int amount) {
		score += amount;

		// Achievements fire only when the score lands exactly on 50, 100, 250 or 500.
		if (score == 50)
			AchievementHandler.instance.CheckAchiev(eAchievements.Takeoff);
		else if (score == 100)
			AchievementHandler.instance.CheckAchiev(eAchievements.SkyPilot);
		else if (score == 250)
			AchievementHandler.instance.CheckAchiev(eAchievements.AerostaticBalloon);
		else if (score == 500)
			AchievementHandler.instance.CheckAchiev(eAchievements.SPAAAAAAAAACE);

		scoreText.text = score.ToString() + "m";
		scoreTextEG.text = score.ToString() + "m";

		// Walks the BGParallax chain from SkyMaterial1 looking for a piece that isn't visible, so
		// the transition screen attaches off-screen. If the first chained piece isn't visible,
		// SkyMaterial1's own piece is used. The walk makes at most six passes.
		if (!isSpaceEnabled && score >= spaceLimit)
		{
			BGParallax parallax = SkyMaterial1.GetComponent<BGParallax>();
			BGParallax nextParallax = parallax.ChainObject.GetComponent<BGParallax>();
			BGParallax prevParallax = null;
			if (nextParallax.mRenderer.isVisible)
			{
				prevParallax = nextParallax.ChainObject.GetComponent<BGParallax>();
				if (prevParallax.mRenderer.isVisible)
				{
					nextParallax = prevParallax;
					int cont = 0;
					while (nextParallax.GetInstanceID() != parallax.ChainObject.GetInstanceID())
					{
						prevParallax = nextParallax.ChainObject.GetComponent<BGParallax>();
						if (prevParallax.mRenderer.isVisible)
						{
							nextParallax = prevParallax;
						}
						else
						{
							parallax = prevParallax;
							break;
						}
						if (cont > 4)
							break;
						cont++;
					}
				}
				else
				{
					parallax = prevParallax;
				}

			}

			StartSpaceTransition(parallax.gameObject);
		}
	}

	/// <summary>
	/// The countdown subtracts scaled deltaTime, so it adds one point per half second of game time
	/// and stalls while timeScale is 0. Points count only while start is true.
	/// </summary>
	IEnumerator ScoreManager () {
		while (true) {
			for (float t = 0.5f; t >= 0; t -= Time.deltaTime) {
				yield return null;
			}
			if (start) {
				AddScore (1);
				if (ScoreIncreased != null)
					ScoreIncreased.Invoke(score);
				scoreText.text = score.ToString() + "m";
				scoreTextEG.text = score.ToString() + "m";
			}
		}
	}

	/// <summary>
	/// Spawns one inactive instance per prefab. The pool never grows, and SpawnBg indexes into it.
	/// </summary>
	void InitBGS () {
		for(int i = 0; i < bgPrefabs1.Length; i++)
		{
			GameObject aux = Instantiate(bgPrefabs1[i]);
			aux.SetActive(false);
			BGS.Add(aux);
		}
	}

	/// <summary>
	/// Redraws each physics step until it finds an inactive pooled background. It then places it
	/// and waits pTimer seconds, or 20 s longer during the tutorial.
	/// </summary>
	IEnumerator SpawnBackgroundRutine (float pTimer) {

		while (true) {
			int tmpRndm = UnityEngine.Random.Range(0, BGS.Count);
			while(BGS[tmpRndm].activeInHierarchy)
			{
				tmpRndm = UnityEngine.Random.Range(0, BGS.Count);
				yield return new WaitForFixedUpdate();
			}

			SpawnBg(tmpRndm);
			if (isTutorial)
				yield return new WaitForSeconds(pTimer + 20f);
			else
				yield return new WaitForSeconds(pTimer);
		}
	}

	/// <summary>
	/// Moves the chosen background 35 units above the camera before activating it.
	/// </summary>
	public void SpawnBg( int tmpRndm )
	{
		lastBgID = tmpRndm;
		GameObject aux = BGS [tmpRndm];
		aux.transform.position = new Vector3(0, Camera.main.transform.position.y + 35, 0);
		aux.SetActive(true);
	}

	public void ExplodeTitle() {
		Debug.Log("Explode title");
		if (!_explodeTitle) {
			_explodeTitle = true;
			titleSprite.GetComponent<Animator>().SetTrigger("Explode");
			AudioManager.instance.Play(_fxPopTitle, false, null);
			StartCoroutine(ChangeBoolAfterTime(1f));
		}
	}

	IEnumerator ChangeBoolAfterTime(float delay)
	{
		yield return new WaitForSeconds(delay);
		_explodeTitle = false;
	}

	IEnumerator DisableAfterTime(GameObject obj, float delay)
	{
		yield return new WaitForSeconds(delay);
		obj.SetActive(false);
	}

	public void ShowGameMode()
	{
		_gameModePanel.SetActive(true);
		lockStart = true;
	}

	public void ShowForcedGooglePlay()
	{
		if (_gameState == GameState.MainMenu)
		{
			googlePlayPopUp.SetActive(true);
			lockStart = true;
		}
	}

	/// <summary>
	/// Logs out, clears both connection flags and saves PlayerPrefs at once instead of waiting for
	/// the engine to save.
	/// </summary>
	public void DisconnectGooglePlayAndHide()
	{
		googlePlayPopUp.SetActive(false);
		lockStart = false;
		AndroidPlayManager.instance.Logout();
		PlayerPrefs.SetInt("PLAYMENUTRYCONNECTED", 0);
		PlayerPrefs.SetInt("PLAYERDISABLEDCONNECT", 0);
		PlayerPrefs.Save();
	}

	public void ShowGooglePlay()
	{
	}

	public void HideGooglePlayPupOp()
	{
		googlePlayPopUp.SetActive(false);
		lockStart = false;
	}

	/// <summary>
	/// The payment method is fixed now by whether a rewarded video is ready; the panel appears 0.8
	/// s later in ContinueDelay.
	/// </summary>
	public void ShowContinuePanel() {
		isADContinue = Advertisement.IsReady("rewardedVideo");
		lockStart = true;

		StartCoroutine(ContinueDelay());

	}

	IEnumerator ContinueDelay()
	{
		yield return new WaitForSeconds(0.8f);
		_continuePanelRenderer.sprite = isADContinue? continueAdsSprite : continueCoinsSprite;
		_coinsDisableOnAd.gameObject.SetActive(!isADContinue);
		_continuePanel.SetActive(true);
		_continueCoins.text = "C " + _coinsToContinue.ToString();
	}

	/// <summary>
	/// The coin path spends _coinsToContinue through AddCoins and revives at once; the ad path
	/// revives only when the video finishes.
	/// </summary>
	public void ContinueFromThisPointPlayer() {
		if (!isADContinue)
		{
			AddCoins(-_coinsToContinue);
			player.GetComponent<PlayerController>().die = false;
			player.GetComponent<PlayerController>().ContinueFromThisPoint();
			AnalyticsManager.instance.LogEvent("Continue from this Point", null);
		}
		else
		{
			ShowAdContinue();
		}
	}

	public void ShowAdContinue() {
		ShowOptions options = new ShowOptions();
		options.resultCallback = HandleShowResult;
		Advertisement.Show("rewardedVideo", options);

	}

	/// <summary>
	/// Finished revives the player. Skipped closes the panel and forces death. Failed also explodes
	/// the player before forcing death.
	/// </summary>
	void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				player.GetComponent<PlayerController>().die = false;
				player.GetComponent<PlayerController>().ContinueFromThisPoint();
				AnalyticsManager.instance.LogEvent("Continue from this Point", null);

				break;
			case ShowResult.Skipped:
				instance.HideContinuePanel();
				player.GetComponent<PlayerController>().die = false;
				PlayerController.instance.ForceDead();
				Debug.LogWarning("Video was skipped.");
				break;
			case ShowResult.Failed:
				instance.HideContinuePanel();
				player.GetComponent<PlayerController>().die = false;
				instance.ExplodePlayer();
				PlayerController.instance.ForceDead();
				Debug.LogError("Video failed to show: ");
				break;
		}
	}

	public void ForcePlayerDeath()
	{
		PlayerController.instance.ForceDead();
	}

	public void ExplodePlayer() {
		if (_continueRutine != null) {
			StopCoroutine(_continueRutine);
		}
		player.GetComponent<PlayerController>().Explode(Vector3.zero);
	}

	/// <summary>
	/// Stops any running countdown, unpauses without showing the pause menu and re-enables the
	/// start gesture.
	/// </summary>
	public void HideContinuePanel() {
		if (_continueRutine != null)
		{
			StopCoroutine(_continueRutine);
		}
		_continuePanel.SetActive(false);
		PauseManager.instance.UnPauseWithoutMenu();
		lockStart = false;
	}

	/// <summary>
	/// Shows time, time-1, and so on down to 1, waiting one real-time second per step. If the panel
	/// is still open afterwards, it closes and the player explodes.
	/// </summary>
	IEnumerator ContinueCountdown(int time) {
		_continueText.text = time.ToString();
		for (int i = 0; i < time; i++) {
			_continueText.text = (time - i).ToString();
			yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(1));
		}
		if (_continuePanel.active) {
			HideContinuePanel();
			ExplodePlayer();
		}
		_continueRutine = null;
	}

	/// <summary>
	/// Cost tiers by score: up to 50 costs 30, up to 150 costs 50, up to 200 costs 75, up to 300
	/// costs 100, up to 350 costs 125, and above that 150. For example, 180 costs 75.
	/// </summary>
	public void SetCoinsToContinue()
	{
		_coinsToContinue = 30;
		if (score <= 50)
		{
			_coinsToContinue = 30;
		}
		else if (score <= 150)
		{
			_coinsToContinue = 50;
		}
		else if (score <= 200)
		{
			_coinsToContinue = 75;
		}
		else if (score <= 300)
		{
			_coinsToContinue = 100;
		}
		else if (score <= 350)
		{
			_coinsToContinue = 125;
		}
		else
		{
			_coinsToContinue = 150;
		}
	}

	/// <summary>
	/// Only the in-game label is abbreviated at 1000 or more, and it drops the "C": 12345 shows
	/// "12.3K". Each call also saves the total.
	/// </summary>
	public void UpdateCoinText() {
		coinsText.text = "C"+coins.ToString ();
		coinsTextEG.text = "C"+coins.ToString ();
		if (coins >= 1000)
			coinsText.text = (coins/1000).ToString()+"."+(coins/100)%10 + "K";
		PlayerPrefs.SetInt("Coins", coins);
	}

	public void ShowSecondPresentPanel()
	{
		_presentPanel2.SetActive(true);
		lockStart = true;
	}

	public void HideSecondPresentPanel()
	{
		_presentPanel2.SetActive(false);
		lockStart = false;
	}

	/// <summary>
	/// Shows the panel only if any of the first _players.Length - 2 skins is still locked. The
	/// CMD_SANTAPRESENT command is set either way, and CheckCommandsBeforeGame reads it on the next
	/// load to show the second panel.
	/// </summary>
	public void ShowPresentPanel()
	{
		bool found = true;
		for (int i = 0; _players.Length - 2 > i; i++)
		{
			Debug.Log(_players[i] + " unlucked: " + PlayerPrefs.GetInt(_players[i].ToUpper()));
			if (PlayerPrefs.GetInt(_players[i].ToUpper()) != 1)
			{
				found = false;
				break;
			}
		}

		if (!found)
		{
			_presentPanel.SetActive(true);
			lockStart = true;
		}
		DataHolder.instance.SetCommand("CMD_SANTAPRESENT", "048FatNick");
	}

	public void HidePresentPanel()
	{
		_presentPanel.SetActive(false);
		lockStart = false;
	}

	/// <summary>
	/// Candidates are locked skins that aren't in _freeBalloons, compared in upper case. One is
	/// picked at random, unlocked and selected, with the previous choice kept in OLDPLAYER. CMD_BFD
	/// is set so the reload runs its sequence. With no candidates the panel just closes.
	/// </summary>
	public void OpenPresent()
	{
		List<string> list = new List<string>();

		for (int i = 0; _players.Length - 2 > i; i++)
		{
			int aux = PlayerPrefs.GetInt(_players[i].ToUpper());
			if (aux != 1)
			{
				bool isFree = false;
				for (int j = 0; j < _freeBalloons.Length; j++)
				{
					Debug.Log("Players: " + _players[i].ToUpper() + " - " + _freeBalloons[j].ToUpper());
					if (_players[i].ToUpper() == _freeBalloons[j].ToUpper())
					{
						isFree = true;
					}
				}

				if (!isFree)
				{
					list.Add(_players[i]);
				}
			}
		}

		if (list.Count != 0)
		{
			string result = list[UnityEngine.Random.Range(0, list.Count)];
			PlayerPrefs.SetInt(result.ToUpper(), 1);
			PlayerPrefs.SetString("OLDPLAYER", PlayerPrefs.GetString("PLAYER"));
			PlayerPrefs.SetString("PLAYER", result);
			DataHolder.instance.SetCommand("CMD_BFD", result);
			Application.LoadLevel(Application.loadedLevel);
		}
		else
		{
			HidePresentPanel();
		}
	}

}
