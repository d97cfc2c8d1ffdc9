/*
 * Drives the character selection panel. Init looks up child widgets by path, subscribes to
 * purchase results, the theme toggles and the selector's switch event, and takes an initial
 * snapshot texture. Show hides the environment, opens the selector on the saved character and
 * calls OnSwitch. OnSwitch records the index in selected and picks which of the buy, play, share
 * and pack buttons are visible from the character's hidden, unlocked, special and pack flags. The
 * play, buy and share handlers all read selected, so OnSwitch must have run first.
 * OnPurchaseSuccess unlocks single characters or whole packs, saves and refreshes the counter
 * text.
 */
using UnityEngine;
using ZALTANO;
using UnityEngine.UI;
using System.Collections.Generic;

public class CharacterSelectorMenu : ZALTANOPanel {
	public RhombButton shareButton{get; private set;}
	public RhombButton playButton{get; private set;}
	public RhombButton backButton{get; private set;}
	
	public Text countText{get; private set;}
	public Text nameText{get; private set;}

	public RhombButton buyButton{get; private set;}
	public RhombButton lockedButton{get; private set;}

	public Text priceText {get; private set;}

	/// <summary>
	/// Index into Game.DB.charachters of the character currently shown; set by OnSwitch and read by
	/// the play, buy and share handlers.
	/// </summary>
	public int selected;

	public bool pendingChanges {
		get;
		set;
	}

	public ZALTANOToggle randomThemeToggle;
	public ZALTANOToggle haloweenThemeToggle;

	/// <summary>
	/// Texture reused for share screenshots; created in Init and replaced through SaveCharSnapshot,
	/// the callback passed to TakeScreen.
	/// </summary>
	private Texture2D charSnapshot;
	private GameObject hiddenText;

	public RhombButton pack8Button;
	public RhombButton packAllButton;

	public ThemeSelector themeSelector;
	/// <summary>
	/// Order matters: BindTramsforms must assign the widget references before AddListeners attaches
	/// handlers to them.
	/// </summary>
	public override void Init() {
		base.Init ();
		BindTramsforms();
		AddListeners();

		charSnapshot = Game.screenShotTaker.CreateSnapShot();
		
	}
	
	private void BindTramsforms()
	{
		shareButton = transform.FindChild("share_button").GetComponent<RhombButton>();
		playButton = transform.FindChild("play_button").GetComponent<RhombButton>();
		backButton = transform.FindChild("back_button").GetComponent<RhombButton>();
		countText = transform.FindChild("count_text").GetComponent<Text>();
		nameText = transform.FindChild("name_text").GetComponent<Text>();
		buyButton = transform.FindChild("buy_button").GetComponent<RhombButton>();
		lockedButton = transform.FindChild("locked_button").GetComponent<RhombButton>();
		
		priceText = transform.FindChild("buy_button/price_text").GetComponent<Text>();

		hiddenText = transform.FindChild("hidden_text").gameObject;

		// These are static Purchaser events, so OnPurchaseSuccess runs for any success reported
		// there, not only for purchases started from this panel.
		Purchaser.onProductPurchasedFailed += OnPurchaseFailed;
		Purchaser.onProductPurchasedSucceed += OnPurchaseSuccess;

		

		randomThemeToggle.Init();
		haloweenThemeToggle.Init();

		// Both states are forced before the change handlers are attached below, so this initial
		// sync never reaches OnRandomThemeToggle or OnHalloweenThemeToggle.
		haloweenThemeToggle.ForceState(Game.SaveData.useHalloweenTheme);
		randomThemeToggle.ForceState(!Game.SaveData.useHalloweenTheme);

		randomThemeToggle.onToggleChanged += OnRandomThemeToggle;
		haloweenThemeToggle.onToggleChanged += OnHalloweenThemeToggle;

		// A saved world index past the end of the theme list, for example 5 with only 3 themes, is
		// reset to 0 before themeSelector gets it as the starting index.
		if (Game.SaveData.currentWorld >= Game.Environment.proceduralGround.themes.Count) {
			Game.SaveData.currentWorld = 0;
		}

		themeSelector.Init(Game.Environment.proceduralGround.themes.ToArray(), OnThemeSwitch, Game.SaveData.currentWorld);
	}

	void OnThemeSwitch (int themeIndex)
	{
		// Only changes the save data in memory; it reaches storage at the next Game.SaveGame call,
		// such as the one in OnPlayPressed.
		Game.SaveData.currentWorld = themeIndex;
	}

