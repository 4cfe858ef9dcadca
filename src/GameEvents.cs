/*
 * Counts finished games in PlayerPrefs and uses that count to decide which between-round pop-ups
 * to raise: gift, free balloon, lottery, rate, try, coin and rewarded ad. Each pop-up is raised by
 * invoking a public delegate field that other objects subscribe to. The class also takes
 * screenshots: a cropped frame around the player when the player explodes, and a full-screen image
 * for the share intent. It schedules a local notification for the next gift time. Start has to run
 * first, because it sets the static instance, waits for the GameManager and PlayerController
 * singletons and wires their events before any pop-up check runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;

public class GameEvents : MonoBehaviour 
{
    public int _appID;
    public string _packageName;
    /// <summary>
    /// Only the first element's Message is read, as the notification text in
    /// SetFutureNotifications, so the list must be non-empty whenever a notification is scheduled.
    /// </summary>
    public List<Gifty> GiftyTimes = new List<Gifty>();
    /// <summary>
    /// Deactivated while the share screenshot is captured and re-enabled afterwards; null entries
    /// are skipped.
    /// </summary>
    public List<GameObject> HideObjectsOnPicture = new List<GameObject>();
    /// <summary>
    /// Holds the objects HideScreenShotObjects actually deactivated, so ShowScreenShotObjects
    /// re-enables only those.
    /// </summary>
    private List<GameObject> HiddedObjects = new List<GameObject>();
    public Image Picture;
	public Text DebugLabel;
    /// <summary>
    /// Set by the Check methods. CheckEvents re-runs the gift, lottery and rate checks only while
    /// their flag is false, so once true they stay true until other code clears them.
    /// </summary>
    public bool isGiftyAvailable, isBigAdAvaiable, isTryBalloonAvailable, isRateEventAvailable, isLotteryAvailable;
    public bool isAdAvailable, isFreeBalloonAvailable;
    public delegate void GameEvent();
    /// <summary>
    /// Raised by this class after a null check, so any of them may be left without subscribers.
    /// </summary>
    public GameEvent GityEvent, LotteryEvent, AdEvent, HighScoreEvent, FreeBalloon, FirstGiftyPop, TryEvent, AdPopUp, RateEvent, ShowControlEvent, HideControlEvent,GamePopTime;
    Texture2D tex;
    public GameObject BlackCanvas, Logo, GenericPicture;
    public SpriteRenderer WhiteFlash;
    public GameObject ControlWindow;
    private bool Showtex;
    public GameObject SharePause;
    public GameObject FirstGiftyBanner,SantaBanner;
    /// <summary>
    /// Finished-game count, loaded from "GameCount" in Start and advanced by AddGameCount; most
    /// pop-up rules test it with modulo or threshold comparisons.
    /// </summary>
    public int CurrentGame;
    private List<DateTime> FutureNotifs = new List<DateTime>();
    private float LastAdTime;
    private float LastNotificationTime;
    private int NotificationNumber;
    /// <summary>
    /// Gate that GenericPostSocialImage polls while a storage permission request is pending; the
    /// permission callback sets it back to true.
    /// </summary>
    private bool canContinue = true;

    /// <summary>
    /// Assigned in Start rather than Awake, so scripts that read it in their own Awake see null.
    /// </summary>
    public static GameEvents instance;
    private GameObject lCanvas;

    public Animator AskNotificationsWindow;
    private bool CanNotify;

    void Awake()
    {   
        
    }
    /// <summary>
    /// Runs as a coroutine. Setup that needs no other singleton happens first. The method then
    /// yields frame by frame until GameManager and PlayerController exist, subscribes to their
    /// events, and waits again for the main menu before evaluating pop-ups.
    /// </summary>
    IEnumerator Start()
    {
		AndroidNotificationManager.Instance.HideAllNotifications ();

        instance = this;
        LoadData();
        CheckNotifWindow();
        // We need to give manager a frame to start up 
        while (GameManager.instance == null || PlayerController.instance == null)
        {
            yield return null;
        }
        GameManager.instance.FinishGameEvent += AddGameCount;
        GameManager.instance.PreStartGameEvent += DisableWindow; 
        GameManager.instance.SuscribeToAdPopUp();
        // Covers the player that already exists; the InitPlayerEvent handler below subscribes each
        // newly created player too, so every explosion triggers the cropped screenshot.
        PlayerController.instance.ExplodeEvent += PostScreenPicture;
        GameManager.instance.InitPlayerEvent += delegate { GameManager.instance.player.GetComponent<PlayerController>().ExplodeEvent += PostScreenPicture; };
        AdManager.Instance.InitializeAds();
        lCanvas = GameObject.Find("Canvas");
        // Runs before CurrentGame is loaded from GameCount, so on first launch LastAd is seeded
        // with the serialized field value.
        if (!PlayerPrefs.HasKey("LastAd"))
        {
            PlayerPrefs.SetInt("LastAd", CurrentGame);
        }
        if (!PlayerPrefs.HasKey("GameCount"))
        {
            PlayerPrefs.SetInt("GameCount",0);
        }
        CurrentGame = PlayerPrefs.GetInt("GameCount");
        CheckPopGameTime();
        // CheckTry and the first-gift branch of CheckGifty only act in the MainMenu state, so
        // evaluation waits for it.
        while (GameManager.instance._gameState != GameState.MainMenu)
        {
            yield return null;           
        } 
        CheckTry();
        // When this key is present, it is removed and UpdateGiftyTime is called; that method only
        // reschedules when DataHolder's ForcedGifty command reads null.
        if (PlayerPrefs.HasKey("GIFTYWASSTARTED"))
        {
            PlayerPrefs.DeleteKey("GIFTYWASSTARTED");
            DataHolder.instance.GetCommand("ForcedGifty");
            UpdateGiftyTime();
        }
        CheckEvents();
        
        // Pushes the old high score every fifth finished game (5, 10, 15…), never at zero.
        if(CurrentGame % 5 == 0 && CurrentGame != 0)
        {
            GameManager.instance.UpdateOldHighscoreToLeaderBoard();
        }
    }
    private void ResetAppBadgeIcon()
    {
    }
    /// <summary>
    /// Runs before each game starts. A notification prompt still open at that moment is closed, and
    /// "Ask" is stored so CheckNotifWindow reopens it on the next Start.
    /// </summary>
    private void DisableWindow()
    {
        if (AskNotificationsWindow.gameObject.activeInHierarchy)
        {
            DataHolder.instance.SetCommand("AskNotif", "Ask");
            AskNotificationsWindow.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Needs both DataHolder and this instance; Start sets instance before calling this.
    /// </summary>
    private void CheckNotifWindow()
    {
        if (DataHolder.instance != null && instance != null)
        {
            if (DataHolder.instance.GetCommand("AskNotif") == "Ask")
            {
                instance.AskForNotification();
            }
        }
    }
   
    /// <summary>
    /// Ad availability is re-evaluated every physics step.
    /// </summary>
    void FixedUpdate()
    {
        CheckAd();
    }
    void NotificationLoaded(int notificatoinID)
    {
        
    }
  
    /// <summary>
    /// The explosion position is ignored; the routine reads the player's transform itself.
    /// </summary>
    void PostScreenPicture(Vector3 Pos)
    {
        StartCoroutine(PostScreeenRoutine());
    }
    public void PostShare()
    {
        StartCoroutine(GenericPostSocialImage());
    }
    void HideScreenShotObjects()
    {
        for (int a = 0; a < HideObjectsOnPicture.Count; a++)
        {
            if (HideObjectsOnPicture[a] != null)
            {
                HiddedObjects.Add(HideObjectsOnPicture[a]);
                HideObjectsOnPicture[a].SetActive(false);
            }
        }
    }
    void ShowScreenShotObjects()
    {
        for (int a = 0; a < HiddedObjects.Count; a++)
        {
            HiddedObjects[a].SetActive(true);
        }
    }
    /// <summary>
    /// CheckFreeBalloon tests only for the key's presence, so storing any value disables the free
    /// balloon for good.
    /// </summary>
    public void LockFreeBalloon()
    {
        PlayerPrefs.SetInt("Event_FreeBalloon",0);
    }
    /// <summary>
    /// As with the free balloon, CheckRate only tests whether "Event_Rate" exists.
    /// </summary>
    public void LockRateUs()
    {
        AnalyticsManager.instance.LogEvent("Rate us");
        PlayerPrefs.SetInt("Event_Rate",0);
    }
    /// <summary>
    /// One-shot handler: it unsubscribes itself and releases the wait whatever the request result
    /// was, so sharing continues even if permission is refused.
    /// </summary>
    private void HandleActionPermissionsRequestCompleted(AN_GrantPermissionsResult res)
    {
        PermissionsManager.ActionPermissionsRequestCompleted -= HandleActionPermissionsRequestCompleted;
        canContinue = true;
    }
    /// <summary>
    /// Full-screen share flow: obtain storage permission, hide listed objects, move GameOver, swap
    /// Coins for Logo, capture at end of frame, restore the UI, then open the share intent with a
    /// message built from score and skin.
    /// </summary>
    IEnumerator GenericPostSocialImage()
    {
        canContinue = PermissionsManager.IsPermissionGranted(AN_Permission.WRITE_EXTERNAL_STORAGE);

        if (!canContinue)
        {
            PermissionsManager.ActionPermissionsRequestCompleted += HandleActionPermissionsRequestCompleted;
            PermissionsManager.Instance.RequestPermissions (AN_Permission.WRITE_EXTERNAL_STORAGE);
            while (!canContinue) {
                yield return null;
            }

           
        }
        HideScreenShotObjects();

        // GameOver is dereferenced without a null check, so an active object with that name must
        // exist; Coins may be missing.
        GameObject GameOver      = GameObject.Find("GameOver");
        GameObject Coins         = GameObject.Find("Coins");
        GameOver.GetComponent<RectTransform>().localPosition = new Vector3(GameOver.GetComponent<RectTransform>().localPosition.x, 0.08f, 0);
        GameOver.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-0.08f);
        if (Coins != null)
        {
            Coins.SetActive(false);
        }
        if (Logo != null)
        {
            Logo.SetActive(true);
        }

        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // ReadPixels must run after rendering completes, so the frame captured here already has
        // the hidden objects removed and the logo shown.
        yield return new WaitForEndOfFrame();
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        ShowScreenShotObjects();
        if (SharePause != null)
        {
            SharePause.SetActive(true);
        }
        yield return null;
        if (Logo != null)
        {
            Logo.SetActive(false);
        }
        if (Coins != null)
        {
            Coins.SetActive(true);
        }

        string SkinName = PlayerController.instance._skinName;
        // Drops the first three characters of the skin name, e.g. "998Gifty" becomes "Gifty"; a
        // name shorter than three characters throws.
        string ShareMessage = "I got " + GameManager.instance.score + " points on #TheBalloons with " + SkinName.Substring(3, SkinName.Length - 3) + "! Get it here: www.game.example/install";
        AnalyticsManager.instance.LogEvent("Share game over");
        AchievementHandler.instance.CheckAchiev(eAchievements.YouAreNotAlone);

        AndroidSocialGate.StartShareIntent("#TheBalloons!", ShareMessage, tex, "");
        Destroy(tex);

        // The pause overlay shown after capture is removed five seconds after the share intent
        // starts.
        if (SharePause != null)
        {
            yield return new WaitForSeconds(5);
            SharePause.SetActive(false);
        }
        
    }
    /// <summary>
    /// On pause, an active round is paused only when startGrav is set, and the gift notification is
    /// scheduled. On resume, scheduled notifications are cancelled and shown ones hidden.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) 
    {
        if (pauseStatus)
        {
            if (GameManager.instance != null && GameManager.instance.startGrav)
            {

                PauseManager.instance.SetPause(true);
            }

            SetFutureNotifications();
        }
        else
        {
            UM_NotificationController.Instance.CancelAllLocalNotifications();
            
			AndroidNotificationManager.Instance.HideAllNotifications ();


        }

    }
    /// <summary>
    /// Crops a 14/20-by-5/20 region of the screen around the player. With integer division on a
    /// 1080x1920 screen, FixedWidth = 54*7 = 378 and FixedHeight = 96*5 = 480, so the texture is
    /// 756x480.
    /// </summary>
    IEnumerator PostScreeenRoutine()
    {
        // Taken before any yield; the crop and the later off-screen test both use this position
        // from the moment of explosion.
        Vector3 PlayerPosition = Camera.main.WorldToScreenPoint(PlayerController.instance.transform.position);
        Texture2D tex;
        int FixedWidth = (Screen.width / 20) * 7;
        int FixedHeight = (Screen.height / 20) * 5;
        Vector2 ScreenshotCords = new Vector2();
        tex = new Texture2D(FixedWidth*2,FixedHeight,TextureFormat.RGB24,false);
        // The black canvas is placed at the player and the UI canvas is hidden so the capture
        // shows no interface.
        BlackCanvas.gameObject.SetActive(true);
        BlackCanvas.transform.position = PlayerController.instance.transform.position;
        if ( lCanvas != null)
        {
            lCanvas.SetActive(false);
        }
        yield return new WaitForEndOfFrame();

        // Centres horizontally when there is room on both sides, otherwise clamps to an edge. On
        // 1080 px with x=540: 540-378=162>0 and 918<1080, so the crop starts at 162. With x=100 it
        // starts at 0; with x=1000 it starts at 1080-756=324.
        if(PlayerPosition.x - FixedWidth > 0 && PlayerPosition.x + FixedWidth < Screen.width)
        {
            ScreenshotCords = new Vector2(PlayerPosition.x - FixedWidth, PlayerPosition.y);
        }
        else if(PlayerPosition.x - FixedWidth <= 0)
        {
            ScreenshotCords = new Vector2(0, PlayerPosition.y);
        }
        else if(PlayerPosition.x + FixedWidth >= Screen.width)
        {
            ScreenshotCords = new Vector2(Screen.width - FixedWidth*2,PlayerPosition.y);
        }

        // Vertical placement. With y=960 on 1920: 480>0 and 1440<1920, so the crop starts at
        // 960-240=720. With y=300 it starts at 0; with y=1500 the last branch applies and it
        // starts at 1920-480=1440.
        if (PlayerPosition.y - FixedHeight > 0 && PlayerPosition.y + FixedHeight < Screen.height)
        {
            ScreenshotCords = new Vector2(ScreenshotCords.x, PlayerPosition.y - FixedHeight / 2);
        }
        else if (PlayerPosition.y - FixedHeight <= 0)
        {
            ScreenshotCords = new Vector2(ScreenshotCords.x, 0);
        }
        else if(PlayerPosition.y + FixedHeight*2 >= Screen.height)
        {
            ScreenshotCords = new Vector2(ScreenshotCords.x, Screen.height - FixedHeight);
        }
        
        // Source rectangle is in screen pixels with the origin bottom-left, written to the
        // texture's origin.
        tex.ReadPixels(new Rect(ScreenshotCords.x, ScreenshotCords.y, FixedWidth*2, FixedHeight), 0, 0);
        tex.Apply();
        Rect rec = new Rect(0, 0, FixedWidth*2, FixedHeight);
        Showtex = true;

        // Freezes the game for 0.1 s of real time. WaitForSeconds uses scaled time and would not
        // finish while timeScale is 0, so the loop polls realtimeSinceStartup instead.
        Time.timeScale = 0f;
        if (lCanvas != null)
        {
            lCanvas.SetActive(true);
        }
        yield return null;
        float pauseEndTime = Time.realtimeSinceStartup + 0.1f;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
        Time.timeScale = 1f;


        //FLASH
        WhiteFlash.color = new Color(255, 255, 255, 1);
        // Flash duration uses scaled time, which runs again after the freeze.
        yield return new WaitForSeconds(0.15f);
        WhiteFlash.color = new Color(255, 255, 255, 0);

        //START SCREEN
        BlackCanvas.gameObject.SetActive(false);
        // Keeps the black canvas following the player every frame and continues only once
        // PlayerController.instance is null, so the picture is assigned after the player is gone.
        while (PlayerController.instance != null)
        {
            BlackCanvas.transform.position = PlayerController.instance.transform.position;
            yield return null;
            
        }
        // A player above or below the screen at explosion gets the generic picture instead.
        if (PlayerPosition.y > Screen.height || PlayerPosition.y < 0)
        {
            Picture.gameObject.SetActive(false);
            GenericPicture.SetActive(true);
        }
        // A capture whose bottom-left pixel is exactly white is replaced by the generic picture;
        // otherwise the sprite uses 10 pixels per unit and a bottom-left pivot.
        if (tex != null && tex.GetPixel(0, 0) != Color.white)
        {
            Picture.sprite = Sprite.Create(tex, rec, Vector2.zero, 10);
        }
        else
        {
            Picture.gameObject.SetActive(false);
            GenericPicture.SetActive(true);
        }
        
    }
    /// <summary>
    /// Marks the control choice as made and stores the direction as 1 or 0 before applying it live
    /// and closing the window.
    /// </summary>
    public void SetControllerInverted(bool Value)
    {
        PlayerPrefs.SetInt("ControlSelected", 1);
        PlayerPrefs.SetInt("PlayerDirection", Value ? 1 : 0);
        PlayerController.instance.inverted = Value;
        HideControlWindow();
    }
    /// <summary>
    /// Flips the stored and live directions separately; a missing key reads as 0, so the first
    /// toggle stores 1 regardless of the live value.
    /// </summary>
    public void ToogleController()
    {
        PlayerController.instance.PlayerLocked = false;
        PlayerPrefs.SetInt("PlayerDirection", (PlayerPrefs.GetInt("PlayerDirection") == 1) ? 0 : 1);
        PlayerController.instance.inverted = !PlayerController.instance.inverted;
        AnalyticsManager.instance.LogEvent("Controls Switched");
    }
    public void ShowControlWindow()
    {
        if (ShowControlEvent != null) 
        {
            ShowControlEvent();
        }
        ControlWindow.SetActive(true);
    }
    public void HideControlWindow()
    {
        if (HideControlEvent != null)
        {
            HideControlEvent();
        }
        ControlWindow.SetActive(false);
    }

    public void HighScoreBroken()
    {
        

        AnalyticsManager.instance.LogEvent("New local HighScore");
        if (HighScoreEvent != null)
        {
            HighScoreEvent();
        }
    }
    
    /// <summary>
    /// Records the game at which an ad was taken; CheckAd waits three more games from here.
    /// </summary>
    public void UpdateAd()
    {
        PlayerPrefs.SetInt("LastAd", CurrentGame);
        PlayerPrefs.SetInt("WaitAd", 1);
    }
    /// <summary>
    /// Example: with LastAd=5 and CurrentGame=8, 5+3&lt;=8 and 8&gt;4 hold. In the main menu, more
    /// than 0.3 s after load and with the rewarded placement ready, the ad becomes available. Once
    /// isAdAvailable is true, this block stops firing.
    /// </summary>
    void CheckAd()
    {
        if (GameManager.instance._gameState == GameState.MainMenu &&
          Advertisement.IsReady("rewardedVideo") &&
          !isAdAvailable &&   
          Time.timeSinceLevelLoad > 0.3f &&     
          PlayerPrefs.GetInt("LastAd") + 3 <= CurrentGame &&
          CurrentGame > 4)
        {
            Debug.Log("===================");
            Debug.Log(PlayerPrefs.GetInt("LastAd"));
            Debug.Log(CurrentGame);
            Debug.Log(Advertisement.IsReady());
            if (!PlayerPrefs.HasKey("WaitAd"))
            {
                PlayerPrefs.SetInt("WaitAd", 0);
            }
            // Uses the default placement's readiness, so it can stay false, and the check repeats
            // on later steps.
            isAdAvailable = Advertisement.IsReady();
            EnableAdEvent();
        }
    }
    /// <summary>
    /// Blocks starting a game while the ad pop-up is shown, and only after more than three games.
    /// </summary>
    public void EnableAdPopUp()
    {
        if (AdPopUp != null && CurrentGame > 3)
        {
            GameManager.instance.lockStart = true;
            AdPopUp();
        }
    }
    public void EnableAdEvent()
    {
        if (AdEvent != null && CurrentGame > 3 && isAdAvailable)
        {
            AdEvent();
        }
    }
	public void StartFyber()
	{
		AdManager.Instance.startFyberSDK ();
	}
	public void CheckAdFyber()
	{      

	}
	public void ShowAdFyber()
	{        
		AdManager.Instance.showVideoButton();
	}
    /// <summary>
    /// Marks rating as done before leaving for the store page.
    /// </summary>
    public void RateUs()
    {
        LockRateUs();
        Application.OpenURL("market://details?id=com.example.balloons");
    }
    /// <summary>
    /// Postpones the rate prompt until three games from now.
    /// </summary>
    public void SetFurtureRate()
    {
        PlayerPrefs.SetInt("RateCount",CurrentGame + 3);
    }
    /// <summary>
    /// Example: RateCount absent at game 7 is set to 10; the prompt fires only when the count
    /// passes 10 and is a multiple of 3, so at 12. CheckEvents overwrites the flag with the return
    /// value, so it stays true only when RateEvent actually fired.
    /// </summary>
    bool CheckRate()
    {
        if (!PlayerPrefs.HasKey("RateCount"))
        {
            PlayerPrefs.SetInt("RateCount", CurrentGame + 3);
        }
        if (!PlayerPrefs.HasKey("Event_Rate") && PlayerPrefs.GetInt("GameCount") > 4 && CurrentGame > PlayerPrefs.GetInt("RateCount"))
        {
            isRateEventAvailable = true;
            if (RateEvent != null && CurrentGame % 3 == 0)
            {
                RateEvent();
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// The first try offer comes at a multiple of 9, unless "FirstTry" or "HARD_MODE_POP" exists;
    /// it then recurs at every multiple of 18. Games 0 and 1 are excluded because 0 passes both
    /// modulo tests.
    /// </summary>
    bool CheckTry()
    {
        if (CurrentGame == 0 || CurrentGame == 1)
        {
            return false;
        }
        if (!PlayerPrefs.HasKey("FirstTry") && CurrentGame % 9 == 0 && GameManager.instance._gameState == GameState.MainMenu && !PlayerPrefs.HasKey("HARD_MODE_POP"))
        {
            PlayerPrefs.SetInt("FirstTry", 1);
            isTryBalloonAvailable = true;
            if (TryEvent != null)
            {
                TryEvent();
                return true;
            }
        }
        if (CurrentGame % 18 == 0 && GameManager.instance._gameState == GameState.MainMenu)
        {
            isTryBalloonAvailable = true;
            if (TryEvent != null)
            {
                TryEvent();
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Offered only on odd game counts with at least 100 coins; as with rate, the flag survives
    /// CheckEvents only if LotteryEvent had a subscriber.
    /// </summary>
    bool CheckLottery()
    {
        if (CurrentGame%2 == 0)
        {
            return false;
        }
            if (GameManager.instance.coins >= 100)
            {
                isLotteryAvailable = true;
                if (LotteryEvent != null)
                {
                    LotteryEvent();
                    return true;
                }
            }
            else
            {
                isLotteryAvailable = false;
            }
        
        return false;
    }
    /// <summary>
    /// Returns false when no GameManager exists, a gift is pending or active, or the count is even.
    /// Otherwise it returns true while "Event_FreeBalloon" is absent, even with no FreeBalloon
    /// subscriber. CheckEvents assigns the result every time.
    /// </summary>
    bool CheckFreeBalloon()
    {
        if (GameManager.instance == null)
        {
            return false; 
        }
        if (isGiftyAvailable)
        {
            return false;
        }
        if (CurrentGame % 2 == 0)
        {
            return false;
        }
        if (GameManager.instance.isGifty)
        {
            return false;
        }
        if (CurrentGame == 0 && !PlayerPrefs.HasKey("Event_FreeBalloon") && GameManager.instance._gameState == GameState.GameOver)
        {
            isFreeBalloonAvailable = true;
            if (FreeBalloon != null)
            {
                FreeBalloon();

            }
            return true;
        }
        else if(!PlayerPrefs.HasKey("Event_FreeBalloon") && CurrentGame >= 1)
        {
            isFreeBalloonAvailable = true;
            if (FreeBalloon != null)
            {
                FreeBalloon();

            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Skipped when "999SUPER COIN" holds 1; otherwise it fires at every multiple of 20 above 5
    /// (20, 40…) and turns on the coin pop.
    /// </summary>
    void CheckPopGameTime()
    {
        if (PlayerPrefs.HasKey("999SUPER COIN"))
        {
            if (PlayerPrefs.GetInt("999SUPER COIN") == 1)
            {
                return;
            }
        }   
        if (CurrentGame % 20 == 0 && CurrentGame > 5)
        {
            if (GamePopTime != null)
            {
                GamePopTime();
            }
            GameManager.instance.SetCoinPop(true);
        }

    }

    /// <summary>
    /// Gift is checked first because CheckFreeBalloon refuses while isGiftyAvailable is true.
    /// </summary>
    public void CheckEvents()
    {
        if (!isGiftyAvailable)
        {
            isGiftyAvailable = CheckGifty();
        }
        isFreeBalloonAvailable = CheckFreeBalloon();
        if (!isLotteryAvailable)
        {
            isLotteryAvailable = CheckLottery();
        }
        if (!isRateEventAvailable)
        {
            isRateEventAvailable = CheckRate();
        }        
    }
    bool CheckTime(float Day, float Hour, float Minute)
    {
        
       return false;
    }
    /// <summary>
    /// Counts gift rounds in "Gifty_Times" and stores the next gift time. The first call stores 0,
    /// which maps to 8, giving 30 minutes. Later calls give 5, 10 and 15 minutes for counts 1–3,
    /// and 30 minutes from count 4 on, since counts above 6 also map to 8.
    /// </summary>
    public void UpdateGiftyTime()
    {
        if(DataHolder.instance.GetCommand("ForcedGifty") == null)
        {
            if (!PlayerPrefs.HasKey("Gifty_Times"))
            {
                PlayerPrefs.SetInt("Gifty_Times", 0);
            }
            else
            {
                PlayerPrefs.SetInt("Gifty_Times", PlayerPrefs.GetInt("Gifty_Times") + 1);
            }
            int times = PlayerPrefs.GetInt("Gifty_Times");
            DateTime Date = System.DateTime.Now;
            if (times == 0 || times > 6)
            {
                times = 8;
            }
            switch (times)
            {
                case 0:
                    Date = Date.AddHours(6);
                    break;
                case 1:
                    Date = Date.AddMinutes(5);
                    break;
                case 2:
                    Date = Date.AddMinutes(10);
                    break;
                case 3:
                    Date = Date.AddMinutes(15);
                    break;
                case 4:
                    Date = Date.AddMinutes(30);
                    break;
                case 5:
                    Date = Date.AddMinutes(30);
                    break;
                case 6:
                    Date = Date.AddMinutes(30);
                    break;
                case 7:
                    Date = Date.AddMinutes(30);
                    break;
                case 8:
                    Date = Date.AddMinutes(30);
                    break;
                default:
                    Date = Date.AddMinutes(30);
                    break;
            }
            DateEvents.UpdateDatePair("GiftyDate", Date);
            PlayerPrefs.SetInt("NotificationIndex", NotificationNumber);
        }
        
    }
    public void AskForNotification()
    {
        AskNotificationsWindow.gameObject.SetActive(true);
    }
    /// <summary>
    /// Accepting stores CanNotify=1 and schedules at once; declining only clears the in-memory flag
    /// and leaves any stored value as it was.
    /// </summary>
    public void SetNotificationPermission(bool enabled)
    {
        if (enabled)
        {
            PlayerPrefs.SetInt("CanNotify", 1);
            SetFutureNotifications();
            CanNotify = true;
            AskNotificationsWindow.gameObject.SetActive(false);
        }
        else 
        {
            CanNotify = false; 
            AskNotificationsWindow.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Writes a fixed value under "UnlockedAll" whether or not the key existed.
    /// </summary>
    public void UnlockChars()
    {
        if (!PlayerPrefs.HasKey("UnlockedAll"))
        {
            PlayerPrefs.SetInt("UnlockedAll",0);
        }
        PlayerPrefs.SetInt("UnlockedAll", 110388);
    }

	/// <summary>
	/// For each collider within radius 10 of the player, climbs parents until reaching the object
	/// whose parent is named "Obstacles" and shows its name on DebugLabel, so the last such
	/// collider wins. The break leaves only the parent loop, and colliders without such an ancestor
	/// change nothing.
	/// </summary>
	public void CheckLevelOnArea ()
	{
        
		Collider2D[] CollidersAround = Physics2D.OverlapCircleAll (PlayerController.instance.transform.position, 10);
        
        for (int a = 0; a < CollidersAround.Length; a++)
		{
			GameObject GameObjectSelected = CollidersAround[a].gameObject;
			while (GameObjectSelected.transform.parent != null)
			{
				if (GameObjectSelected.transform.parent.name != "Obstacles")
				{
					GameObjectSelected = GameObjectSelected.transform.parent.gameObject;
				}
				else
				{
					GameObject LevelArea = GameObjectSelected;
					if(DebugLabel!=null)
					{
						DebugLabel.text = LevelArea.name;
					}
                    break;
				}
				
			}

		}


	}
    public DateTime GetGiftyDate()
    {
        return DateEvents.GetDate("GiftyDate");
    }
    /// <summary>
    /// Makes the gift available at once, without checking the stored date or game count.
    /// </summary>
    public void ForceGiftyTime()
    {
        isGiftyAvailable = true;
        if(GityEvent!= null)
        {
            GityEvent();
        }
    }

    /// <summary>
    /// Requires at least three games and no active gift. With a stored date, it returns true once
    /// that date has passed and GityEvent fires. With no stored date (MinValue), the main menu
    /// shows the first-gift panel once and switches the state to NotReady, blocking play until
    /// FirstGiftyEvent restores MainMenu.
    /// </summary>
    bool CheckGifty()
   {
       
        if(PlayerPrefs.GetInt("GameCount") < 3)
        {
            return false;
        }
        if (GameManager.instance.isGifty)
        {
            return false;
        }
        
        if (DateEvents.GetDate("GiftyDate") != DateTime.MinValue)
        {
            if(DateEvents.GetDate("GiftyDate") < DateTime.Now)
            {
                if (GityEvent != null && !isGiftyAvailable)
                {
                    GityEvent();
                    return true;
                }
                return isGiftyAvailable;
            }
            else
            {
                return false;
            }
        }
        if (GameManager.instance._gameState == GameState.MainMenu && !PlayerPrefs.HasKey("FirstGifty"))
        {
            if (FirstGiftyPop != null)
            {
                FirstGiftyPop();
            }
            GameManager.instance._gameState = GameState.NotReady;
            FirstGiftyBanner.SetActive(true);
            AnalyticsManager.instance.LogEvent("FirstGiftyPanel");
        }
        
        return false;
   }
    /// <summary>
    /// Grants the first gift: stores the upper-cased name key as 1, marks "FirstGifty", keeps the
    /// previous PLAYER in OLDPLAYER, selects the gift skin, starts its timer and reloads the scene
    /// so the new selection takes effect.
    /// </summary>
    public void FirstGiftyEvent()
    {
        string GiftyName = "998Gifty";
        GameManager.instance._gameState = GameState.MainMenu;
        PlayerPrefs.SetInt(GiftyName.ToUpper(), 1);
        PlayerPrefs.SetInt("FirstGifty", 1);
        PlayerPrefs.SetString("OLDPLAYER", PlayerPrefs.GetString("PLAYER"));
        PlayerPrefs.SetString("PLAYER", GiftyName);
        FirstGiftyBanner.SetActive(false);
        UpdateGiftyTime();
        SetGiftyCommand();
        Application.LoadLevel(Application.loadedLevel);

    }
    /// <summary>
    /// Same swap as the first gift, but without the "FirstGifty" flag or timer; it sets two
    /// DataHolder commands instead.
    /// </summary>
    public void FirstSantaEvent()
    {
        string GiftyName = "048FatNick";
        GameManager.instance._gameState = GameState.MainMenu;
        PlayerPrefs.SetInt(GiftyName.ToUpper(), 1);
        PlayerPrefs.SetString("OLDPLAYER", PlayerPrefs.GetString("PLAYER"));
        PlayerPrefs.SetString("PLAYER", GiftyName);
        SantaBanner.SetActive(false);
        DataHolder.instance.SetCommand("CMD_BFD", GiftyName);
        DataHolder.instance.SetCommand("CMD_SANTAPRESENT", GiftyName);
        Application.LoadLevel(Application.loadedLevel);
    }
    public void SetGiftyCommand()
    {
        DataHolder.instance.SetCommand("CMD_BFD", "998Gifty");
    }

    /// <summary>
    /// Absolute distance from now in whole seconds, built from the TimeSpan parts, so fractions of
    /// a second are dropped. Example: 1 day 2 h 3 min 4 s gives 86400+7200+180+4=93784; a future
    /// date yields negative parts, and the sign is flipped. Days beyond about 24855 overflow int.
    /// </summary>
    public static int ConvertDateToSeconds(DateTime date)
    {
        int seconds = 0;
        DateTime now = System.DateTime.Now;
        TimeSpan TimeDifference;
        
        TimeDifference = now - date;
        seconds += TimeDifference.Seconds;
        seconds += TimeDifference.Minutes * 60;
        seconds += TimeDifference.Hours   * 3600;
        seconds += TimeDifference.Days    * 86400;
        return (seconds < 0) ? seconds * -1 : seconds;
    }

    void HoldNotifications()
    {
        
    }

    void FixNotificationsOnCloseApp()
    {

    }

    void OnApplicationQuit()
    {
        FixNotificationsOnCloseApp();
    }
    /// <summary>
    /// Needs more than three games, stored permission and a future gift date. It cancels all
    /// pending notifications, then schedules one at the remaining whole seconds.
    /// </summary>
    public void SetFutureNotifications()
    {
        if (PlayerPrefs.GetInt("GameCount") > 3 && PlayerPrefs.GetInt("CanNotify") == 1)
        {
            if (GetGiftyDate() != DateTime.MinValue)
            {
                if (DateTime.Now < GetGiftyDate())
                {
                    UM_NotificationController.Instance.CancelAllLocalNotifications();
                    TimeSpan timeLeft = GetGiftyDate() - DateTime.Now;
                    if (timeLeft.TotalSeconds > 0)
                    {
                        UM_NotificationController.Instance.ScheduleLocalNotification("The Balloons", GiftyTimes[0].Message, (int)timeLeft.TotalSeconds);
                    }
                    
                }
               
            }
        }
    }
    /// <summary>
    /// Example: stored 7 becomes 8 in both CurrentGame and PlayerPrefs; a missing key is seeded
    /// with 0 without changing CurrentGame.
    /// </summary>
    public void AddGameCount()
    {
        if (PlayerPrefs.HasKey("GameCount"))
        {
            CurrentGame = PlayerPrefs.GetInt("GameCount") + 1;
            PlayerPrefs.SetInt("GameCount", CurrentGame);
        }
        else
        {
            PlayerPrefs.SetInt("GameCount",0);
        }
    }
    /// <summary>
    /// On first run, persists the in-memory defaults; afterwards restores them. Keyed on
    /// "NotificationIndex" alone.
    /// </summary>
    public void LoadData()
    {
        if (!PlayerPrefs.HasKey("NotificationIndex"))
        {
            PlayerPrefs.SetFloat("LastNotificationTime", LastNotificationTime);
            PlayerPrefs.SetInt("NotificationIndex", NotificationNumber);
        }
        else
        {
            LastNotificationTime = PlayerPrefs.GetFloat("LastNotificationTime");
            NotificationNumber = PlayerPrefs.GetInt("NotificationIndex");  
        }
        if (!PlayerPrefs.HasKey("GameCount"))
        {
            PlayerPrefs.SetInt("GameCount",0);
        }
        
    }

   
    /// <summary>
    /// Called from OnDestroy so notification counters survive scene reloads.
    /// </summary>
    public void SaveData()
    {
        PlayerPrefs.SetFloat("LastNotificationTime", LastNotificationTime);
        PlayerPrefs.SetInt("NotificationIndex", NotificationNumber);
    }
    void WriteData()
    {
    }
  
    void OnDestroy()
    {
        SaveData();
    }
   
}
