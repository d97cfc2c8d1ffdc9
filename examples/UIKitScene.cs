/*
 * Example "UIKit": the ZALTANO UI kit and its helpers on one canvas, with a button row ("Buttons")
 * that calls them as a game would. Run it with `--scene UIKit`; `screen` shows the texts and images,
 * the callbacks write "log:" lines. Keys: A and D swap both swappers, Return and Escape answer the
 * open dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ZALTANO;
using static SceneKit;

public static class UIKitScene
{
	/// <summary>A list row: the list only needs some ZALTANOElement to copy.</summary>
	public class Item : ZALTANOElement { }

	public static void Build()
	{
		Node("Main Camera", null, typeof(Camera)).tag = "MainCamera";
		RectTransform canvas = Rect("Canvas", null, Screen.width, Screen.height);
		canvas.gameObject.AddComponent<Canvas>();
		canvas.gameObject.AddComponent<ZALTANORoot>();
		Label("fps", canvas);
		canvas.gameObject.AddComponent<InterfaceUtilily>(); // writes the frame rate into "fps"
		Transform buttons = Rect("Buttons", canvas, 720f, 100f);
		buttons.localPosition = new Vector3(0f, -600f, 0f);

		// Dialog menu, shown at once (its useAnimation is off) and hidden through a CurveAnimation (scale
		// and the group's alpha).
		RectTransform dialog = Rect("Dialog", canvas, 500f, 300f);
		dialog.gameObject.AddComponent<CanvasGroup>();
		CurveAnimation curve = dialog.gameObject.AddComponent<CurveAnimation>();
		Set(curve, "curve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f)));
		Set(curve, "speed", 1f);
		DialogParts(dialog);
		ZALTANODialogMenu menu = dialog.gameObject.AddComponent<ZALTANODialogMenu>();
		menu.animationCurve = curve;
		Button("Info", buttons, () => menu.ShowInfo("Saved!", () => Debug.Log("info: okay")));
		Button("Quit", buttons, () => menu.ShowDialog("Quit the game?", () => Debug.Log("quit: okay"), () => Debug.Log("quit: cancel")));

		// Input dialog: the stand-in's InputField takes no typing, so its text is preset as a player's would be.
		RectTransform ask = Rect("NameDialog", canvas, 500f, 300f);
		DialogParts(ask);
		Label("input", ask, "Rider").gameObject.AddComponent<InputField>().text = "Rider";
		ZALTANOInputDialog input = ask.gameObject.AddComponent<ZALTANOInputDialog>();
		input.loadOnAwake = true;
		Button("Name", buttons, () => input.ShowDialog("Your name?", name => Debug.Log("name: " + name), () => Debug.Log("name: cancelled")));

		// List: copies its first item under mask/content; each tap spawns it afresh, one row longer.
		RectTransform list = Rect("List", canvas, 300f, 400f);
		Transform content = Rect("content", Rect("mask", list, 300f, 400f), 300f, 100f);
		Label("label", Load(Picture("item", content, 300f, 100f).gameObject.AddComponent<Item>(), false).transform);
		ZALTANOList zlist = Load(list.gameObject.AddComponent<ZALTANOList>());
		int rows = 2;
		Button("List", buttons, () =>
		{
			zlist.Show();
			zlist.SpawnItems(++rows, (item, i) => item.GetComponentInChildren<Text>().text = "Item " + (i + 1));
		});

		// Popup: grows out of its button and back.
		Text popupButton = Button("Popup", buttons, null);
		Image popup = Picture("Bubble", canvas, 200f, 100f);
		popup.rectTransform.anchoredPosition = new Vector2(0f, -400f);
		Label("label", popup.transform, "Hello!");
		ZALTANOPopup zpopup = Load(popup.gameObject.AddComponent<ZALTANOPopup>());
		Set(zpopup, "popupOrigin", popupButton.rectTransform);
		popupButton.GetComponent<Button>().onClick.AddListener(zpopup.Toggle);

		// Progress bars: a plain one that hides once loaded, one showing its percentage, one with load points.
		ZALTANOProgressBar bar = Bar<ZALTANOProgressBar>("Bar", canvas);
		Set(bar, "hideOnLoad", true);
		bar.onLoad += () => Debug.Log("bar: loaded");
		ZALTANOProgressStatusBar status = Bar<ZALTANOProgressStatusBar>("Status", canvas);
		status.type = ZALTANOProgressStatusBar.StatusType.Percentage;
		ZALTANOProgressStatusBar stages = Bar<ZALTANOProgressStatusBar>("Stages", canvas);
		stages.AddLoadPoint(0.3f, "Loading sprites", () => Debug.Log("stages: sprites"));
		stages.AddLoadPoint(0.6f, "Loading sounds", () => Debug.Log("stages: sounds"));
		stages.AddLoadPoint(0.9f, "Ready", () => Debug.Log("stages: ready"));
		Button("Load", buttons, () => { bar.SetProgress(1f); status.SetProgress(1f); stages.SetProgress(1f); });

		// Radio: a tap on one of its toggles selects it and clears the others.
		RectTransform radio = Rect("Radio", canvas, 300f, 100f);
		Transform radios = Rect("radios", radio, 300f, 100f);
		foreach (string name in new[] { "easy", "normal", "hard" })
		{
			ZALTANOToggle toggle = Picture(name, radios, 100f, 100f).gameObject.AddComponent<ZALTANOToggle>();
			Set(toggle, "enabledSprite", Blank("on"));
			Set(toggle, "disabledSprite", Blank("off"));
		}
		Load(radio.gameObject.AddComponent<ZALTANORadio>()).onRadioSwitch = i => Debug.Log("radio: " + i);

		// Slider: its "Value" text follows the value (the stand-in's Slider can't be dragged: a button moves it).
		RectTransform slider = Rect("Slider", canvas, 300f, 40f);
		Slider uslider = slider.gameObject.AddComponent<Slider>();
		Label("Value", slider, "0.00");
		slider.gameObject.AddComponent<ZALTANOSlider>();
		Button("More", buttons, () => uslider.value += 0.25f);

		// State image and state button: Mute sets both by their states' names.
		ZALTANOStateImage light = Picture("Light", canvas, 60f, 60f).gameObject.AddComponent<ZALTANOStateImage>();
		States(light, "red", "green");
		Image sound = Picture("Sound", canvas, 60f, 60f);
		Label("label", sound.transform, "on");
		ZALTANOStateButton mute = sound.gameObject.AddComponent<ZALTANOStateButton>();
		States(mute, "on", "off");
		Button("Mute", buttons, () => { light.SetState("green"); mute.SetState("off", false); });

		// Swappers: A and D step both; the swipe selector also follows a drag on its container. Add gives
		// the first one more board.
		ZALTANOHorizontalSwapper swapper = Swapper<ZALTANOHorizontalSwapper>("Swapper", canvas, false);
		Swapper<ZALTANOSwipeSelector>("Selector", canvas, true).onSwipe += i => Debug.Log("swipe: " + i);
		Button("Add", buttons, () => { swapper.AddObject("board-green", Blank("board-green")); swapper.PlaceImages(); });

		// Coins fly from the wallet's coin to the bank, moving the count from one text to the other: 8 steps
		// asked of a pool of 3, so 3 coins carry 34, 33 and 33.
		RectTransform coins = Rect("Coins", canvas, 600f, 100f);
		RectTransform coin = Picture("coin", coins, 40f, 40f).rectTransform;
		coin.anchoredPosition = new Vector2(-250f, 0f);
		RectTransform bank = Label("Bank", coins, "0").rectTransform;
		bank.anchoredPosition = new Vector2(250f, 0f);
		ZALTANOCoins zcoins = Load(coins.gameObject.AddComponent<ZALTANOCoins>());
		zcoins.coin = coin;
		zcoins.emitTarget = bank;
		zcoins.emitFromText = Label("Wallet", coins, "100");
		zcoins.emitToText = bank.GetComponent<Text>();
		zcoins.poolSize = 3;
		zcoins.emissionSpeed = 6f;
		zcoins.rateVariation = 0.1f;
		Button("Collect", buttons, () => zcoins.StartEmission(8, 100, 0));
	}

	static void DialogParts(Transform dialog)
	{
		Label("text", dialog);
		foreach (string name in new[] { "okay_button", "cancel_button" })
		{
			Image image = Picture(name, dialog, 150f, 60f);
			image.rectTransform.anchoredPosition = new Vector2(name == "okay_button" ? -100f : 100f, -100f);
			image.gameObject.AddComponent<Button>();
			Label("label", image.transform, name == "okay_button" ? "OK" : "Cancel");
		}
	}

	static Text Button(string name, Transform parent, UnityAction onClick)
	{
		Text label = Label(name, parent, name);
		Button button = label.gameObject.AddComponent<Button>();
		if (onClick != null) button.onClick.AddListener(onClick);
		return label;
	}

	/// <summary>The element's "load" option: Init at Start (and keep its place as the visible one).</summary>
	static T Load<T>(T element, bool load = true) where T : ZALTANOElement
	{
		Set(element, "initializationOptions", new ZALTANOElement.InitOptions { load = load, setVisiblePosition = true });
		return element;
	}

	static T Bar<T>(string name, Transform canvas) where T : ZALTANOProgressBar
	{
		RectTransform bar = Rect(name, canvas, 300f, 30f);
		Picture("progressBar_image", bar, 300f, 30f);
		if (typeof(T) == typeof(ZALTANOProgressStatusBar)) Label("status_text", bar);
		T component = bar.gameObject.AddComponent<T>();
		component.loadOnAwake = true;
		return component;
	}

	static void States(ZALTANOStateImage image, params string[] names)
	{
		image.states = new List<ZALTANOStateImage.State>();
		foreach (string name in names)
			image.states.Add(new ZALTANOStateImage.State { name = name, icon = Blank(name) });
		image.GetComponent<Image>().sprite = image.states[0].icon;
		Load(image);
	}

	static T Swapper<T>(string name, Transform canvas, bool raycaster) where T : ZALTANOHorizontalSwapper
	{
		RectTransform root = Rect(name, canvas, 200f, 100f);
		RectTransform container = Rect("container", Rect("mask", root, 200f, 100f), 200f, 100f);
		if (raycaster) container.gameObject.AddComponent<ZALTANORaycaster>();
		Picture("template", container, 200f, 100f);
		T swapper = Load(root.gameObject.AddComponent<T>());
		List<ZALTANOHorizontalSwapper.SwapObject> boards = new List<ZALTANOHorizontalSwapper.SwapObject>();
		foreach (string board in new[] { "board-red", "board-blue", "board-gold" })
			boards.Add(new ZALTANOHorizontalSwapper.SwapObject(board, Blank(board)));
		Set(swapper, "_objects", boards);
		swapper.onObjectSwap += i => Debug.Log(name + ": " + swapper.selectedObject);
		return swapper;
	}
}