	void OnHalloweenThemeToggle (bool halloween)
	{
		Game.SaveData.useHalloweenTheme = halloween;
		Game.SaveGame ();
		// Forcing the other toggle to the inverse keeps the two toggles opposite;
		// OnRandomThemeToggle does the mirror image.
		randomThemeToggle.ForceState(!halloween);
	}

	void OnRandomThemeToggle (bool random)
	{
		Game.SaveData.useHalloweenTheme = !random;
		Game.SaveGame ();
		haloweenThemeToggle.ForceState(!random);
	}
	
	private void AddListeners()
	{
		shareButton.AddListener(OnSharePressed);
		playButton.AddListener(OnPlayPressed);
		backButton.AddListener(OnBackPressed);
		buyButton.AddListener(OnBuyButtonClick);
		lockedButton.AddListener(OnLockedButtonClick);

		// Both pack buttons share OnBuyButtonClick, which buys the product of the currently
		// selected character, so a pack is bought while its own entry is selected.
		pack8Button.AddListener(OnBuyButtonClick);
		packAllButton.AddListener(OnBuyButtonClick);

		Game.DB.selector.onSwitch.AddListener(OnSwitch);
	}
	
	private void OnPlayPressed()
	{
		Game.SaveData.selectedCharacter = selected;
		// Index 0 is the random entry: it raises Random instead of Select and skips
		// Game.SetCurrentCharacter, but the index is still saved as selectedCharacter.
		if(selected == 0)
		{
			EventManager.characterSelectionScreenEvents.RaiseEvent(EventManager.CharacterSelectionEvents.Random);
		}
		else
		{
			EventManager.characterSelectionScreenEvents.RaiseEvent(EventManager.CharacterSelectionEvents.Select);
		}
		if(selected != 0){
			Game.SetCurrentCharacter();
		}
		Game.SaveGame();
		Game.ShowEnvironment(true);
		Hide(false);
		Game.UI.ShowStartScreen();
		Game.DB.selector.Hide();
		// The depth moves +100 here and -100 in Show, so entering and leaving the menu cancel out.
		Game.Camera.MoveDepth(100);

		Game.StartLoadingRun();
	}

	public override void Show(bool animate = true)
	{
		Game.ShowEnvironment(false);
		base.Show (animate);
		Game.DB.selector.Show();
		Game.UI.ShowScore(false);
		// The saved selection goes to the selector and also straight to OnSwitch, so the name and
		// buttons match it even without an onSwitch event.
		int i = Game.SaveData.selectedCharacter;
		Game.DB.selector.SetCurrent(i);

		
		
		SetCountText();

		OnSwitch(i);
		
		Game.UI.lifebar.SetLifes(0);
		Game.Camera.MoveDepth(-100);
	}

	private void SetCountText()
	{
		// Special characters are left out of both counts; 12 non-special characters of which 5 are
		// unlocked show "5/12".
		countText.text = string.Format("{0}/{1}", Game.DB.charachters.FindAll(c => c.unlocked && !c.special).Count, Game.DB.charachters.FindAll(c => !c.special).Count);
	}

