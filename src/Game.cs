/*
 * A scene component that acts as the game's hub. On Awake it loads or creates the save from player
 * prefs, finds the other managers and initializes them in a fixed order, then exposes them and the
 * save through static properties that all read one static instance. A run goes through
 * PrepareToRun, which resets player, environment, rockets and score, then StartRun, which sets
 * isPlaying; while that holds, Update adds points over time. PreEndRun stops the run and offers
 * one retry before EndRun records highscores, reports leaderboards and takes the game-over
 * snapshot. Coin changes and new highscores are written back to prefs as JSON right away.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System.Security.Cryptography;

/// <summary>
/// Game is the clue for the game, all playthroughs passing by game, sound pickup events, level change events, etc
/// </summary>
public class Game : MonoBehaviour {
	#region Constants
	
	/// <summary>
	/// Player prefs key holding the whole SaveData as one JSON string; LoadSave reads it and
	/// SaveGame writes it.
	/// </summary>
	private const string SAVE_NAME = "save";
    /// <summary>
    /// Coins spent on each paid random unlock; canAffordPrize, coinsToGo and UnlockRandomCharacter
    /// all compare against it.
    /// </summary>
    public const int PRIZE_COST = 200;
    #endregion

    #region Public Variables

    /// <summary>
    /// Marker shown ahead of the player when the score nears the stored best; Update places and
    /// hides it, and PrepareToRun and PreEndRun switch it off.
    /// </summary>
    public Transform highscoreCanvas;
    public Text highscoreText;
    /// <summary>
    /// When set in the inspector, Init sets the environment's superPowerCoinAmount to 2.
    /// </summary>
    public bool trailerMode;

    [SerializeField]
    private int _freeGiftFrequency = 10;

    /// <summary>
    /// Checked in Awake before Init, so all prefs are deleted and LoadSave then builds and saves a
    /// fresh SaveData.
    /// </summary>
    [SerializeField]
    private bool _wipeSaveOnload;

	/// <summary>
	/// Adds 1000 coins at the end of Init through the coins setter, which also raises the coin
	/// event and saves.
	/// </summary>
	[SerializeField]
	private bool _giveMoneyOnStart;

	[SerializeField]
	private string _storeURL;

	[SerializeField]
	private GameObject _ground;

	#endregion
	
	#region Private Variables
	
	/// <summary>
	/// Assigned in Init before the save loads; every static accessor dereferences it, so none of
	/// them works before this component's Awake has run.
	/// </summary>
	private static Game _instance;

	private UIManager _ui;

    private CameraMovement _cam;

	[SerializeField]
    private GoogleAnalyticsV3 _analytics;
	
	private ParticleManager _particleManager;

    private Database _database;

	/// <summary>
	/// Loaded in LoadSave before any component is found; the coins setter, EndRun and SaveGame all
	/// write through it.
	/// </summary>
	private SaveData _saveData;

	private RocketManager _rocketManager;
	
	private SoundManager _sound;

	private Player _player;

	private EnvironmentManager _environment;

	[SerializeField]
	private GiftAnimation _giftAnimation;

    [SerializeField]
    private PrizeMachine _prizeMachine;

    private ScreenshotTaker _screenShotTaker;

    private Purchaser _purchaser;

    /// <summary>
    /// Backing field for score; PrepareToRun sets it to 0 and Update raises it by one per point.
    /// </summary>
    private int _score;

    /// <summary>
    /// Seconds gathered since the last point; Update compares it with the score delay and sets it
    /// back to 0 on each point.
    /// </summary>
    private float _timer;

    /// <summary>
    /// Allocated once at screen size in Init; TakeScreenShot hands back this same texture on every
    /// call.
    /// </summary>
    private Texture2D _screenShot;

    private float _prevDest;

	#endregion
	#region Properties

	public static Game Instance
	{
		get 
        { 
			return _instance; 
		}
	}

	public static GoogleAnalyticsV3 analytics
	{
		get 
        { 
			return _instance._analytics; 
		}
	}

	public static int sessionsPlayed
	{
		get;
		private set;
	}

    public static bool canAffordPrize
    {
        get
        {
            // With 150 coins this is false, and coinsToGo then reports 50.
            return coins >= PRIZE_COST;
        }
    }

    public static bool hasUnlockableCharacters
    {
        get
        {
            return (DB.charachters.FindAll(c => !c.special && !c.unlocked && !c.hidden && !c.halloweenPack && !c.packAll).Count > 0);
        }
    }

    public static int coinsToGo
    {
        get
        {
            // Never negative: 250 coins gives 0, 120 coins gives 80.
            return coins < PRIZE_COST ? PRIZE_COST - coins : 0;
        }
    }

    /// <summary>
    /// Gets the player coins
    /// </summary>
	public static int coins
    {
		get 
        {
            return _instance._saveData.coins;
		}
        set
        {
            // Assigning the current amount does nothing; any other value is stored, sent to
            // listeners and saved to prefs, so each coin pickup writes the save.
            if (value != _instance._saveData.coins)
            {
                _instance._saveData.coins = value;
                EventManager.onCoinAmountDidChange.RaiseEvent(value);
                SaveGame();
            }
        }
	}

    /// <summary>
    /// Gets the current score
    /// </summary>
	public static int score
    {
		get 
        { 
			return _instance._score; 
		}
        set
        {
            // Unlike coins there is no change check: every assignment, including the reset to 0,
            // raises onScoreDidChange.
            _instance._score = value;
            EventManager.onScoreDidChange.RaiseEvent(_instance._score);
        }
	}

    /// <summary>
    /// Gets the screen shot taker object
    /// </summary>
    public static ScreenshotTaker screenShotTaker
    {
        get
        {
            return _instance._screenShotTaker;
        }
    }

    /// <summary>
    /// Gets the update url
    /// </summary>
	public static string storeURL
    {
		get 
        { 
			return _instance._storeURL; 
		}
	}

    public static UIManager UI
    {
        get
        {
            return _instance._ui;
        }
    }

	public static PrizeMachine PrizeMachine
	{
		get 
        { 
			return _instance._prizeMachine; 
		}
	}

	public static SaveData SaveData
	{
		get 
        { 
			return _instance._saveData; 
		}
	}

	public static CameraMovement Camera
	{
		get 
        { 
			return _instance._cam; 
		}
	}

	public static ParticleManager ParticleManager
	{
		get 
        { 
			return _instance._particleManager; 
		}
	}

	public static Database DB
	{
		get 
        { 
			return _instance._database; 
		}
	}

	public static SoundManager Sound
	{
		get 
        { 
			return _instance._sound; 
		}
	}
	
	public static EnvironmentManager Environment
	{
		get 
        { 
			return _instance._environment; 
		}
	}

	public static GiftAnimation GiftAnimation
	{
		get 
        { 
			return _instance._giftAnimation; 
		}
	}

	public static RocketManager RocketManager
	{
		get 
        { 
			return _instance._rocketManager; 
		}
	}

	public static Player Player
	{
		get 
        { 
			return _instance._player; 
		}
	}

    public static Purchaser Purchaser
    {
        get
        {
            return _instance._purchaser;
        }
    }
	#endregion	

	#region Status Variables

	public static bool isPlaying
	{
		get;
		private set;
	}
    
	/// <summary>
	/// Seconds in the current run, advanced in Update only while isPlaying and set to 0 in
	/// PrepareToRun.
	/// </summary>
	public static float runTimer
	{
		get;
		private set;
	}

	public static bool isLoading
	{
		get;
		private set;
	}

	public static bool isPaused
	{
		get;
		private set;
	}

	public static bool newBest
	{
		get;
		private set;
	}

	/// <summary>
	/// Holds the success flag passed to OnRealTimeLoaded.
	/// </summary>
	public static bool isInRealtimeSync
	{
		get;
		private set;
	}

    public static bool isTV
    {
        get;
        private set;
    }

    public static DateTime currentTime
    {
        get
        {
            // Local device clock; gift timers and saved session times follow any change the user
            // makes to the device time.
            return DateTime.Now;
        }
    }

	#endregion

    #region Unity Calls

    private void Awake()
    {
        if (_wipeSaveOnload)
        {
            PlayerPrefs.DeleteAll();
        }

        // Init runs first; the tvOS flag is set only after all managers are initialized.
        Init();

        isTV = Application.platform == RuntimePlatform.tvOS;
    }

    #endregion

    #region Social
    public static void OnLoginFailed()
    {

    }
    #endregion

    #region Game Init

    /// <summary>
    /// Initialize the game, searching for the necessary components, the save file, creating cache lists and objecst
    /// </summary>
    private void Init()
    {
        // Localization is set up first, and only when a Local component exists in the scene.
        Local local = FindObjectOfType<Local>();
        if (local)
        {
            local.Init();
            Local.LocalizeAll();
        }
        try
        {
            Debug.Log("analytics initialized");
        }
        catch (Exception e)
        {
            Debug.LogError("Unable to initialize analytics: " + e.Message);
        }

        //Define the current instance of the game static variable
        _instance = this;
		
		//Do stuff that require a load save
		EventManager.onGameWillLoad.RaiseEvent();
		// The save must be loaded before components are found and initialized, because
		// SetCurrentCharacter and InitializeComponents read SaveData; the two events let listeners
		// act before and after the load.
		LoadSave ();
		EventManager.onSaveDidLoad.RaiseEvent();

        //Initilize the arrays and lists of the class
        FindComponents();
        // The database must be ready before SetCurrentCharacter, which reads DB.charachters.
        DB.Init();
        SetCurrentCharacter();
		InitializeComponents ();
		// Applies the saved shadow choice to the scene light.
		TurnOffShadows (SaveData.noShadows);
		
        //Delgates subscribe
        AddEventListeners();

		//now everything should be loaded
		EventManager.onGameDidLoad.RaiseEvent();
		// Sends the loaded coin count once so coin displays start from the saved value.
		EventManager.onCoinAmountDidChange.RaiseEvent(coins);
		// The saved objective data goes through ObjectiveManager.Init and its result replaces the
		// stored array.
		_saveData.objectivesData = ObjectiveManager.Init (_saveData.objectivesData);

		// The first run is prepared with the start screen shown.
		PrepareToRun (true);
        _screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);

		GooglePlayServices.Authenticate (true);

        Application.targetFrameRate = 60;
		// Effects volume is set to 0.7 on every launch, replacing whatever was saved.
		SaveData.soundSettings.effectsVol = .7f;

		if (_giveMoneyOnStart) 
			coins += 1000;

        if(trailerMode)
            Environment.superPowerCoinAmount = 2;
    }

    public static void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        // Events are forwarded only when an analytics component is assigned; otherwise they are
        // dropped.
        if (_instance._analytics != null)
        {
            _instance._analytics.LogEvent(eventCategory, eventAction, eventLabel, value);
        }
    }

    private void OnApplicationPause(bool paused)
    {
        // When the app returns to the foreground during an unpaused run, the pause menu opens, so
        // play does not resume by itself.
        if(!paused && isPlaying && !isPaused)
        {
            UI.OnPausePressed();
        }
    }

    private void OnRealTimeLoaded(DateTime date, bool success)
    {
        isInRealtimeSync = success;
        
        // The fetched date is stored as the last session time only when it was parsed.
        if(success)
            _saveData.lastSessionTime = date.ToString();
    }

    public static Texture2D TakeScreenShot()
    {
        return _instance._screenShot;
    }

    private void OnAuthComplete(bool success)
    {

    }

    private IEnumerator GetWorldTime(Action<DateTime, bool> onLoad)
    {
        WWWForm form = new WWWForm();
        form.AddField("X-Mashape-Key", "YOUR_MASHAPE_KEY");
        form.AddField("Accept", "text/plain");

        WWW www = new WWW("https://timezonedb.p.mashape.com/?key=YOUR_TIMEZONEDB_KEY&format=xml&lat=34.048108&lng=-118.244705&time=1358474681&zone=America%2FLos_Angeles", form);
        yield return www;

        DateTime result = new DateTime();
        bool success = false;

        // A missing or unparsable DATE header leaves result at its default and success false, and
        // onLoad still gets called.
        if(www.responseHeaders.ContainsKey("DATE"))
            success = DateTime.TryParse(www.responseHeaders["DATE"], out result);

        onLoad(result, success);

        yield return null;
    }

    /// <summary>
    /// Initializes various stuff on the game, as soon as the save locks are loaded
    /// </summary>
    void InitializeComponents()
    {
        // The database merges the saved character data and the result is stored back before the
        // selector and purchaser receive the character list.
        SaveData.charachterData = DB.LoadCharacters(SaveData.charachterData);
        DB.selector.Init(DB.charachters.ToArray());
        Player.Init();
        Sound.Init();
		UI.Init ();	
        ParticleManager.Init();
        Camera.Init();
        RocketManager.Init();
        Environment.Init();
        PrizeMachine.Init();
        Purchaser.Init(DB.charachters.ToArray());
    }

    /// <summary>
    /// Wipe the original save and replace it with a new one
    /// </summary>
    void CreateNewSaveFile()
    {
        // The SaveData constructor stamps creation, last session and gift start times with now, so
        // the gift timer starts with the save.
        _saveData = new SaveData();
        SaveGame();
    }
	
    /// <summary>
    /// If there's no save file, create a new one
    /// </summary>
    void LoadSave()
    {
        // Without the key a fresh save is created and written at once; otherwise the stored JSON
        // is parsed into a new SaveData.
        if (!PlayerPrefs.HasKey(SAVE_NAME))
        {
            CreateNewSaveFile();
        }
        else
        {
			_saveData = JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString(SAVE_NAME));
        }
    }

    /// <summary>
    /// Search and define the components of the game, allong with their arrays and lsits
    /// </summary>
    void FindComponents()
    {
        _instance = this;
		// UI, camera, player, rocket manager and screenshot taker are searched across the scene;
		// the particle, database, sound, environment and purchaser managers must be children of
		// this object.
		_ui = FindObjectOfType<UIManager> ();
		_particleManager = GetComponentInChildren<ParticleManager> ();
        _cam = FindObjectOfType<CameraMovement> ();
        _database = GetComponentInChildren<Database>();
		_sound = GetComponentInChildren<SoundManager>();
        _player = FindObjectOfType<Player>();
        _environment = GetComponentInChildren<EnvironmentManager>();
        _purchaser = GetComponentInChildren<Purchaser>();
        _rocketManager = FindObjectOfType<RocketManager>();

        _screenShotTaker = FindObjectOfType<ScreenshotTaker>();
        // The taker is found before being deactivated, because FindObjectOfType skips inactive
        // objects.
        _screenShotTaker.gameObject.SetActive(false);
    }

    void AddEventListeners()
    {
        
    }
    #endregion

    #region Settings
    /// <summary>
    /// Turn on or off the scene shadows
    /// </summary>
    public static void TurnOffShadows(bool noShadows)
    {
        // A true argument turns shadows off; the first Light found gets no shadows or hard
        // shadows, and the choice is stored in the save.
        EventManager.settingsScreenEvents.RaiseEvent(EventManager.SettingsScreen.NoShadowsButton);
        FindObjectOfType<Light>().shadows = noShadows ? LightShadows.None : LightShadows.Hard;
        SaveData.noShadows = noShadows;
    }
    #endregion

    #region Prize Machine Stuff

    public static void UnlockCharacter(Character character)
    {
        // Marks the character, logs it with its index, then saves all character data and the save
        // to prefs.
        character.unlocked = true;
		LogEvent("Characters", "CharacterUnlocked", character.name, character.index);
        SaveCharacters();
    }

    public static Character UnlockRandomCharacter()
    {
        Character character = null;
        // Null is returned with no change when coins are short or no eligible character is locked;
        // coins are spent only once a character is picked. With 230 coins and one candidate, coins
        // drop to 30 and that character unlocks.
        if (coins >= PRIZE_COST)
        {
            List<Character> charachtersToUnlock = DB.charachters.FindAll(c => !c.special && !c.unlocked && !c.hidden);
            if (charachtersToUnlock.Count > 0)
            {
                SaveData.charactersWon++;
                character = charachtersToUnlock.Random();
                coins -= PRIZE_COST;
                UnlockCharacter(character);
                DB.selector.UnlockCell(character.index);
                // A selection of 0 means a random character each run, so it is kept; otherwise the
                // won character becomes selected and the selector is flagged so the next
                // PrepareToRun applies it.
                if (SaveData.selectedCharacter != 0)
                {
                    SaveData.selectedCharacter = character.index;
                    UI.selectorMenu.selected = character.index;
                    UI.selectorMenu.pendingChanges = true;
                }
            }
        }

        return character;
    }

    public static Character UnlockRandomCharacterForFree()
    {
        Character character = null;
        // Same steps as UnlockRandomCharacter, without the coin check or cost.
        List<Character> charachtersToUnlock = DB.charachters.FindAll(c => !c.special && !c.unlocked && !c.hidden);
        if (charachtersToUnlock.Count > 0)
        {
            SaveData.charactersWon++;
            character = charachtersToUnlock.Random();
            UnlockCharacter(character);
            DB.selector.UnlockCell(character.index);
            if (SaveData.selectedCharacter != 0)
            {
                SaveData.selectedCharacter = character.index;
                UI.selectorMenu.selected = character.index;
                UI.selectorMenu.pendingChanges = true;
            }
        }

        return character;
    }

    /// <summary>
    /// Give coins for free, after the free giftick period expired
    /// </summary>
    public static void RecieveFreeGift(int amount)
    {
        // Counts the gift and restarts the gift period from now; the coins setter then saves these
        // fields with the new amount when amount is not 0.
        SaveData.freeGiftsObtained++;
        LocalNotification.PacketLocalNotifications();
        SaveData.freeGiftStartTime = currentTime.ToString();
        coins += amount;
    }
    #endregion
    #region Public Methods

    public static void Vibrate()
    {
        if(SaveData.useVibration)
            Handheld.Vibrate();
    }

    public static TimeSpan GetTimeLeftToNextGift()
    {
        // The first gift has no waiting time; each later one needs six hours from the last start.
        // Start 10:00 with one gift taken gives 16:00, so at 15:00 one hour is left; a negative
        // span means a gift is ready.
        TimeSpan freeGiftPeriod = SaveData.freeGiftsObtained == 0 ? new TimeSpan(0, 0, 0) : new TimeSpan(6, 0, 0);
        DateTime timeWhenCanGet = DateTime.Parse(SaveData.freeGiftStartTime) + freeGiftPeriod;
        TimeSpan timeLeft = timeWhenCanGet - currentTime;
        return timeLeft;
    }

    public static string GetTimerString(TimeSpan timeLeft)
    {
        // Picks the largest nonzero unit: 1 h 5 m uses the hours format with 1 and 5, while spans
        // under an hour or negative fall to the minutes format.
        if (timeLeft.Days > 0)
        {
            return string.Format(Local.Localize("FREE GIFT IN {0}D {1}H {2}M"), timeLeft.Days, timeLeft.Hours, timeLeft.Minutes);
        }
        else if (timeLeft.Hours > 0)
        {
            return string.Format(Local.Localize("FREE GIFT IN {0}H {1}M"), timeLeft.Hours, timeLeft.Minutes);
        }
        else
        {
            return string.Format(Local.Localize("FREE GIFT IN {0}M"), timeLeft.Minutes);
        }
    }

    private void OnApplicationQuit()
    {
        // Whole seconds since the app started are added to the total before the save is written.
        SaveData.secondsSpentInGame += (int)Time.realtimeSinceStartup;
        SaveData.lastSessionTime = currentTime.ToString();
        SaveGame();
    }

    #endregion

    /// <summary>
    /// Frame counter raised once per Update and wrapped to 0 at int.MaxValue.
    /// </summary>
    public static int lastFrame;

    /// <summary>
    /// Every frame, updates the frame counter, the run timer, the score and the highscore marker
    /// </summary>
    private void Update()
    {
        lastFrame++;

        if (lastFrame >= int.MaxValue)
            lastFrame = 0;

        if (isPlaying)
        {
            runTimer += Time.deltaTime;

            _timer += Time.deltaTime;

            // A point every second, or every half second while a power-up is active once at least
            // one session was played.
            float scoreDelay = (Environment.isPowerUpEnabled && SaveData.totalSessionsPlayed > 0) ? 0.5f : 1;

            // While steering without a power-up no point is given, but _timer was already
            // advanced, so a point comes on the first frame steering stops.
            if (Player.isSteering && !Environment.isPowerUpEnabled)
                return;

            if (_timer >= scoreDelay)
            {
                _timer = 0;
                score++;
                int best = _saveData.classicMode ? _saveData.classicModeHighscore : _saveData.highScore;
				// The marker appears once per run when the score reaches two below the mode's
				// best; a best of 50 shows it at 48. best above 0 keeps it hidden before any best
				// exists.
				if(score == best-2 && !hightScoreShowed && best > 0)
				{
					hightScoreShowed = true;
					highscoreCanvas.gameObject.SetActive(true);

                    // Placed at the point GetPosOnPlayerWay(5) returns, raised to a height of 10.
                    Vector3 dir = Game.Environment.GetPosOnPlayerWay(5);
                    dir.y = 10;
					highscoreCanvas.position = dir;
					highscoreText.text = Local.Localize("TOP")+" " + best.ToString();
				}

				if(hightScoreShowed)
				{
					// Hidden once the player is more than 2000 units away, checked only on frames
					// that award a point.
					if(highscoreCanvas.gameObject.activeSelf && Vector3.Distance(highscoreCanvas.transform.position, Game.Player.cachedTransform.position) > 2000)
					{
						highscoreCanvas.gameObject.SetActive(false);
					}
				}
            }
        }
    }

	/// <summary>
	/// Cleared in PrepareToRun so each run can show the marker once.
	/// </summary>
	private bool hightScoreShowed = false;
    /// <summary>
    /// Called when a coin id pocked up, iterate coin count
    /// </summary>
    /// <param name="coin">The coin that has been picked</param>
    public static void PickUpCoin(Coin coin)
    {
        // The pickup event is raised before the coin is added, and the setter then saves.
        EventManager.onCoinPickedUp.RaiseEvent(coin);
        coins++;
    }

    /// <summary>
    /// Called when the game first loads, set's the player caracther according to the last selected character on selection screen
    /// Called when a new player is selected
    /// </summary>
    private static Character m_currentRandChar;
    public static void SetCurrentCharacter()
    {
		// Halloween-pack and all-pack entries resolve to a random Halloween or unlocked character;
		// others are used as is. When nothing resolves, the first unlocked character becomes
		// selected.
		Character c = GetCurentCharachter ();
		if (c != null)
			LogEvent("Characters", "CharacterChanged", c.name, c.index);
        if (c != null)
        {
            if(c.halloweenPack)
            {
                List<Character> temp = DB.charachters.FindAll(character => character.halloween);
                Character tempChar = temp.Random();

                while (tempChar == m_currentRandChar)
                {
                    tempChar = temp.Random();
                }

                m_currentRandChar = tempChar;

                c = tempChar;
            }
            else if(c.packAll)
            {
                List<Character> temp = GetUnlockedCharacters();
                Character tempChar = temp.Random();

                while (tempChar == m_currentRandChar)
                {
                    tempChar = temp.Random();
                }

                m_currentRandChar = tempChar;

                c = tempChar;
            }

            Player.SetCharacter(c);
        }
        else
        {
            SaveData.selectedCharacter = GetUnlockedCharacters()[0].index;
            c = GetCurentCharachter();
            Player.SetCharacter(c);
        }
    }

	public static Character GetCurentCharachter()
    {
		// Index 0 means random: with two or more unlocked characters a pick differing from the
		// last one is returned, with one that one, with none null.
		if (SaveData.selectedCharacter == 0) //just to keep the super powerfull char in case of purchase before selection unlock trigger
        {
			List<Character> unlockedChars = GetUnlockedCharacters();
            if (unlockedChars.Count > 1)
            {
                Character tempChar = unlockedChars.Random();

                while (tempChar == m_currentRandChar)
                {
                    tempChar = unlockedChars.Random();
                }

                m_currentRandChar = tempChar;

                return tempChar;
            }
            else if (unlockedChars.Count > 0)
            {
				return unlockedChars[0];
			}

			return null;
		}

		// Indices past the list give null, which SetCurrentCharacter turns into the first unlocked
		// character.
		return SaveData.selectedCharacter < DB.charachters.Count? DB.charachters[SaveData.selectedCharacter] : null;
	}

	public static List<Character> GetUnlockedCharacters()
    {
		return DB.charachters.FindAll(c => !c.special && c.Unlocked && !c.hidden);
	}

    #region Game Progress
    /// <summary>
    /// Called when the player dies, check for new high scores, submition of the score, resize the UI for the game over panel
    /// </summary>
    public static void EndRun()
    {
        // The best score of the current mode is read before comparing with this run.
        int highscore = SaveData.classicMode ? SaveData.classicModeHighscore : SaveData.highScore;

		if(Social.localUser.authenticated)
		{
            string leaderboardToSubmit = null;
            // When a user is signed in, the run's score goes to a leaderboard chosen by the local
            // day of the week.
            string day = DateTime.Now.DayOfWeek.ToString();

            switch(day)
            {
                case "Sunday": leaderboardToSubmit = "LEADERBOARD_ID_SUNDAY"; break;
                case "Monday": leaderboardToSubmit = "LEADERBOARD_ID_MONDAY"; break;
                case "Tuesday": leaderboardToSubmit = "LEADERBOARD_ID_TUESDAY"; break;
                case "Wednesday": leaderboardToSubmit = "LEADERBOARD_ID_WEDNESDAY"; break;
                case "Thursday": leaderboardToSubmit = "LEADERBOARD_ID_THURSDAY"; break;
                case "Friday": leaderboardToSubmit = "LEADERBOARD_ID_FRIDAY"; break;
                case "Saturday": leaderboardToSubmit = "LEADERBOARD_ID_SATURDAY"; break;
            }

			LeaderBoard.ReportScore(_instance._score, leaderboardToSubmit);
		}
		
		// Only a strictly higher score replaces the mode's best; an equal score leaves newBest
		// false and skips the extra report and save.
		if (highscore < _instance._score)
        {
            if (SaveData.classicMode)
                _instance._saveData.classicModeHighscore = _instance._score;
            else
		        _instance._saveData.highScore = _instance._score;

            newBest = true;
			
			if(Social.localUser.authenticated)
			{
                string classicLeaderboard = SaveData.classicMode ? "LEADERBOARD_ID_CLASSIC" : "LEADERBOARD_ID_HIGHSCORES";

				LeaderBoard.ReportScore(SaveData.classicMode ? _instance._saveData.classicModeHighscore : _instance._saveData.highScore, classicLeaderboard);
			}
			
			EventManager.onNewBestScored.RaiseEvent(_instance._score);
            SaveGame();
        }

        // TakeScreen gets two callbacks: the first fills the snapshot label with score and best
        // and shows it, the second hides it.
        screenShotTaker.TakeScreen(UI.gameOverSnaphotSprite, UI.SaveGameOverSnapshot, () =>
        {
            UI.gameOverScreen.screenShotScoreText.transform.parent.gameObject.SetActive(true);
            UI.gameOverScreen.screenShotScoreText.text = (score + "\n" + Local.Localize("TOP") + " " + (SaveData.classicMode ? SaveData.classicModeHighscore : SaveData.highScore));
        }, () =>
            {
                UI.gameOverScreen.screenShotScoreText.transform.parent.gameObject.SetActive(false);
            });
		
		EventManager.onGameOver.RaiseEvent ();
    }

    static void OnScoreLoaded(UnityEngine.SocialPlatforms.IScore[] scores)
    {
        for (int i = 0; i < scores.Length; i++)
        {
            var score = scores[i];
        }
    }

	public static void PreEndRun(bool showRetry = false)
	{
		// Stops the run and clears lives, sounds and controls. The first death after
		// StartLoadingRun opens the retry screen; a later death goes to EndRun and the game-over
		// UI.
		UI._pauseButton.gameObject.SetActive (false);
        Environment.diedhavingSuperPowerSpawned = Environment.isPowerUpSpawned;
        
	    newBest = false;

        UI.lifebar.SetLifes(0);

		Sound.PauseChest();
		Sound.PauseTeleport ();
        Environment.isReadyToTeleport = false;
		Sound.PlayMusic (Sound.endTheme);
        _instance.highscoreCanvas.gameObject.SetActive(false);
		UI.HideControls();

        // Counted on every death, so a retried run is counted again.
        SaveData.totalSessionsPlayed++;
        _instance.interstitialCount++;
        sessionsPlayed++;

        RocketManager.CancelInvoke();

		isPlaying = false;

        // _usedRetry is cleared by the parameterless StartLoadingRun, giving each run started
        // there one retry.
        if (!_instance._usedRetry)
        {
            _instance._usedRetry = true;
            UI.ShowRetryScreen(1.5f);
        }
        else
        {
            EndRun ();
            UI.OnGameOver (1);
        }
    }
    #endregion
public bool restoreCheck;
    public int interstitialCount;

    static void OnScoreSubmitted(bool success)
    {

    }

    /// <summary>
    /// Serializes save into a json string and save the string into a prefs
    /// </summary>
    public static void SaveGame()
    {
        // The whole save goes into one pref as compact JSON and is flushed to disk at once.
        PlayerPrefs.SetString(SAVE_NAME, JsonUtility.ToJson(_instance._saveData, false));
        PlayerPrefs.Save();
    }

    private bool _usedRetry;

    public static void ShowEnvironment(bool show)
    {

    }

    #region Start Groud / Theme stuff

    /// <summary>
    /// Start the countdown and load a new level
    /// </summary>
    public static void StartLoadingRun()
    {
		// Restarts the ground from the start theme and clears the retry flag, then, behind the
		// loading UI, waits for LoadEnvironment and prepares a run with the start screen.
		Environment.proceduralGround.BeginFromStartTheme ();
		Player.ResetPos();
        _instance._usedRetry = false;
        UI.LoadUnderTheHood(() =>{
            LoadEnvironment(() =>
            {
				UI.EndLoadUnderTheHood();
                PrepareToRun(true);
                UI.startScreen.SetModeText();
		        Character c = DB.charachters[SaveData.selectedCharacter];
		        // Random-type selections (index 0, Halloween pack or all pack) get a new random
		        // character for each run.
		        if(SaveData.selectedCharacter == 0 || c.halloweenPack || c.packAll)
                    SetCurrentCharacter();
            });
        });
    }

    public static void StartLoadingRun(System.Action action)
    {
        // Same flow without the start screen: PrepareToRun(false) starts the countdown, then
        // action runs.
        Player.ResetPos();

        UI.LoadUnderTheHood(() => {
            LoadEnvironment(() =>
            {
                UI.EndLoadUnderTheHood();
                PrepareToRun(false);
                action();
            });
        });
    }
    /// <summary>
    /// Set a run to be prepared
    /// </summary>
    public static void PrepareToRun(bool showStartScreen = true)
	{
        // Resets run state; selector changes flagged by unlocks or the menu are applied here,
        // before the player is reset.
        runTimer = 0;
        score = 0;

		_instance.highscoreCanvas.gameObject.SetActive(false);

		_instance.hightScoreShowed = false;

        if(UI.selectorMenu.pendingChanges)
        {
            UI.selectorMenu.pendingChanges = false;
            SetCurrentCharacter();
        }

        Player.ResetPos();
        Player.reset();
        Environment.proceduralGround.OnPrepare();

        Environment.reset();

        // The first two sessions get coins placed at the start.
        if (SaveData.totalSessionsPlayed < 2)
            Environment.PlaceStartCoins();

        RocketManager.ResetRockets();
        
        // Either the start screen waits for the player, or the countdown calls StartRun when it
        // ends.
        if (showStartScreen)
        {
            UI.ShowStartScreen ();
        }
        else
        {
            UI.HideLogo ();
			UI.StartCount(StartRun);
        }
        
        UI.ShowBars(true);
        
        // Unused assets are freed and a collection is forced each time a run is prepared.
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Saves the current character infos
    /// </summary>
    public static void SaveCharacters()
    {
        SaveData.charachterData = DB.SaveCharacters(SaveData.charachterData);
        SaveGame();
    }
	
    /// <summary>
    /// Initialize the game sessions, starting the player movement, gathering the game speed and activation of the ui
    /// </summary>
	public static void StartRun()
	{
        // Hides the banner, sets three lives and plays the current theme's music before isPlaying
        // lets Update count points.
        EventManager.mainScreenEvents.RaiseEvent(EventManager.MainScreenEvent.TapToPlay);
		AdsService.SharedInstance ().HideBanner ();
		UI.lifebar.SetLifes (3);
        Sound.PlayMusic(Environment.proceduralGround.themes[Environment.proceduralGround.currentTheme].music);
        isLoading = false;
        Player.StartRun();
        isPlaying = true;
		isPaused = false;
		
        EventManager.onRunDidStart.RaiseEvent();
        UI.ShowSpaceForAds(false);
        // The banner is hidden again four seconds later.
        _instance.StartCoroutine(_instance.delayBanner());
    }

    /// <summary>
    /// Starts loading the environment and calls back when it is done
    /// </summary>
    /// <param name="onLoad">Called once the environment is loaded</param>
    static void LoadEnvironment(Action onLoad)
    {
        isLoading = true;

        EventManager.onEnvironmentLoadDidStart.RaiseEvent();
        // The load is a fixed half-second wait before onLoad; isLoading stays true until StartRun
        // clears it.
        _instance.StartCoroutine(_instance.dummyLevelLoad(onLoad));
    }

    IEnumerator delayBanner()
    {
        yield return new WaitForSeconds(4);

        AdsService.SharedInstance().HideBanner(); // For periodic full screen ads, call HideBannerView at 4 seconds after GameOverPanel appears. Some ad like adMob's is shown for 2seconds, so it needs more wait. Also it will hide when banner is clicked.
    }

    IEnumerator dummyLevelLoad(Action onFinish)
    {
        yield return new WaitForSeconds(.5f);
        onFinish();
    }

    #endregion

    #region Pause and resume
    /// <summary>
    /// Pause the game, turn timeScale to 0 and hide the controls
    /// </summary>
    public static void Pause()
    {
        // Time scale 0 stops deltaTime-driven motion, and isPlaying false stops Update from
        // scoring.
        Time.timeScale = 0;
        isPlaying = false;
        isPaused = true;
		
        UI.HideControls();
		Sound.MuteAll (true);
    }

	/// <summary>
	/// Resume the game, returning timeScale to 1, an restore player controls
	/// </summary>
	public static void Resume()
    {
        Time.timeScale = 1;
        isPaused = false;
        isPlaying = true;
		
		// Mute state is restored from the save rather than unmuting everything.
		Sound.MuteMusic (SaveData.muteSound);
		Sound.MuteEffects (SaveData.muteEffects);
    }
    #endregion

    public static void SetTimeScale(float scale)
    {
        Time.timeScale = scale;
        // The physics step scales with time scale, so scale 0.5 gives 0.01 seconds and physics
        // steps per scaled second stay the same.
        Time.fixedDeltaTime = 0.02f * scale;
    }
}
