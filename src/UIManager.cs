/*
 * Drives the game's screen-space interface from one component. Init finds child widgets by
 * hierarchy path, initializes the sub-screens and subscribes to game events, after which the
 * score, coin and best-score texts update from those events. Most visual changes (background
 * fades, logo slides, share-panel slide, super-power frame fade and both countdowns) run as
 * coroutines on this component. LoadUnderTheHood and the photo-frame methods call
 * StopAllCoroutines first, so they cancel any transition still running. Update keeps easing the
 * top bar toward the height chosen by ShowSpaceForAds and eases the coin text back to its resting
 * scale.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ZALTANO;

public class UIManager : MonoBehaviour
{
	public enum ScreenType
	{
		Main,
		GamePlay,
		CharSelection,
		GameOver,
		FreeGift,
		WinAPrize,
		SharePhoto,
		Settings
	}

	public StartGameScreen startScreen { get; private set; }

	public CharacterSelectorMenu selectorMenu { get; private set; }

	public GameOverScreen gameOverScreen { get; private set; }

	public RectTransform logoRect { get; private set; }


	/// <summary>
	/// Gives the logo's horizontal offset as a fraction of canvas width: RemovingLogo reads it at t
	/// and ShowingLogo at 1 - t, so a value of 0 leaves the logo in place and 1 moves it one canvas
	/// width to the left.
	/// </summary>
	public AnimationCurve logoCurve;

	public FreeGiftMenu freeGiftMenu { get; private set; }

	public PrizeMenu prizeMenu { get; private set; }

	public SettingsMenu settingsMenu { get; private set; }

	public Text coinText { get; private set; }
	public RectTransform coinRect { get; private set; }
	public RectTransform coinBar;

	public Text scoreText { get; private set; }

	public Text bestText { get; private set; }

	public Text powerUpTimer { get; private set; }

	public Joystick joystick { get; private set; }

	public RetryScreen retryScreen { get; private set; }

	public Image backroundImage { get; private set; }

	public bool fromGameOverScreen { get; set; }

	/// <summary>
	/// Given a snapshot in Init and replaced by reference in SavePrizeSnapshot.
	/// </summary>
	public Texture2D prizeSnapshotSprite { get; private set; }

	public string shareMessage { get; set; }

	/// <summary>
	/// ShowPhotoFrame sets this true at once; showingPhotoFrame sets it to the target state when
	/// the slide ends.
	/// </summary>
	public bool photoShown { get; private set; }


	private Text _pauseText;
	public ZALTANORaycaster _pauseButton;
	/// <summary>
	/// Blocks Unpause while a countdown is running, so extra taps on the overlay don't start a
	/// second countdown; Unpausing clears it at the end.
	/// </summary>
	private bool _isUnpausing;

	/// <summary>
	/// The background image's color as captured in InitializeComponents, before any pause or fade
	/// changes it; the fades go back to this color.
	/// </summary>
	private Color _backgroundColor;

	private RectTransform _scoreRect;
	private RectTransform _coinTextRect;

	private GameObject _joystick;

	/// <summary>
	/// Full coin-bar width, read in Init before SetCoinCount(0, 20) shrinks the bar to zero; if the
	/// order were swapped, every later width would come out as zero.
	/// </summary>
	private float _coinBarWidth;

	public Image superPowerFrame;

	public RectTransform reloadingBarRect;
	public RectTransform topBarRect;
	private Image reloadingBarImage;
	public GameObject reloadingBarContainer;
	public GameObject coinCounterContainer;
	/// <summary>
	/// Target anchored y of the top bar: -100 while space for ads is shown, 0 otherwise; Update
	/// eases the bar toward it.
	/// </summary>
	private float m_barYpos;

	private float _reloadingBarWidth;

	/// <summary>
	/// Resting scale of the coin text; ScaleUpCoinText enlarges it and Update eases it back.
	/// </summary>
	private Vector3 _coinScale;

	public Material backgroundGradientMat;

	/// <summary>
	/// FindComponents has to run before InitializeComponents and AddListeners, because both use the
	/// fields it fills.
	/// </summary>
	public void Init()
	{
		lifebar.Init();

		FindComponents();
		InitializeComponents();
		AddListeners();

		bestText.gameObject.SetActive(false);
		scoreText.gameObject.SetActive(false);
		_pauseButton.gameObject.SetActive(false);
		_pauseText.gameObject.SetActive(false);

		// The background stays visible for one second, then FirstShow fades it out.
		Invoke("FirstShow", 1f);

		HideControls();
		_coinBarWidth = coinBar.sizeDelta.x;
		_reloadingBarWidth = reloadingBarRect.sizeDelta.x;
		SetCoinCount(0, 20);
        reloadingBarImage = reloadingBarRect.GetComponent<Image>();

        _coinScale = _coinTextRect.localScale;

        // Keeps the material's starting colors so SetBackgroundGradient(float) always applies its
        // alpha to these base colors, not to whatever the material currently holds.
        gradientBackground1 = backgroundGradientMat.GetColor("_Color");
        gradientBackground2 = backgroundGradientMat.GetColor("_Color2");

        // Tapping anywhere on the share panel slides it back down.
        sharePanel.GetComponent<ZALTANORaycaster>().onPointerDown += HidePhotoFrame;
        coinRect = coinText.rectTransform.GetChild(0).GetComponent<RectTransform>();

        // Gives both snapshot fields a texture before either Save method has been called.
        gameOverSnaphotSprite = Game.screenShotTaker.CreateSnapShot();
        prizeSnapshotSprite = Game.screenShotTaker.CreateSnapShot();
        backroundImage.gameObject.SetActive(true);
        // Moving the background and then the logo to the end of the sibling order makes them draw
        // over the rest of the UI; ShowDefaulBackground later moves the background to index 0 so
        // it draws behind.
        backroundImage.rectTransform.SetAsLastSibling();
        logoRect.SetAsLastSibling();
	}


	public Lifebar lifebar;

	/// <summary>
	/// Toggles the coin bar's parent and the reloading bar together.
	/// </summary>
	public void ShowBars(bool show)
	{
		
		coinBar.parent.gameObject.SetActive(show);
		reloadingBarContainer.SetActive(show);
	}

	private Texture2D screenShot;
	public Image photoImg;
	public RectTransform sharePanel;

	/// <summary>
	/// Runs once showingPhotoFrame has slid the panel fully in. On device it encodes the displayed
	/// photo's texture as JPG, writes it to a fixed file under the persistent data path and passes
	/// that path to NativeShare. In the editor it only logs the message.
	/// </summary>
	void ShareCurrentSnapshot()
	{
		EventManager.gameOverScreenEvents.RaiseEvent(EventManager.GameOverScreen.ShareButton);
        if (!Application.isEditor)
        {
            byte[] fileBytes = photoImg.sprite.texture.EncodeToJPG();

            string path = Application.persistentDataPath + "/" + "share" + ".jpg";

            // Any file left from an earlier share is deleted before the new bytes are written.
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
            System.IO.File.WriteAllBytes(path, fileBytes);
            NativeShare.Instance.ShareScreenshotWithText(shareMessage, path);
        }
        else
        {
            Debug.Log(string.Format("{0}", shareMessage));
        }
       
    }

	/// <summary>
	/// Writes the material colors directly without updating the stored base colors, so a later
	/// SetBackgroundGradient(float) brings back the Init-time colors.
	/// </summary>
	public void SetBackgroundGradient(Color c1,Color c2)
	{
		backgroundGradientMat.SetColor("_Color", c1);
		backgroundGradientMat.SetColor("_Color2",  c2);
	}

	/// <summary>
	/// Applies alpha a to both Init-time base colors; OpenSelector passes 0.5.
	/// </summary>
	public void SetBackgroundGradient(float a)
	{
		backgroundGradientMat.SetColor("_Color", gradientBackground1.SetAlpha(a));
		backgroundGradientMat.SetColor("_Color2", gradientBackground2.SetAlpha(a));
	}

	/// <summary>
	/// Ratio = count / total; the width is the full width times the ratio, and the color moves from
	/// lightBlue to darkBlue by the ratio. With count 5 and total 20, the ratio is 0.25, so the bar
	/// is a quarter wide and a quarter of the way to darkBlue. Color.Lerp clamps to [0, 1], so a
	/// count above total widens the bar past full while the color stays darkBlue. A total of 0
	/// gives a non-finite ratio.
	/// </summary>
	public void SetCoinCount(int count, float total)
	{
		var normalizedValue = count / total;

		coinBar.sizeDelta = new Vector2(_coinBarWidth * normalizedValue, coinBar.sizeDelta.y);
		coinBar.GetComponent<Image>().color = Color.Lerp(lightBlue,darkBlue, normalizedValue);
	}

	/// <summary>
	/// Changes only the width; the bar keeps its current color.
	/// </summary>
	public void SetCoinCount(float normalizedValue)
	{
		coinBar.sizeDelta = new Vector2(_coinBarWidth * normalizedValue, coinBar.sizeDelta.y);
	}

	/// <summary>
	/// Paths are relative to this transform. If a child is renamed, FindChild returns null and the
	/// GetComponent call after it throws.
	/// </summary>
	private void FindComponents()
	{
		_scoreRect = transform.FindChild("topBar/score").GetComponent<RectTransform>();
		retryScreen = GetComponentInChildren<RetryScreen>();
		startScreen = GetComponentInChildren<StartGameScreen>();
		logoRect = transform.FindChild("logo").GetComponent<RectTransform>();
		scoreText = transform.FindChild("topBar/score/score_text").GetComponent<Text>();
		bestText = transform.FindChild("topBar/score/best_text").GetComponent<Text>();
		coinText = transform.FindChild("topBar/coin_text").GetComponent<Text>();
		_pauseButton = transform.FindChild("topBar/pause_button").GetComponent<ZALTANORaycaster>();
		backroundImage = transform.FindChild("background_image").GetComponent<Image>();
		_pauseText = transform.FindChild("pause_text").GetComponent<Text>();
		selectorMenu = GetComponentInChildren<CharacterSelectorMenu>();
		gameOverScreen = GetComponentInChildren<GameOverScreen>();
		freeGiftMenu = GetComponentInChildren<FreeGiftMenu>();
		prizeMenu = GetComponentInChildren<PrizeMenu>();
		settingsMenu = GetComponentInChildren<SettingsMenu>();
        _joystick = transform.FindChild("Joystick").gameObject;
        powerUpTimer = transform.FindChild("PowerUpTimer").GetComponent<Text>();
		joystick = _joystick.GetComponent<Joystick>();
        _coinTextRect = coinText.rectTransform;

        // The share panel starts hidden; showingPhotoFrame activates it.
        sharePanel.gameObject.SetActive(false);

		ShowSpaceForAds(true);
	}

	/// <summary>
	/// Fades the frame in or out; FlashSuperPowerFrame toggles it at once with no fade.
	/// </summary>
	public void ShowSuperPowerFrame(bool show)
	{
		StartCoroutine(ShowingSuperPowerFrame(show));
	}

	public void FlashSuperPowerFrame(bool show)
	{
		superPowerFrame.gameObject.SetActive(show);
	}

	/// <summary>
	/// The fades ignore time scale (third argument true), but the 0.5 s wait before deactivating
	/// uses scaled time.
	/// </summary>
	IEnumerator ShowingSuperPowerFrame(bool show)
	{
		if (show)
		{
			superPowerFrame.gameObject.SetActive(true);
			superPowerFrame.CrossFadeAlpha(1f, 0.5f, true);
		}
		else
		{
			superPowerFrame.CrossFadeAlpha(0f, 0.5f, true);
			yield return new WaitForSeconds(0.5f);
			superPowerFrame.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Records on the settings menu where it was opened from, lowers the top bar target to 0, hides
	/// the logo and start screen, then shows settings.
	/// </summary>
	public void OnSettingsPressed(bool fromGameOver)
	{
		settingsMenu.fromGameOverScreen = fromGameOver;
		ShowSpaceForAds(false);
		logoRect.gameObject.SetActive(false);
		startScreen.Hide(false);
		settingsMenu.Show(false);
	}

	/// <summary>
	/// switch between joystick and backroudn image tap screen
	/// 0 for tap
	/// 1 for joystick
	/// </summary>
	public void SwitchControls(int contols)
	{
		// Any value other than 0 shows the joystick.
		if (contols == 0)
		{
			_joystick.SetActive(false);

		}
		else
		{
			_joystick.SetActive(true);
		}
	}
	public void HideControls()
	{
		_joystick.SetActive(false);
	}

	private void InitializeComponents()
	{
		startScreen.Init();
		retryScreen.Init();
		selectorMenu.Init();
		freeGiftMenu.Init();
		gameOverScreen.Init();
		prizeMenu.Init();
		settingsMenu.Init();
		_backgroundColor = backroundImage.color;
		// FindObjectsOfType returns only active objects, so only buttons active at this point get
		// the click sound.
		var buttons = FindObjectsOfType<Button>();

		foreach (var button in buttons)
		{
			button.onClick.AddListener(() => Game.Sound.Play(Game.Sound.guiButton, 1f));
		}

	}

	private void HideAll()
	{
		startScreen.Hide(false);
		selectorMenu.Hide(false);
		freeGiftMenu.Hide(false);
		gameOverScreen.Hide(false);
		prizeMenu.Hide(false);
		retryScreen.Hide(false);
		settingsMenu.Hide(false);
	}

	/// <summary>
	/// Stops every coroutine on this component, fades the background in over the UI while showing
	/// the logo and hiding all sub-screens, and runs loadAction once it is opaque;
	/// EndLoadUnderTheHood fades the background out again.
	/// </summary>
	public void LoadUnderTheHood(Action loadAction)
	{
		StopAllCoroutines();
		StartCoroutine(loadingUnderHood(loadAction));
    }

    public void EndLoadUnderTheHood()
    {
        StartCoroutine(HidingBackgound(0f));
    }

	private void AddListeners()
	{
		// The background image doubles as the pause overlay; its raycastTarget is enabled only
		// while paused, so this listener resumes the game from a tap.
		backroundImage.GetComponent<Button>().onClick.AddListener(Unpause);
		_pauseButton.onPointerDown += OnPausePressed;
		EventManager.onRunDidStart.AddListener(OnRunDidStart);
		EventManager.onCoinAmountDidChange.AddListener((c) => coinText.text = c.ToString());
		EventManager.onScoreDidChange.AddListener(OnScoreChange);	
		EventManager.onNewBestScored.AddListener((s) => bestText.text = Local.Localize("TOP") + " " + s.ToString());
		EventManager.onNewBestScored.AddListener((score) =>
			{
				Game.LogEvent("PlayerStats", "NewHighscore", string.Empty, Game.SaveData.highScore);
			});
	}

	/// <summary>
	/// Index into the halloween-flagged characters; it wraps back to 0 when it passes the end.
	/// </summary>
	private int currentHalloweenChar;
	private void OnScoreChange(int score)
	{
		// Parity is read from Game.score, not from the score argument.
		if (Game.Instance.trailerMode && Game.score % 2 == 0)
		{
			var halloweenChars = Game.DB.charachters.FindAll((c)=>c.halloween);
			if (currentHalloweenChar >= halloweenChars.Count)
			{
				currentHalloweenChar = 0;
			}
			Game.SaveData.selectedCharacter = halloweenChars[currentHalloweenChar++].index;
			var charachter = Game.GetCurentCharachter();
			Game.Player.SetCharacter(charachter);
		}

		// Narrows only the x scale as the score gets longer: 12345 gives 0.5, 1500 gives 0.7 and
		// 999 stays at 1.
		float scale = 1f;
		if (score > 9999)
		{
			scale = 0.5f;
		}
		else if (score > 999)
		{
			scale = 0.7f;
		}

		if (scoreText.rectTransform.localScale.x != scale)
		{
			scoreText.rectTransform.localScale = new Vector3(scale, 1, 1);
		}

		scoreText.text = score.ToString();
	}

	private void OnRunDidStart()
	{
		// Shrinks the score container to half size, slides the logo out, shows the score and pause
		// button instead of the best score, and resets the coin text scale.
		_scoreRect.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        HideLogo();
		bestText.gameObject.SetActive(false);
		scoreText.gameObject.SetActive(true);
		_pauseButton.gameObject.SetActive(true);

		_coinTextRect.localScale = _coinScale;
	}

	/// <summary>
	/// Builds a sprite from the whole texture with its pivot at the bottom-left, then slides the
	/// panel up; sharing starts when the slide finishes.
	/// </summary>
	public void ShowPhotoFrame(Texture2D txt, string shareMsg)
    {
		shareMessage = shareMsg;
        photoImg.sprite = Sprite.Create(txt,new Rect(0, 0, txt.width, txt.height),Vector2.zero);

        StopAllCoroutines();
        StartCoroutine(showingPhotoFrame(true));

        photoShown = true;
	}

    public void HidePhotoFrame()
    {
		StopAllCoroutines();
        StartCoroutine(showingPhotoFrame(false));
    }

    /// <summary>
    /// Stores the texture reference; nothing is copied.
    /// </summary>
    public void SaveGameOverSnapshot(Texture2D txt)
    {
		gameOverSnaphotSprite = txt;
    }

	public Texture2D gameOverSnaphotSprite;


	public void SavePrizeSnapshot(Texture2D txt)
	{
		 prizeSnapshotSprite = txt;
	}

	private IEnumerator showingPhotoFrame(bool show)
    {
        if (show)
        {
			// Starts one panel height below the resting position, so the panel slides up from
			// off-screen.
			sharePanel.anchoredPosition = new Vector2(0,-sharePanel.sizeDelta.y);
            sharePanel.gameObject.SetActive(true);
		}
		Vector3 pos = show ? Vector3.zero : new Vector3(0, -sharePanel.sizeDelta.y,0);

		// Each frame covers 20 × deltaTime of the remaining distance and stops within 0.1 units.
		// With a height of 400 at 60 fps, the first frame moves from -400 to about -267.
		while (Mathf.Abs(sharePanel.anchoredPosition.y - pos.y) > 0.1f)
		{
			sharePanel.anchoredPosition = Vector3.Lerp(sharePanel.anchoredPosition, pos,Time.deltaTime * 20);
			yield return null;
		}

		if (!show)
        {
            sharePanel.gameObject.SetActive(false);
        }
        else
        {
			ShareCurrentSnapshot();
		}

		photoShown = show;
        yield return null;
    }

	public void OnGameOver(float delay = 1f)
	{
		// Reports the run's survival time for the current ground theme, then adds it to the saved
		// total and reports that.
		EventManager.worldSurvivalTimeDurationEvent.RaiseEvent(Game.Environment.proceduralGround.GetCurrentTheme().name,Game.runTimer);

		Game.SaveData.totalTimerSurvived += Game.runTimer;
		EventManager.overallSurvivalTimeDurationEvent.RaiseEvent(Game.SaveData.totalTimerSurvived);

		SetCoinCount(0,1);

		// After a new best only the TOP label is shown; otherwise the label is followed by the
		// saved high score of the current mode.
		bestText.text = Game.newBest ? Local.Localize("TOP") : Local.Localize ("TOP") + " "+ (Game.SaveData.classicMode ? Game.SaveData.classicModeHighscore : Game.SaveData.highScore).ToString();
		bestText.gameObject.SetActive(true);
		_pauseButton.gameObject.SetActive(false);
		gameOverScreen.fromUIManager = true;
		gameOverScreen.StartAnimation(delay);
		powerUpTimer.gameObject.SetActive(false);
		_coinTextRect.localScale = _coinScale;
		ShowSpaceForAds(true);
		ShowBars(false);

	}

	/// <summary>
	/// Ignored unless a run is playing. Makes the background a translucent white overlay with
	/// raycasts on, so a tap reaches the button wired to Unpause.
	/// </summary>
	public void OnPausePressed()
	{
		if (!Game.isPlaying)
			return;

		EventManager.gamePlayScreenEvents.RaiseEvent(EventManager.GamePlayScreen.PauseButton);

		Game.Pause();
		backroundImage.raycastTarget = true;
		_pauseText.text = string.Empty;
		_pauseText.transform.GetChild(0).gameObject.SetActive(true);
		backroundImage.color = new Color(1, 1, 1, 0.3f);
		backroundImage.gameObject.SetActive(true);
		_pauseText.gameObject.SetActive(true);
	}

	public void ShowReloadingBar(bool show)
	{
		reloadingBarContainer.SetActive(show);
		coinCounterContainer.SetActive(show);
	}

	public void SetReloadingBar(float value)
	{
		// The hue runs from 0 (red) at empty to 0.15 at full; 0.5 gives hue 0.075, an orange, at
		// half width.
		reloadingBarImage.color = Color.HSVToRGB(value * 0.15f,1,1);
		reloadingBarRect.sizeDelta = new Vector2(_reloadingBarWidth * value, reloadingBarRect.sizeDelta.y);
	}

	private void Unpause()
	{
		// Shows "3" at once, before the coroutine's first frame.
		if (Game.isPaused && !_isUnpausing)
		{
			_isUnpausing = true;
			_pauseText.transform.GetChild(0).gameObject.SetActive(false);
			_pauseText.text = "3";
			StartCoroutine(Unpausing());
		}
	}

	public void ShowScore(bool show)
	{
		scoreText.gameObject.SetActive(show);
		bestText.gameObject.SetActive(show);
	}

	public void ShowSpaceForAds(bool show)
	{
		// Update eases the top bar toward this value.
		m_barYpos = show? -100 : 0;
	}

	/// <summary>
	/// Overlay mode draws without a camera, so the canvas's camera object is switched off;
	/// EnableUICamera reverses both steps.
	/// </summary>
	public void DisableUICamera()
	{
		var canvas = GetComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceOverlay;
		canvas.worldCamera.gameObject.SetActive(false);
	}

	public void EnableUICamera()
	{
		var canvas = GetComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera.gameObject.SetActive(true);
	}

	/// <summary>
	/// Show fades the background from clear to its stored color at full alpha and moves it first
	/// among its siblings so it draws behind; hide fades the alpha to 0 and then deactivates it.
	/// </summary>
	public void ShowDefaulBackground(bool show)
	{
		if (show)
		{
			StartCoroutine(ShowingBackgound(1f));
			backroundImage.rectTransform.SetSiblingIndex(0);
		}
		else
		{
			StartCoroutine(HidingBackgound(0f));
		}
	}

	public void ShowLogo()
	{
		StartCoroutine(ShowingLogo());
	}

	private IEnumerator loadingUnderHood(Action loadAction)
	{

		// The ramp starts from the alpha the image had before this call, so an image that is already
		// opaque stays on as the cover.
		float a = backroundImage.color.a;


		backroundImage.gameObject.SetActive(true);
		backroundImage.color = _backgroundColor.SetAlpha(a);

		ShowLogo();
		HideAll();
		while (a < 1f)
		{
			// Uses unscaled time, so the fade runs while the game is paused. Starting from 0 at 60
			// fps it adds 0.1 per frame, about ten frames.
			a += Time.unscaledDeltaTime * 6;
			backroundImage.color = _backgroundColor.SetAlpha(a);
			yield return null;
		}
		loadAction();
	}

	private IEnumerator ShowingBackgound(float a)
	{
		var c = Color.clear;
		backroundImage.color = c;
		backroundImage.gameObject.SetActive(true);
		c = _backgroundColor;
		c.a = a;
		while (backroundImage.color != c)
		{
			// Each frame closes 6 × unscaledDeltaTime of the remaining gap, so the color
			// approaches the target rather than reaching it at a fixed time.
			backroundImage.color = Color.Lerp(backroundImage.color, c, Time.unscaledDeltaTime * 6);
			yield return null;
		}
	}

	private IEnumerator HidingBackgound(float a)
	{
		var c = backroundImage.color;

		c.a = a;

		while (backroundImage.color != c)
		{
			backroundImage.color = Color.Lerp(backroundImage.color, c, Time.unscaledDeltaTime * 6);
			yield return null;
		}

		backroundImage.gameObject.SetActive(false);
	}

	/// <summary>
	/// Waits in real time because the game is paused. Pauses the music and reapplies the saved mute
	/// settings, then shows 3, 2 and 1 with a click each. At the end it resumes music, hides the
	/// overlay and resumes the game, then turns off raycasts so the background stops catching taps.
	/// </summary>
	private IEnumerator Unpausing()
	{
		var countDown = 3;
		Game.Sound.PauseMusic();
		Game.Sound.MuteEffects(Game.SaveData.muteEffects);
		Game.Sound.MuteMusic(Game.SaveData.muteSound);
		while (countDown > 0)
		{
			_pauseText.text = countDown.ToString();
			countDown--;
			Game.Sound.Play(Game.Sound.guiButton, 1f);
			yield return new WaitForSecondsRealtime(1f);
		}
		Game.Sound.ResumeMusic();
		backroundImage.gameObject.SetActive(false);
		_pauseText.gameObject.SetActive(false);
		Game.Resume();
		_pauseText.text = string.Empty;
		_isUnpausing = false;
		backroundImage.raycastTarget = false;
	}

	private void FirstShow()
	{
		StartCoroutine(HidingBackgound(0f));
	}

	public void HideLogo()
	{
		StartCoroutine(RemovingLogo());
	}

	public void StartCount(Action action)
	{
		StartCoroutine(counter(action));
	}

	public Text counterText;

	/// <summary>
	/// Shows 3, 2 and 1 half a second apart in scaled time, each after a newline, then clears the
	/// text and runs action about 1.5 s after the start; the text object stays active one more
	/// second.
	/// </summary>
	private IEnumerator counter(Action action)
	{
		counterText.gameObject.SetActive(true);
		var c = 3;
		while (c > 0)
		{
			counterText.text = "\n" + c;
			yield return new WaitForSeconds(0.5f);
			c--;
		}
		counterText.text = string.Empty;
		action();
		yield return new WaitForSeconds(1);
		counterText.gameObject.SetActive(false);
		yield return null;
	}

	public void OpenSelector(bool fromGameOverScreen = false)
	{
		SetBackgroundGradient(0.5f);
        this.fromGameOverScreen = fromGameOverScreen;
		selectorMenu.Show(false);
		logoRect.gameObject.SetActive(false);
		Game.UI.ShowBars(false);
		coinText.gameObject.SetActive(false);
	}

	/// <summary>
	/// t grows by 6 × deltaTime, so the slide takes about 1/6 s; at curve value 1 the logo sits one
	/// canvas width to the left before it is deactivated.
	/// </summary>
	private IEnumerator RemovingLogo()
	{
		var t = 0f;
		var canvasSize = ZALTANORoot.Instance.canvasSize.x;
		while (t < 1f)
		{
			t += Time.deltaTime * 6;
			logoRect.anchoredPosition = new Vector2(-canvasSize * logoCurve.Evaluate(t), logoRect.anchoredPosition.y);

			yield return null;
		}
		yield return null;
		logoRect.gameObject.SetActive(false);
	}

	public void ShowRetryScreen(float delay)
	{
		// Invoke calls the parameterless overload after delay seconds of scaled time.
		Invoke("ShowRetryScreen", delay);
	}

	public void ShowRetryScreen()
	{
		retryScreen.Show(true);
	}

	/// <summary>
	/// Reverse of RemovingLogo at half the speed, about 1/3 s: the curve is read at 1 - t, so the
	/// logo slides in from the left.
	/// </summary>
	private IEnumerator ShowingLogo()
	{
		var t = 0f;
		logoRect.gameObject.SetActive(true);
		
		var canvasSize = ZALTANORoot.Instance.canvasSize.x;
		while (t < 1f)
		{
			t += Time.deltaTime * 3;
			logoRect.anchoredPosition = new Vector2(-canvasSize * logoCurve.Evaluate(1f - t), logoRect.anchoredPosition.y);
			yield return null;
		}
		yield return null;
		
	}

	public void ShowStartScreen()
	{
		Game.Sound.PlayMusic(Game.Sound.intro);
		// Sets two lives, shows the score but not the best score, and empties the coin bar (total
		// 10) and the reloading bar (red, zero width).
		lifebar.SetLifes(2);
		startScreen.Show(false);
		ShowScore(true);
		bestText.gameObject.SetActive(false);
		coinText.gameObject.SetActive(true);
		logoRect.gameObject.SetActive(true);	
		SetCoinCount(0, 10);
		SetReloadingBar(0);
		ShowBars(true);
		ShowSpaceForAds(true);
	}

    public void ShowTransparentBackground(bool show)
    {
    }

	public void ScaleUpCoinText()
	{
		// Adds 0.15 on each axis; Update eases it back unless the gift animation is active.
		_coinTextRect.localScale = _coinScale + new Vector3(0.15f, 0.15f,0.15f);
    }



	protected void Update()
	{

		if (topBarRect.anchoredPosition.y != m_barYpos)
		{
			// Each frame moves the bar 15 × deltaTime of the way toward m_barYpos.
			topBarRect.anchoredPosition = Vector3.Lerp(topBarRect.anchoredPosition, new Vector2(topBarRect.anchoredPosition.x,m_barYpos), Time.deltaTime * 15f);
		}


		if (!Game.GiftAnimation.isActive)
		{
			_coinTextRect.localScale = Vector3.Lerp(_coinTextRect.localScale, _coinScale, Time.deltaTime * 15);
		}

		// On Android the back button arrives as Escape, so it returns to the previous ZALTANO panel.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
				ZALTANOPanel.ShowPrevious();
		}


	}


	/// <summary>
	/// Endpoints of the coin bar color, chosen by the fill ratio in SetCoinCount.
	/// </summary>
	public Color lightBlue;
	public Color darkBlue;

	private Color gradientBackground1;
	private Color gradientBackground2;
}