	private void OnSwitch(int index)
	{
		// Pack buttons are hidden on every switch and only come back in the packAll or
		// halloweenPack branches below.
		packAllButton.gameObject.SetActive(false);
		pack8Button.gameObject.SetActive(false);
		
		selected = index;
		
		Character c = Game.DB.charachters[index];
		
		// Hidden characters show "???"; the name is white only when the character is unlocked and
		// not hidden.
		nameText.text = c.Hidden?"???":c.name;
		nameText.color = c.Unlocked && !c.Hidden ? Color.white : Color.black;

		hiddenText.gameObject.SetActive(c.hidden);
		
		// Later checks for random, special, packAll and halloweenPack override the states set in
		// this chain; a pack entry hides buyButton even while locked.
		if(c.Hidden)
		{
			buyButton.gameObject.SetActive(true);
			playButton.gameObject.SetActive(false);
			priceText.text = Game.Purchaser.GetPriceString(c.ProductID);
			shareButton.gameObject.SetActive(false);
		}
		else if(!c.unlocked)
		{
			buyButton.gameObject.SetActive(true);
			lockedButton.gameObject.SetActive(false);
			playButton.gameObject.SetActive(false);
			priceText.text = Game.Purchaser.GetPriceString(c.ProductID);
			shareButton.gameObject.SetActive(false);
		}
		else
		{
			buyButton.gameObject.SetActive(false);
			lockedButton.gameObject.SetActive(false);
			playButton.gameObject.SetActive(true);
			shareButton.gameObject.SetActive(true);
		}
		
		if(c.random)
		{
			nameText.text = Local.Localize("RANDOM");
		}

		if(c.special)
		{
			shareButton.gameObject.SetActive(false);
		}

		if (c.packAll) {
			buyButton.gameObject.SetActive(false);

			bool hasUnlockableChars = Game.hasUnlockableCharacters;

			// Play is shown exactly when the pack button is not: buy-all while the all pack is
			// unbought and unlockable characters remain, play otherwise.
			packAllButton.gameObject.SetActive(!Game.SaveData.allPackPurchased && hasUnlockableChars);
			playButton.gameObject.SetActive(!packAllButton.gameObject.activeSelf);
		}

		if (c.halloweenPack) {
			buyButton.gameObject.SetActive(false);
			// The Halloween pack button appears only if neither pack was bought and at least one
			// locked Halloween character remains.
			pack8Button.gameObject.SetActive(!Game.SaveData.pack8purchased && !Game.SaveData.allPackPurchased && Game.DB.charachters.FindAll(_c => !_c.unlocked && _c.halloween).Count > 0);
			playButton.gameObject.SetActive(!pack8Button.gameObject.activeSelf);
		}
	}
	
	private void OnBackPressed()
	{
		EventManager.characterSelectionScreenEvents.RaiseEvent(EventManager.CharacterSelectionEvents.BackButton);
		Game.ShowEnvironment(true);
		Hide(false);
		if(Game.UI.fromGameOverScreen)
		{
			Game.UI.ShowScore(true);
			Game.UI.coinText.gameObject.SetActive(true);
			Game.UI.gameOverScreen.StartAnimation(0);
		}else{
			Game.UI.ShowStartScreen();
		}
		Game.DB.selector.Hide();
		
		Game.Camera.MoveDepth(100);
	}
	
	private void OnBuyButtonClick()
	{
		// Without a connection no purchase starts; an Ok dialog asks the user to check it, and its
		// result is ignored.
		if(!AdHTTPService.SharedInstance().IsConnectedToInternet()) {
			DialogManager.Instance.SetLabel("Ok", "Ok", "Ok");
			DialogManager.Instance.ShowSubmitDialog("Please check your internet connection!", (bool r) => { return; });
			return;
		}
		AdHTTPService.SharedInstance ().StoreLoad ();
		// Clearing restoreCheck lets OnPurchaseSuccess show the unlock dialog for a single
		// character.
		Game.Instance.restoreCheck = false;
		Character c = Game.DB.charachters[selected];
		Game.Purchaser.BuyProductID(c);
	}

	private void OnPurchaseFailed(string error)
	{
		Debug.LogError(string.Format("{0}", error));
	}

