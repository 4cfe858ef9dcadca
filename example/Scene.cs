/*
 * Creates the game's prefabs, art, sounds and scene objects in code. Start resets the engine and
 * runs MakePrefabs, which fills the static prefab fields and registers resources under their
 * Resources paths. It then registers Build as the scene and loads it, so Build runs with those
 * fields already set. Build creates the camera, the singletons, a canvas and the managers, and
 * wires each component's public fields to objects made by the helpers Make, Hidden, Label, Sprite,
 * Collider and Box. Some steps use GameObject.Find to look up objects by name, so they rely on
 * objects that Build created earlier.
 */
using System;
using System.Collections.Generic;
using HyperStore;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part that the Unity editor would hold: the scene's objects, the prefabs, blank art and
/// sounds, and the Resources folders. Holds no game logic.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Skin ids. MakePrefabs builds one balloon prefab for each entry, and BuildSingletons hands
	/// this same array to SkinManager, so one list serves both.
	/// </summary>
	public static readonly string[] Skins = { "001Magenta", "009Rock", "012Bee", "017Unicorn", "048FatNick", "998Gifty", "996Golden Gifty" };
	/// <summary>
	/// Product ids handed to HyperStoreManager in BuildSingletons.
	/// </summary>
	public static readonly string[] ProductIds = { "com.example.balloons.supercoin", "com.example.balloons.goldengifty" };
	/// <summary>
	/// Layer of the Rope object. GameManager.CheckMask is set to 1 &lt;&lt; 8 = 256, a mask that
	/// selects only this layer.
	/// </summary>
	public const int RopeLayer = 8;
	/// <summary>
	/// World sizes given to sky and background sprite bounds. The four skies are stacked SkySize.y
	/// = 37 units apart in BuildGameManager.
	/// </summary>
	static readonly Vector2 SkySize = new Vector2(10, 37), BackgroundSize = new Vector2(6, 10);

	/// <summary>
	/// Filled by MakePrefabs and read by Build, so MakePrefabs must run first, as Start arranges.
	/// </summary>
	static GameObject dustPrefab, markPrefab;
	static GameObject[] backgrounds, normalChunks, giftyChunks;

	/// <summary>Registers the resources and the scene with the engine, then loads the scene.</summary>
	public static void Start()
	{
		Engine.Reset();
		// Must come before LoadScene, because Build reads dustPrefab, markPrefab, backgrounds and
		// the chunk arrays that this call fills.
		MakePrefabs();
		Engine.RegisterScene(Build);
		Engine.LoadScene(0);
	}

	/// <summary>
	/// A named sprite whose bounds are centred on the origin. Size defaults to zero, so most art
	/// here has empty bounds.
	/// </summary>
	static Sprite Art(string name, Vector2 size = default) { return new Sprite { name = name, bounds = new Bounds(Vector3.zero, size) }; }

	/// <summary>
	/// Clips last 0.3 seconds unless a length is given. The music in BuildSingletons uses 60.
	/// </summary>
	static AudioClip Sound(string name, float length = 0.3f) { return new AudioClip { name = name, length = length }; }

	/// <summary>
	/// A null parent leaves the object at the scene root. Component types are added in the order
	/// given.
	/// </summary>
	static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// Make followed by SetActive(false), for objects that start switched off.
	/// </summary>
	static GameObject Hidden(string name, Transform parent, params Type[] components)
	{
		GameObject go = Make(name, parent, components);
		go.SetActive(false);
		return go;
	}

	static Text Label(string name, Transform parent, string text = "")
	{
		Text label = Make(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static SpriteRenderer Sprite(string name, Transform parent, string art, Vector2 size = default)
	{
		SpriteRenderer renderer = Make(name, parent).AddComponent<SpriteRenderer>();
		renderer.sprite = Art(art, size);
		return renderer;
	}

	/// <summary>
	/// Works on an existing object. A null tag leaves the object's tag as it was; otherwise the
	/// whole object takes that tag.
	/// </summary>
	static T Collider<T>(GameObject go, Vector2 offset, string tag, bool trigger) where T : Collider2D
	{
		T c = go.AddComponent<T>();
		c.offset = offset;
		c.isTrigger = trigger;
		if (tag != null)
			go.tag = tag;
		return c;
	}

	/// <summary>
	/// The collider's offset is zero, so the box is centred on the new object's local position.
	/// </summary>
	static BoxCollider2D Box(string name, Transform parent, Vector2 position, Vector2 size, string tag, bool trigger)
	{
		GameObject go = Make(name, parent);
		go.transform.localPosition = position;
		BoxCollider2D box = Collider<BoxCollider2D>(go, Vector2.zero, tag, trigger);
		box.size = size;
		return box;
	}

	static void MakePrefabs()
	{
		// One air prefab, pooled with a 0.4 lifetime, shared by every balloon through
		// PlayerController._air.
		GameObject air = Engine.Prefab("Air", typeof(SpriteRenderer), typeof(PoolGameObject), typeof(ReSkinAnimationAir));
		air.GetComponent<SpriteRenderer>().sprite = Art("air");
		air.GetComponent<PoolGameObject>().lifeTime = 0.4f;
		air.GetComponent<ReSkinAnimationAir>().spriteSheetName = "Air";
		Resources.Register("Air/Air", Art("air"));

		// For each skin this builds a balloon with "String" and "water" children and registers its
		// prefab, art and four sounds.
		foreach (string skin in Skins)
		{
			GameObject balloon = Engine.Prefab(skin, typeof(SpriteRenderer), typeof(Animator), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(PlayerController), typeof(ReSkinAnimation));
			balloon.GetComponent<SpriteRenderer>().sprite = Art("balloon");
			balloon.GetComponent<CircleCollider2D>().radius = 0.4f;
			PlayerController controller = balloon.GetComponent<PlayerController>();
			controller._skinName = skin;
			controller.jumpForceX = 30f;
			controller.jumpForceY = 150f;
			controller._air = air;
			controller._airOffSet = new Vector3(0.3f, -0.5f, 0);
			controller.fxChoque = Sound("Hit");
			controller.fxCollectCoin = Sound("Coin");
			balloon.GetComponent<ReSkinAnimation>().skinName = skin;
			GameObject rope = Make("String", balloon.transform, typeof(Animator), typeof(ReSkinAnimationString));
			rope.AddComponent<SpriteRenderer>().sprite = Art("string");
			rope.GetComponent<ReSkinAnimationString>().spriteSheetName = skin;
			GameObject water = Make("water", balloon.transform, typeof(ReSkinAnimationWater));
			water.AddComponent<SpriteRenderer>().sprite = Art("water");
			water.GetComponent<ReSkinAnimationWater>().spriteSheetName = skin;
			// Every balloon prefab uses the single path "CharactersPrefabs", and the four clips
			// below share the path "FX/" plus the skin, while the art paths each include the skin.
			Resources.Register("CharactersPrefabs", balloon);
			Resources.Register("Characters/" + skin, Art("balloon"));
			Resources.Register("Strings/" + skin, Art("string"));
			Resources.Register("Water/" + skin, Art("water"));
			// Clip names join skin and clip, for example "009Rock Explode", each 0.5 seconds long.
			foreach (string clip in new[] { "Blow1", "Blow2", "Blow3", "Explode" })
				Resources.Register("FX/" + skin, Sound(skin + " " + clip, 0.5f));
		}

		// The Dust prefab carries a PoolGameObject, which Build hands to the DustPool as its
		// prefab.
		dustPrefab = Engine.Prefab("Dust", typeof(SpriteRenderer), typeof(Animator), typeof(PoolGameObject));
		// One mark prefab later serves as both GameManager.ScoreMark and FriendMark.
		markPrefab = Engine.Prefab("ScoreMark", typeof(SpriteRenderer));
		backgrounds = new GameObject[3];
		// Backgrounds 1 to 3 get a BGParallax with no ChainObject and sprite bounds of 6 by 10.
		for (int i = 0; i < backgrounds.Length; i++)
		{
			backgrounds[i] = Engine.Prefab("Background" + (i + 1), typeof(SpriteRenderer), typeof(BGParallax));
			backgrounds[i].GetComponent<SpriteRenderer>().sprite = Art("bg", BackgroundSize);
		}

		// Normal runs choose from three hazard chunks. Gifty runs have one chunk with no hazard,
		// because a null hazard matches no branch in Chunk.
		normalChunks = new[] { Chunk("Level Spikes", "Spikes"), Chunk("Level Darts", "Dart"), Chunk("Level Waterfall", "Waterfall") };
		giftyChunks = new[] { Chunk("Gifty Coins", null) };
	}

	/// <summary>
	/// A level chunk ten units high: walls with the void beyond them, a coin on the middle line and one
	/// hazard off to the side.
	/// </summary>
	static GameObject Chunk(string name, string hazard)
	{
		// The chunk root is a prefab, and every part below is a child placed in local coordinates.
		GameObject chunk = Engine.Prefab(name);
		// The walls are solid, untagged boxes 0.3 wide, so the right wall covers x 2.35 to 2.65
		// (mirrored on the left).
		Box("Wall Left", chunk.transform, new Vector2(-2.5f, 0), new Vector2(0.3f, 10), null, false).gameObject.AddComponent<SpriteRenderer>();
		Box("Wall Right", chunk.transform, new Vector2(2.5f, 0), new Vector2(0.3f, 10), null, false).gameObject.AddComponent<SpriteRenderer>();
		// Void triggers 1.2 wide centred at ±3.6 cover x 3.0 to 4.2 on each side, just outside the
		// walls' outer edges at ±2.65.
		Box("Void Left", chunk.transform, new Vector2(-3.6f, 0), new Vector2(1.2f, 10), "Void", true);
		Box("Void Right", chunk.transform, new Vector2(3.6f, 0), new Vector2(1.2f, 10), "Void", true);
		// The coin sits 3 units below the chunk centre with a trigger circle of radius 0.3 tagged
		// "Coin".
		GameObject coin = Make("Coin", chunk.transform, typeof(Animator), typeof(SpriteRenderer));
		coin.transform.localPosition = new Vector3(0, -3, 0);
		Collider<CircleCollider2D>(coin, Vector2.zero, "Coin", true).radius = 0.3f;
		// Each hazard box is a trigger tagged with the hazard's own name. Any other value, null
		// included, adds no hazard.
		if (hazard == "Spikes")
			Box("Spikes", chunk.transform, new Vector2(-1.6f, 2), new Vector2(1.2f, 0.4f), hazard, true);
		else if (hazard == "Dart")
			Box("Dart", chunk.transform, new Vector2(1.6f, 2), new Vector2(0.4f, 0.4f), hazard, true);
		else if (hazard == "Waterfall")
			Box("Waterfall", chunk.transform, new Vector2(0, 2), new Vector2(1f, 3f), hazard, true);
		return chunk;
	}

	static void Build()
	{
		// Tagged "MainCamera" so Camera.main finds it, at z = -10 in front of the sprites.
		// CameraFollow only ever raises its y.
		GameObject camera = Make("Main Camera", null, typeof(Camera), typeof(CameraFollow));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);

		BuildSingletons();
		Transform canvas = Make("Canvas", null, typeof(RectTransform)).transform;
		// BuildGameManager runs before BuildGameEvents and before the PorpertyBind step at the
		// end, because those look up "_pauseButton" and "scoreText", which it creates.
		BuildGameManager(canvas);
		BuildGameEvents(canvas);

		GameObject obstacles = Make("Obstacles", null);
		// LevelManager sits on "Obstacles" and receives the chunk sets built by MakePrefabs.
		LevelManager levels = obstacles.AddComponent<LevelManager>();
		levels.normalChunks = normalChunks;
		levels.giftyChunks = giftyChunks;

		Make("UIManager", null, typeof(UIManager));
		PauseManager pause = Make("PauseManager", null).AddComponent<PauseManager>();
		pause.pauseMenu = Hidden("PauseMenu", canvas);
		BannerManager banners = Make("BannerManager", null).AddComponent<BannerManager>();
		// A single banner, left active, so BannerManager.DisableActiveBanners has something to
		// switch off.
		banners.banners = new[] { Make("Banner", canvas) };
		Make("TryCharacterManager", null, typeof(TryCharacterManager));
		Make("CharacterSelection", null, typeof(CharacterSelectionController));
		Make("RestorePurchases", null, typeof(RestorePurchasesManager));

		// The four space animators are shared by all skins. SkinProps gets one entry, for
		// "001Magenta", with one bird and one worm animator and empty butterfly and waterfall
		// lists.
		ReskinModule reskin = Make("ReskinModule", null).AddComponent<ReskinModule>();
		reskin.spaceBirdAnimator = new RuntimeAnimatorController { name = "SpaceBird" };
		reskin.spaceWormAnimator = new RuntimeAnimatorController { name = "SpaceWorm" };
		reskin.spaceButterflyAnimator = new RuntimeAnimatorController { name = "SpaceButterfly" };
		reskin.spaceWaterfallAnimator = new RuntimeAnimatorController { name = "SpaceWaterfall" };
		reskin.SkinProps.Add(new AnimatorPair
		{
			CharacterId = "001Magenta",
			BirdAnimators = new List<RuntimeAnimatorController> { new RuntimeAnimatorController { name = "MagentaBird" } },
			WormAnimators = new List<RuntimeAnimatorController> { new RuntimeAnimatorController { name = "MagentaWorm" } },
			ButterflyAnimators = new List<RuntimeAnimatorController>(),
			WaterfallAnimators = new List<RuntimeAnimatorController>()
		});

		// The pool's prefab is the PoolGameObject on dustPrefab, and PlayerParticleController
		// draws dust from this pool.
		SimplePool dust = Make("DustPool", null).AddComponent<SimplePool>();
		dust.prefab = dustPrefab.GetComponent<PoolGameObject>();
		Make("PlayerParticles", null).AddComponent<PlayerParticleController>().Dustpool = dust;

		BuildSettings(canvas);

		// A "Bird" prop at (1.5, 3) whose Animator carries four state machine behaviours.
		Animator prop = Make("Bird", null, typeof(SpriteRenderer)).AddComponent<Animator>();
		prop.transform.position = new Vector3(1.5f, 3f, 0);
		prop.behaviours.AddRange(new StateMachineBehaviour[] { new RandomAnim(), new RandomScaleDirection(), new RandomWaitTime(), new RandomForce() });

		// Binds the text of a new HeightLabel to the text of scoreText. Find succeeds because
		// BuildGameManager already made scoreText under the active inGameUI.
		PorpertyBind bind = Make("HeightBind", null).AddComponent<PorpertyBind>();
		bind.myProperty = new PropertyReference { component = Label("HeightLabel", canvas), propertyName = "text" };
		bind.secondProperty = new PropertyReference { component = GameObject.Find("scoreText").GetComponent<Text>(), propertyName = "text" };
	}

	/// <summary>
	/// All singletons share one object named "Singletons". Session.Sources reads AudioSources from
	/// it, and AudioManager.Play adds its sources there when given no target.
	/// </summary>
	static void BuildSingletons()
	{
		GameObject singletons = Make("Singletons", null);
		singletons.AddComponent<SkinManager>().charactersSkins = Skins;
		singletons.AddComponent<DataHolder>();
		singletons.AddComponent<AudioManager>();
		MusicManager music = singletons.AddComponent<MusicManager>();
		music.menuMusic = Sound("MenuMusic", 60);
		music.gameMusic = Sound("GameMusic", 60);
		singletons.AddComponent<AnalyticsManager>();
		singletons.AddComponent<AchievementHandler>();
		singletons.AddComponent<AdManager>().gameId = "1000000";
		singletons.AddComponent<HyperStoreManager>().productIds = ProductIds;
		singletons.AddComponent<AndroidPlayManager>();
	}

	/// <summary>
	/// Builds GameManager and the UI it drives: main menu, in-game and end-game groups that start
	/// active, plus popups and panels made with Hidden.
	/// </summary>
	static void BuildGameManager(Transform canvas)
	{
		GameManager gm = Make("GameManager", null).AddComponent<GameManager>();
		gm.parent1 = Make("parent1", null);
		gm.bgPrefabs1 = backgrounds;
		// The rope is the player's parent. It is a "Prop" trigger offset 3.3 up and 6.4 tall, so
		// it spans y 0.1 to 6.5 relative to the rope.
		GameObject rope = Make("Rope", null);
		rope.layer = RopeLayer;
		Collider<BoxCollider2D>(rope, new Vector2(0, 3.3f), "Prop", true).size = new Vector2(0.4f, 6.4f);
		gm.playerParent = rope;
		// 1 << 8 = 256, the mask bit for RopeLayer.
		gm.CheckMask = 1 << RopeLayer;
		gm.ScoreMark = markPrefab;
		gm.FriendMark = markPrefab;

		gm.mainMenuUI = Make("mainMenuUI", canvas);
		gm.titleSprite = Make("titleSprite", gm.mainMenuUI.transform, typeof(Animator));
		gm.lotteryButton = Make("lotteryButton", gm.mainMenuUI.transform, typeof(Animator));
		gm.SlotMachineAlert = Hidden("SlotMachineAlert", gm.mainMenuUI.transform);
		gm.BalloonSelectorNotification = Hidden("BalloonSelectorNotification", gm.mainMenuUI.transform);
		gm.MoreGamesAlert = Hidden("MoreGamesAlert", gm.mainMenuUI.transform);
		gm.cutHand = Make("cutHand", gm.mainMenuUI.transform);
		gm.bestScoreText = Label("bestScoreText", gm.mainMenuUI.transform);
		gm.GiftyCountDown = Label("GiftyCountDown", gm.mainMenuUI.transform);
		gm.GiftySprite = Make("GiftySprite", gm.mainMenuUI.transform).AddComponent<Image>();

		gm.inGameUI = Make("inGameUI", canvas);
		gm.scoreText = Label("scoreText", gm.inGameUI.transform);
		gm.coinsText = Label("coinsText", gm.inGameUI.transform);
		gm._pauseButton = Make("_pauseButton", gm.inGameUI.transform);
		gm.LeftLabel = Hidden("LeftLabel", gm.inGameUI.transform);
		gm.RightLabel = Hidden("RightLabel", gm.inGameUI.transform);
		gm.Tutorial = Make("Tutorial", gm.inGameUI.transform);
		gm.TutorialMessage = Hidden("TutorialMessage", gm.inGameUI.transform);

		gm.endGameUI = Make("endGameUI", canvas);
		gm.scoreTextEG = Label("scoreTextEG", gm.endGameUI.transform);
		gm.coinsTextEG = Label("coinsTextEG", gm.endGameUI.transform);
		gm.bestScoreTextEG = Label("bestScoreTextEG", gm.endGameUI.transform);
		gm.GameOverBoard = Make("GameOverBoard", gm.endGameUI.transform).AddComponent<Image>();
		gm.hardGOBoard = Art("HardBoard");

		gm.shareUI = Hidden("shareUI", canvas);
		gm.shareScore = Label("shareScore", gm.shareUI.transform);
		gm.AdUI = Hidden("AdUI", canvas);
		gm.SuperCoinUI = Hidden("SuperCoinUI", canvas);
		gm.RateusPopUp = Hidden("RateusPopUp", canvas);
		gm.HardModePopUp = Hidden("HardModePopUp", canvas);
		gm.googlePlayPopUp = Hidden("googlePlayPopUp", canvas);
		gm._thanksCoins = Hidden("_thanksCoins", canvas);
		// CoinText is created only as a child of _thanksCoins and is not assigned to any field.
		Label("CoinText", gm._thanksCoins.transform);
		gm._gameModePanel = Hidden("_gameModePanel", canvas);
		// Two hidden objects form the hard-mode set.
		gm.HardModeObjects = new[] { Hidden("HardModeLabel", canvas), Hidden("HardModeBoard", canvas) };
		gm._continuePanel = Hidden("_continuePanel", canvas);
		gm._continuePanelRenderer = gm._continuePanel.AddComponent<Image>();
		gm._coinsDisableOnAd = Make("_coinsDisableOnAd", gm._continuePanel.transform);
		gm._continueText = Label("_continueText", gm._continuePanel.transform);
		gm._continueCoins = Label("_continueCoins", gm._continuePanel.transform);
		gm.continueCoinsSprite = Art("ContinueCoins");
		gm.continueAdsSprite = Art("ContinueAds");
		gm._presentPanel = Hidden("_presentPanel", canvas);
		gm._presentPanel2 = Hidden("_presentPanel2", canvas);
		// Two skins are marked free.
		gm._freeBalloons = new[] { "001Magenta", "009Rock" };
		gm.PatchPopUp = Hidden("PatchPopUp", canvas);
		// Two hidden pages under the hidden PatchPopUp, kept in GameManager.PatchPopUps.
		gm.PatchPopUps.Add(Hidden("PatchPage1", gm.PatchPopUp.transform));
		gm.PatchPopUps.Add(Hidden("PatchPage2", gm.PatchPopUp.transform));
		// TransitionScreen sits at the root, not under the canvas, so Session.Describe never lists
		// it.
		gm.TransitionScreen = Hidden("TransitionScreen", null);
		Make("GameOver", canvas, typeof(RectTransform));
		Make("UpperLevelLimit", null);
		GameObject safeFloor = Make("SafeFloor", null);
		// A solid, untagged 5 by 0.3 box at the origin, spanning x -2.5 to 2.5, the same width the
		// chunk walls enclose.
		Collider<BoxCollider2D>(safeFloor, Vector2.zero, null, false).size = new Vector2(5, 0.3f);
		gm.SafeFloor = safeFloor;

		GameObject walls = Make("_walls", null);
		// Wall sprites have zero-size bounds and sit at the origin.
		Sprite("WallLeft", walls.transform, "wall");
		Sprite("WallRight", walls.transform, "wall");
		gm._walls = walls;

		gm._fxPanelEnter = Sound("PanelEnter");
		gm._fxPanelExit = Sound("PanelExit");
		gm._fxPopTitle = Sound("PopTitle");
		gm._fxEndGameTextAppearing = Sound("EndGameText");
		gm._fxEngGamePanelEnter = Sound("EndGamePanel");

		gm.LevelMaterial = new Material { name = "LevelMaterial" };
		gm.EdgeMaterial = new Material { name = "EdgeMaterial" };
		gm.BaseSprite = Sprite("Base", null, "base");
		// Four skies stacked at y = 0, 37, 74 and 111, each with a BGParallax.
		SpriteRenderer[] skies = new SpriteRenderer[4];
		for (int i = 0; i < skies.Length; i++)
		{
			skies[i] = Sprite("Sky" + (i + 1), null, "sky", SkySize);
			skies[i].transform.position = new Vector3(0, i * SkySize.y, 0);
			skies[i].gameObject.AddComponent<BGParallax>();
		}
		// Each sky's ChainObject is the next one, and the modulo closes the ring: for i = 3, (3 +
		// 1) % 4 = 0, so sky 4 points to sky 1. BGParallax walks this ring.
		for (int i = 0; i < skies.Length; i++)
			skies[i].GetComponent<BGParallax>().ChainObject = skies[(i + 1) % skies.Length].GetComponent<BGParallax>();
		gm.SkyMaterial1 = skies[0];
		gm.SkyMaterial2 = skies[1];
		gm.SkyMaterial3 = skies[2];
		gm.SkyMaterial4 = skies[3];
		// Three background sprites with zero-size bounds.
		gm.BGSprites = new[] { Sprite("BG1", null, "bg"), Sprite("BG2", null, "bg"), Sprite("BG3", null, "bg") };
		// Level looks for "Forest" and "City", and one character look for "001Magenta".
		gm.LevelAssets = new[] { Assets("Forest"), Assets("City") };
		gm.CharacterAssets = new[] { Assets("001Magenta") };
		gm.SpaceBGs = new[] { Art("SpaceBG1", BackgroundSize), Art("SpaceBG2", BackgroundSize) };
		gm.SpaceParallaxSprites = new[] { Art("SpaceParallax", SkySize) };
		gm.spaceLevelSkin = new Texture { name = "SpaceLevel" };
		gm.spaceLevelEdge = new Texture { name = "SpaceEdge" };
	}

	/// <summary>
	/// All parts are named from one prefix, for example "ForestSky1" with the 10 by 37 sky size and
	/// "ForestBG2" with the 6 by 10 background size.
	/// </summary>
	static LevelAssets Assets(string name)
	{
		return new LevelAssets
		{
			PlayerName = name,
			LevelTexture = new Texture { name = name + "Level" },
			Edge = new Texture { name = name + "Edge" },
			Base = Art(name + "Base"),
			Sky1 = Art(name + "Sky1", SkySize),
			Sky2 = Art(name + "Sky2", SkySize),
			BgTextures = new[] { Art(name + "BG1", BackgroundSize), Art(name + "BG2", BackgroundSize), Art(name + "BG3", BackgroundSize) }
		};
	}

	/// <summary>
	/// Must run after BuildGameManager, because it finds "_pauseButton", which only exists once
	/// that method has run.
	/// </summary>
	static void BuildGameEvents(Transform canvas)
	{
		GameEvents events = Make("GameEvents", null).AddComponent<GameEvents>();
		// GiftyTimes gets a single entry.
		events.GiftyTimes.Add(new Gifty { Message = "Gifty is waiting for you!" });
		events.Picture = Make("Picture", canvas).AddComponent<Image>();
		events.DebugLabel = Label("DebugLabel", canvas);
		events.BlackCanvas = Hidden("BlackCanvas", null);
		events.Logo = Hidden("Logo", canvas);
		events.GenericPicture = Hidden("GenericPicture", canvas);
		events.WhiteFlash = Sprite("WhiteFlash", null, "white");
		// Alpha 0, so the white flash starts fully transparent.
		events.WhiteFlash.color = new Color(1, 1, 1, 0);
		events.ControlWindow = Hidden("ControlWindow", canvas);
		events.SharePause = Hidden("SharePause", canvas);
		events.FirstGiftyBanner = Hidden("FirstGiftyBanner", canvas);
		events.SantaBanner = Hidden("SantaBanner", canvas);
		events.AskNotificationsWindow = Hidden("AskNotificationsWindow", canvas).AddComponent<Animator>();
		events.HideObjectsOnPicture.Add(GameObject.Find("_pauseButton"));
	}

	/// <summary>
	/// Five buttons, each on its own object with an Image, plus on/off sprites for the toggles and
	/// the controls, and a hidden RestoreScreen.
	/// </summary>
	static void BuildSettings(Transform canvas)
	{
		GameObject screen = Make("Settings", canvas);
		SettingsManager settings = screen.AddComponent<SettingsManager>();
		settings.bttMusic = Make("bttMusic", screen.transform, typeof(Image)).AddComponent<Button>();
		settings.bttFx = Make("bttFx", screen.transform, typeof(Image)).AddComponent<Button>();
		settings.bttControls = Make("bttControls", screen.transform, typeof(Image)).AddComponent<Button>();
		settings.bttNotifs = Make("bttNotifs", screen.transform, typeof(Image)).AddComponent<Button>();
		settings.bttFriends = Make("bttFriends", screen.transform, typeof(Image)).AddComponent<Button>();
		settings._onSprite = Art("On");
		settings._offSprite = Art("Off");
		settings._onControls = Art("OnControls");
		settings._offControls = Art("OffControls");
		settings.RestoreScreen = Hidden("RestoreScreen", screen.transform);
	}
}
