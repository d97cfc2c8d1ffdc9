/*
 * Scene 1's interface: the EventSystem and the Canvas holding UIManager with every widget, screen and
 * serialized value that UIManager and its screens find by path, get as components or are handed.
 * Names are the ones the code looks up, so a person taps them by path, e.g.
 * `tap Canvas/start_screen/play_button`. The canvas is the screen's size and sits at the screen's
 * centre, so positions under it are screen points, as with an overlay canvas.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ZALTANO;
using static SceneKit;

/// <summary>
/// Builds the whole canvas tree in one pass: Build sets the screen size, makes the canvas and its
/// managers, then hands the canvas to each screen's helper, and every helper sizes its full-screen
/// rects from W and H.
/// </summary>
public static class MainSceneUI
{
	/// <summary>
	/// Screen size in pixels. As static floats these start at zero, so the helpers below must only
	/// run after Build has set them, or every full-screen rect would be zero-sized.
	/// </summary>
	static float W, H;

	public static void Build()
	{
		W = Screen.width;
		H = Screen.height;
		Node("EventSystem", null, typeof(EventSystem));

		RectTransform canvas = Rect("Canvas", null, W, H);
		// Putting the canvas's centre at half the screen size makes its children's positions
		// screen points, e.g. on a 1080 by 1920 screen the centre lands at (540, 960).
		canvas.position = new Vector3(W / 2f, H / 2f, 0f);
		canvas.gameObject.AddComponent<Canvas>();
		canvas.gameObject.AddComponent<ZALTANORoot>();
		canvas.gameObject.AddComponent<InterfaceUtilily>();
		UIManager ui = canvas.gameObject.AddComponent<UIManager>();

		// The background doubles as the pause overlay: a Button that takes taps only while paused.
		Image background = Picture("background_image", canvas, W, H);
		// Off from the start, so this full-screen image does not swallow taps meant for the
		// widgets and screens built after it.
		background.raycastTarget = false;
		background.gameObject.AddComponent<Button>();
		Picture("logo", canvas, 400f, 200f);
		ui.logoCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		ui.backgroundGradientMat = Paint("background_gradient");

		TopBar(ui, canvas);

		Lifebar lifebar = Add<Lifebar>("Lifebar", canvas);
		Picture("heart_1", lifebar.transform, 50f, 50f);
		// Needs the EnvironmentManager that MainSceneWorld.Build makes, which MainScene.Build runs
		// before this; without it FindObjectOfType returns null and this line throws.
		Object.FindObjectOfType<EnvironmentManager>().heartRect = Picture("heart_2", lifebar.transform, 50f, 50f).rectTransform;
		ui.lifebar = lifebar;

		Joystick joystick = Add<Joystick>("Joystick", canvas);
		RectTransform stick = Rect("stick", joystick.transform, 200f, 200f);
		// A quarter of the screen left of and below its anchor, e.g. (-270, -480) on a 1080 by
		// 1920 screen.
		stick.anchoredPosition = new Vector2(-W / 4f, -H / 4f);
		Set(joystick, "_stickRoot", stick);
		Set(joystick, "_stickCircle", Picture("circle", stick, 80f, 80f).rectTransform);
		// Half the 200-unit stick root, so the circle's travel matches the root's edge.
		Set(joystick, "_joystickRadius", 100f);
		Set(joystick, "_deltaDampRatio", 10f);
		Set(joystick, "_placeJoystickOnTouch", true);

		Label("PowerUpTimer", canvas).gameObject.SetActive(false);
		ui.superPowerFrame = Picture("superPower_frame", canvas, W, H);
		ui.superPowerFrame.gameObject.SetActive(false);
		Text pause = Label("pause_text", canvas);
		Picture("pause_icon", pause.transform);
		pause.gameObject.SetActive(false);
		ui.counterText = Label("counter_text", canvas);
		ui.counterText.gameObject.SetActive(false);

		// Tapping anywhere on the share panel slides it away.
		ui.sharePanel = Rect("share_panel", canvas, W, H);
		ui.sharePanel.gameObject.AddComponent<ZALTANORaycaster>();
		// A square of 80% of the width on both sides, e.g. 864 by 864 on a 1080-wide screen, so it
		// keeps its shape in portrait.
		ui.photoImg = Picture("photo", ui.sharePanel, W * 0.8f, W * 0.8f);

		// Each screen is a child of the canvas, so ones built later are drawn over ones built
		// earlier.
		StartScreen(canvas);
		CharacterSelector(canvas);
		Settings(canvas);
		GameOver(canvas);
		Prize(canvas);
		FreeGift(canvas);
		Retry(canvas);
	}

	static void TopBar(UIManager ui, RectTransform canvas)
	{
		RectTransform bar = Rect("topBar", canvas, W, 200f);
		ui.topBarRect = bar;
		RectTransform score = Rect("score", bar);
		Label("score_text", score, "0");
		// Only the score shows at first; the best score is hidden until the code turns it on.
		Label("best_text", score).gameObject.SetActive(false);
		Text coins = Label("coin_text", bar, "0");
		Picture("Image", coins.transform, 60f, 60f);
		Add<ZALTANORaycaster>("pause_button", bar);

		RectTransform coinBar = Rect("coin_bar", bar, 300f, 20f);
		ui.coinCounterContainer = coinBar.gameObject;
		ui.coinBar = Picture("fill", coinBar, 300f, 20f).rectTransform;
		ui.lightBlue = new Color(0.5f, 0.8f, 1f);
		ui.darkBlue = new Color(0f, 0.3f, 0.8f);
		RectTransform reloading = Rect("reloading_bar", bar, 300f, 20f);
		ui.reloadingBarContainer = reloading.gameObject;
		ui.reloadingBarRect = Picture("fill", reloading, 300f, 20f).rectTransform;
	}

	/// <summary>
	/// Every screen is a full-screen rect carrying its panel component; T must derive from
	/// ZALTANOPanel.
	/// </summary>
	static T Panel<T>(string name, Transform parent) where T : ZALTANOPanel
	{
		return Rect(name, parent, W, H).gameObject.AddComponent<T>();
	}

	static RhombButton Rhomb(string name, Transform parent)
	{
		// The image has no size given here. RhombButton's Awake adds the button sound as its first
		// listener, so that sound plays before any listener a screen adds later.
		return Picture(name, parent).gameObject.AddComponent<RhombButton>();
	}

	/// <summary>A toggle that flips on a press, showing name_on or name_off.</summary>
	static ZALTANOToggle Toggle(string name, Transform parent)
	{
		ZALTANOToggle toggle = Picture(name, parent).gameObject.AddComponent<ZALTANOToggle>();
		// The field name is kept exactly as spelled, since Set finds the value by this name.
		Set(toggle, "_toogleOnClick", true);
		Set(toggle, "enabledSprite", Blank(name + "_on"));
		Set(toggle, "disabledSprite", Blank(name + "_off"));
		return toggle;
	}

	static void StartScreen(Transform canvas)
	{
		StartGameScreen start = Panel<StartGameScreen>("start_screen", canvas);
		// Only the start and game over screens set putInHistory.
		start.putInHistory = true;
		Transform s = start.transform;
		Add<ZALTANORaycaster>("play_button", s);
		foreach (string name in new[] { "character_button", "leaderboards_button", "settings_button", "share_button" })
			Rhomb(name, s);
		// Scales from 0.8 to 1 over one second; being symmetric, it gives 0.9 at half a second.
		start.handScaleCurve = AnimationCurve.EaseInOut(0f, 0.8f, 1f, 1f);
		start.arrowLeft = Picture("arrow_left", s);
		start.arrowRight = Picture("arrow_right", s);
		start.classicModeToggle = Toggle("classic_toggle", s);
		start.modeText = Label("mode_text", s, "ENDLESS MODE");
	}

	static void CharacterSelector(Transform canvas)
	{
		CharacterSelectorMenu selector = Panel<CharacterSelectorMenu>("character_selector", canvas);
		Transform c = selector.transform;
		foreach (string name in new[] { "play_button", "back_button", "share_button", "locked_button" })
			Rhomb(name, c);
		// price_text is the buy button's child, so it moves and hides with it.
		Label("price_text", Rhomb("buy_button", c).transform);
		Label("count_text", c);
		Label("name_text", c);
		Label("hidden_text", c, "SECRET CHARACTER");
		selector.pack8Button = Rhomb("pack8_button", c);
		selector.packAllButton = Rhomb("packAll_button", c);
		selector.randomThemeToggle = Toggle("randomTheme_toggle", c);
		selector.haloweenThemeToggle = Toggle("halloweenTheme_toggle", c);

		ThemeSelector themes = Add<ThemeSelector>("theme_selector", c);
		// The theme selector's buttons and image are set by field name, and each gets a plain
		// Button or Image rather than a RhombButton.
		Set(themes, "m_leftButton", Picture("left_button", themes.transform).gameObject.AddComponent<Button>());
		Set(themes, "m_rightButton", Picture("right_button", themes.transform).gameObject.AddComponent<Button>());
		Set(themes, "m_themeImage", Picture("theme_image", themes.transform));
		themes.m_randomIcon = Blank("random_theme");
		selector.themeSelector = themes;
	}

	static void Settings(Transform canvas)
	{
		SettingsMenu settings = Panel<SettingsMenu>("settings", canvas);
		Rhomb("back_button", settings.transform);
		RectTransform box = Rect("container", settings.transform, W, H);
		foreach (string name in new[] { "restorePurchases_button", "removeAds_button", "GTlogo", "LHDlogo" })
			Rhomb(name, box);
		Label("GTtxt", box);
		Rect("lhdlogotitle", box);
		foreach (string name in new[] { "muteSound", "muteEffects", "shadows", "vibration", "controls" })
			Toggle(name + "_zaltaNoToggle", box);
		// A step for random (-1, where a new save starts) and one a world.
		Slider world = Rect("world_slider", box, 400f, 40f).gameObject.AddComponent<Slider>();
		// The minimum is set before the value because a new Slider's range starts at 0, which
		// would clamp a value of -1 to 0.
		world.minValue = -1f;
		world.value = -1f;
		// Reads the worlds ProceduralGround already holds, so MainSceneWorld must be built first;
		// with MainSceneData's three worlds this gives steps -1, 0, 1 and 2.
		world.maxValue = Object.FindObjectOfType<ProceduralGround>().themes.Count - 1;
		world.wholeNumbers = true;
	}

	static void GameOver(Transform canvas)
	{
		GameOverScreen over = Panel<GameOverScreen>("game_over", canvas);
		over.putInHistory = true;
		Transform g = over.transform;
		over.attemptText = Label("attempt_text", g);
		// Only the GameObject is kept, so the screen can show or hide the label but never reads it
		// as Text.
		over.newRecord = Label("new_record", g, "NEW RECORD!").gameObject;
		RectTransform buttons = Rect("buttons_panel", g, W, 200f);
		foreach (string name in new[] { "play_button", "character_button", "settings_button", "share_button", "leaderboard_button", "achievement_button" })
			Rhomb(name, buttons);

		// The offers slide in from the left to pos1 and pos2; each one's first child is its background.
		RectTransform panels = Rect("panels", g, W, H);
		// The two slots sit 150 above and 150 below the panels' anchor, 300 apart.
		Rect("pos1", panels).anchoredPosition = new Vector2(0f, 150f);
		Rect("pos2", panels).anchoredPosition = new Vector2(0f, -150f);
		Offer("earn_panel", panels, "EARN COINS");
		Offer("freeGift_panel", panels, "FREE GIFT");
		Offer("winPrize_panel", panels, "WIN A PRIZE");
		Offer("rateUs_panel", panels, "RATE US");
		// These two panels share the offers' 150-unit height but are plain rects with only a
		// label.
		Label("giftTimer_text", Rect("freeGiftTimer_panel", panels, W, 150f));
		Label("coinsToGo_text", Rect("coinsToGo_panel", panels, W, 150f));
		Label("teleportCounter_text", Rect("teleportCounter_rectTransform", g));

		// The world icons: bound at Init, never set up, so kept hidden.
		over.worldPanelRect = Rect("worlds", g, W, 200f);
		RectTransform icons = Rect("icons", over.worldPanelRect, W, 200f);
		// Builds world_1 to world_5, each with the same child names, so the lookup by path works
		// the same for every icon.
		for (int i = 1; i <= 5; i++)
		{
			Image icon = Picture("world_" + i, icons);
			icon.gameObject.AddComponent<Button>();
			Label("progress_text", icon.transform);
			Picture("lock", icon.transform);
			Picture("progress", icon.transform, 100f, 10f);
			Picture("current", icon.transform);
		}
		over.worldPanelRect.gameObject.SetActive(false);

		// Built with no parent and turned into a prefab, so copies are made wherever the screen
		// places them.
		over.coinPrefab = Prefab(Picture("coin", null, 40f, 40f).rectTransform);
		over.coinCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		// A pop: scale 1, up to 1.2 at the halfway key, back to 1 at the end.
		over.popCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.2f), new Keyframe(1f, 1f));

		// What the snapshots add over the world: the score, or the character's name.
		RectTransform shot = Rect("screenshot_score", canvas);
		over.screenShotScoreText = Label("score_text", shot);
		shot.gameObject.SetActive(false);
		shot = Rect("screenshot_name", canvas);
		over.screenShotCharName = Label("name_text", shot);
		shot.gameObject.SetActive(false);
	}

	/// <summary>A game over offer: the button (img), its popping icon and its text.</summary>
	static void Offer(string name, Transform panels, string text)
	{
		// Each offer gets the same three children, img, icon and txt, so the screen can find any
		// of them by one path pattern.
		RectTransform panel = Rect(name, panels, W, 150f);
		Rhomb("img", panel);
		Picture("icon", panel);
		Label("txt", panel, text);
	}

	static void Prize(Transform canvas)
	{
		PrizeMenu prize = Panel<PrizeMenu>("prize", canvas);
		Transform p = prize.transform;
		foreach (string name in new[] { "spin_button", "again_button", "play_button", "back_button", "share_button" })
			Rhomb(name, p);
		Add<ZALTANORaycaster>("spin_zaltanoRaycaster", p);
		Label("new_text", p, "NEW!");
		Label("name_text", p);
		Picture("img_2", p);
	}

	static void FreeGift(Transform canvas)
	{
		FreeGiftMenu gift = Panel<FreeGiftMenu>("free_gift", canvas);
		Transform f = gift.transform;
		foreach (string name in new[] { "gift_button", "play_button", "back_button" })
			Rhomb(name, f);
		Add<ZALTANORaycaster>("gift_zaltanoRaycaster", f);
		Label("status_text", f);
		Label("coin_text", f, "0");
		Picture("img_1", f);
		gift.coinTextCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	}

	static void Retry(Transform canvas)
	{
		RetryScreen retry = Panel<RetryScreen>("retry", canvas);
		Transform r = retry.transform;
		retry.title = Label("title_text", r);
		// The countdown text starts at 5.
		retry.counterText = Label("counter_text", r, "5");
		retry.buyLifeButton = Rhomb("buyLife_button", r);
		// The rect property fetches the RectTransform on first use. The two buttons sit 150 either
		// side of their anchor, 300 apart, so they do not overlap.
		retry.buyLifeButton.rect.anchoredPosition = new Vector2(-150f, 0f);
		retry.watchAdButton = Rhomb("watchAd_button", r);
		retry.watchAdButton.rect.anchoredPosition = new Vector2(150f, 0f);
		retry.backButton = Rhomb("back_button", r);
	}
}