	private void OnPurchaseSuccess(string id)
	{
		EventManager.characterSelectionScreenEvents.RaiseEvent(EventManager.CharacterSelectionEvents.Unlock);
		// The id is matched against each character's ProductID; null sends it past the pack and
		// character paths to the remove-ads and error branches.
		Character c = Game.DB.charachters.Find(_c => _c.ProductID == id);
		
		if (c != null && (c.halloweenPack || c.packAll))
		{
			Game.UnlockCharacter(c);


			if (c.halloweenPack) {

				// Candidates are locked Halloween characters that are not pack entries; if fewer
				// than 7, random locked non-Halloween characters are added until there are 7.
				List<Character> characters = Game.DB.charachters.FindAll(_c => !_c.Unlocked && !_c.halloweenPack && !_c.packAll && _c.halloween);

				List<Character> otherCharacters = Game.DB.charachters.FindAll(_c => !_c.Unlocked && !_c.halloweenPack && !_c.packAll && !_c.halloween);

				// safe caps the fill loop at 100 passes, so it ends even when there are too few
				// distinct locked characters to reach 7.
				int safe = 0;

				while (characters.Count < 7) {
					safe ++;	
					if (safe > 100)
						break;
					Character otherChar = otherCharacters.Random();
					if (!characters.Contains(otherChar))
						characters.Add(otherChar);
				}

				characters.Shuffle ();

				// At most 7 are unlocked: 9 locked Halloween candidates are shuffled and only the
				// first 7 are unlocked.
				int count = c.halloweenPack ? Mathf.Clamp (characters.Count, 0, 7) : characters.Count;

				for (int i = 0; i < count; i++) {
					if (i < characters.Count) {
						Character character = characters[i];
						character.hidden = false;
						Game.UnlockCharacter (character);
						Game.DB.selector.UnlockCell (character.index);
						Debug.Log (string.Format("{0}", character.name));
					}
				}

			} else {

				// The all pack unlocks every locked character that is not itself a pack entry.
				List<Character> characters = Game.DB.charachters.FindAll(_c => !_c.Unlocked && !_c.halloweenPack && !_c.packAll);

				for (int i = 0; i < characters.Count; i++) {
					Character character = characters[i];
					character.hidden = false;
					Game.UnlockCharacter (character);
					Game.DB.selector.UnlockCell (character.index);
				}
			}


			// Buying the all pack also marks the Halloween pack as bought, so the condition in
			// OnSwitch keeps pack8Button hidden afterwards.
			if (c.packAll) {
				Game.SaveData.allPackPurchased = true;
				Game.SaveData.pack8purchased = true;
				packAllButton.gameObject.SetActive(false);
				pack8Button.gameObject.SetActive(false);
				playButton.gameObject.SetActive(true);
				Game.DB.selector.UnlockCell(c.index);
			}

			if (c.halloweenPack) {
				pack8Button.gameObject.SetActive(false);
				playButton.gameObject.SetActive(true);
				Game.SaveData.pack8purchased = true;
			}

			DialogManager.Instance.SetLabel("Ok", "Ok", "Ok");
			string text = c.halloweenPack ? "Halloween pack has been successfully unlocked!" : "All characters have been successfully unlocked!";
			DialogManager.Instance.ShowSubmitDialog(text, (bool r) => { return; }
			);

			SetCountText();

			// Every pack purchase also sets the removeads preference that ChartboostController
			// checks before its startup interstitial.
			PlayerPrefs.SetInt("removeads", 1);
			PlayerPrefs.Save();
			Game.SaveGame();


			// Returning here keeps pack products out of the single-character path below.
			return;
		}

		if (c != null)
		{
			// Clearing hidden before OnSwitch makes the name and buttons refresh as for an
			// unlocked character.
			c.hidden = false;
			Game.UnlockCharacter(c);
			Game.DB.selector.UnlockCell(c.index);
			if(!hidden){
				OnSwitch(selected);
				SetCountText();
			}
			if(!Game.Instance.restoreCheck){
				DialogManager.Instance.SetLabel("Ok", "Ok", "Ok");
				DialogManager.Instance.ShowSubmitDialog("Character " + c.name + " has been successfully unlocked!", (bool r) => { return; }
				);
			}
		}
		else if(id == "com.LorvoRix.TwistyBoard.removeads" || id == "com.ixnolix.games.twistyboard.removeads" || id == Game.DB.removeads.ProductID){
			// Remove-ads products set the same preference as the packs, then save.
			PlayerPrefs.SetInt ("removeads", 1);
			PlayerPrefs.Save ();
			Game.SaveGame ();
		}
		else
		{
			Debug.LogError(string.Format("can't find character with id '{0}'", id));
		}
	}

	private void OnLockedButtonClick()
	{
	}

	private void SaveCharSnapshot(Texture2D txt)
	{
		charSnapshot = txt;
	}

	private void OnSharePressed()
	{
		EventManager.characterSelectionScreenEvents.RaiseEvent(EventManager.CharacterSelectionEvents.ShareButton);
		// TakeScreen gets the cached texture, a callback that replaces it, a first delegate that
		// shows the character name in upper case, and a second that hides the name and opens the
		// photo frame with the snapshot and a share message.
		Game.screenShotTaker.TakeScreen(charSnapshot, SaveCharSnapshot, delegate {
			Game.UI.gameOverScreen.screenShotCharName.transform.parent.gameObject.SetActive(true);
			Game.UI.gameOverScreen.screenShotCharName.text = Game.DB.charachters[selected].name.ToUpper();
		}, delegate{

			Game.UI.gameOverScreen.screenShotCharName.transform.parent.gameObject.SetActive(false);

			string message = Game.DB.charachters[selected].name+"! #twistyboard @examplegames @exampleplayer http://share.example/";
			
			Game.UI.ShowPhotoFrame(charSnapshot, message);
		});
	}
}
