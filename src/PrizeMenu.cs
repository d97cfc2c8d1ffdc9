/*
 * Drives the prize screen, where one spin of the prize machine unlocks a random character and
 * reveals it. Init binds child widgets by name and wires the button callbacks, so it must run
 * before Show. Show resets the screen to its pre-spin layout. A spin press runs Spin after a short
 * delay, and Spin hands OnPop to the prize machine as its finish callback. OnPop then reveals the
 * result and the follow-up buttons. Back, play and again either leave for the game-over screen or
 * reset for another spin.
 */
using UnityEngine;
using ZALTANO;
using UnityEngine.UI;
using System;

public class PrizeMenu : ZALTANOPanel {
	/// <summary>
	/// Cleared by Show and set by the first spin press, so at most one Spin runs per showing even
	/// though two inputs call OnSpinPressed.
	/// </summary>
	bool isUsed = false;

	public RhombButton playButton { get; private set; }
	public RhombButton backButton { get; private set; }
	public RhombButton spinButton { get; private set; }
	public RhombButton againButton { get; private set; }
	public Text newText { get; private set; }
	public Text nameText { get; private set; }
	public UnityEngine.UI.Image img2 { get; private set; }
	public RhombButton shareButton { get; private set; }
	public Sprite flashSprite;
	/// <summary>
	/// Set in Spin and read by OnPop and OnSharePressed, which only become reachable after a spin.
	/// </summary>
	private Character unlockedCharacter;
	private Sprite defSprite;
	public override void Init() {
		base.Init();
		BindTramsforms();
		AddListeners();
	}
	private void BindTramsforms() {
        playButton = transform.FindChild("play_button").GetComponent<RhombButton>();
        backButton = transform.FindChild("back_button").GetComponent<RhombButton>();
        spinButton = transform.FindChild("spin_button").GetComponent<RhombButton>();
        againButton = transform.FindChild("again_button").GetComponent<RhombButton>();
        newText = transform.FindChild("new_text").GetComponent<Text>();
        nameText = transform.FindChild("name_text").GetComponent<Text>();
		img2 = transform.FindChild("img_2").GetComponent<UnityEngine.UI.Image>();
		shareButton = transform.FindChild("share_button").GetComponent<RhombButton>();
	}


	private void AddListeners() {
		playButton.AddListener(OnPlayPressed);
		backButton.AddListener(OnBackPressed);
		spinButton.AddListener(OnSpinPressed);
		againButton.AddListener(OnAgainPressed);
		shareButton.AddListener(OnSharePressed);

		// A second way to spin: a pointer-up on this raycaster goes through the same isUsed guard
		// as the spin button.
		transform.FindChild("spin_zaltanoRaycaster").GetComponent<ZALTANORaycaster>().onPointerUp += OnSpinPressed;
	}

	public override void Show(bool animate = true) {
		Game.ShowEnvironment(false);
        backButton.gameObject.SetActive(true);
        againButton.gameObject.SetActive(false);
        newText.gameObject.SetActive(false);
        nameText.gameObject.SetActive(false);
        img2.gameObject.SetActive(false);
        shareButton.gameObject.SetActive(false);
        playButton.gameObject.SetActive(false);
        spinButton.gameObject.SetActive(true);
        Game.UI.ShowScore(false);
        // Clears any pending Spin and the FlashButtons repeat, so showing the screen again through
        // Again does not stack repeating invokes.
        CancelInvoke();
		base.Show(animate);
		Game.UI.ShowSpaceForAds(false);
		InvokeRepeating("FlashButtons", 0.5f, 0.5f);
		isUsed = false;
	}

	static Action arc;

	private void OnBackPressed() {
		AdsService.SharedInstance().ShowBanner();
		EventManager.winAPrizeScreenEvents.RaiseEvent(EventManager.WinAPrizeScreen.BackButton);
		Game.ShowEnvironment(true);
		CancelInvoke();
		// Hides the screen and restores the environment, score and ad space that Show turned off.
		Hide(false);
		Game.UI.ShowScore(true);
		Game.UI.gameOverScreen.StartAnimation(0f);
		Game.PrizeMachine.Close();
		Game.UI.ShowSpaceForAds(true);
    }

	private void OnPlayPressed() {
		EventManager.winAPrizeScreenEvents.RaiseEvent(EventManager.WinAPrizeScreen.PlayButton);
		// Both PlayButton and BackButton events are raised, because play reuses the whole back
		// path.
		OnBackPressed();
    }

	private void OnAgainPressed() {
		EventManager.winAPrizeScreenEvents.RaiseEvent(EventManager.WinAPrizeScreen._100HButton);
        // Reuses Show to return to the pre-spin layout and re-arm isUsed, then restarts the
        // machine.
        Show(false);
        Game.PrizeMachine.Close();
		Game.PrizeMachine.Open();
    }


    void FlashButtons () {
	}

	private void OnSpinPressed() {
		EventManager.winAPrizeScreenEvents.RaiseEvent(EventManager.WinAPrizeScreen.SlotMachine);
		if (!isUsed) {
			if (!IsInvoking("Spin")) {
				// The IsInvoking check also stops a second queued Spin within the 0.2 second
				// delay.
				Invoke("Spin", 0.2f);
			}
			isUsed = true;
		}
    }

    private void Spin() {
        // Navigation stays hidden while the machine animates, so the player cannot leave or respin
        // until OnPop brings it back.
        backButton.gameObject.SetActive(false);
        spinButton.gameObject.SetActive(false);
        againButton.gameObject.SetActive(false);
        unlockedCharacter = Game.UnlockRandomCharacter();
        Game.PrizeMachine.StartAnimation(OnPop);
        Game.Sound.Play(Game.Sound.prizeMachine, 1f);
    }
    void OnPop () {
        Game.PrizeMachine.StartPopping(unlockedCharacter);
        againButton.gameObject.SetActive(Game.canAffordPrize);
        if (!againButton.gameObject.activeSelf) {
            // With no further spin affordable, every repeating invoke on this panel is stopped.
            CancelInvoke();
        }
        nameText.text = unlockedCharacter.name;
        nameText.gameObject.SetActive(true);
        img2.gameObject.SetActive(true);
        shareButton.gameObject.SetActive(true);
        playButton.gameObject.SetActive(true);
		againButton.gameObject.SetActive(Game.canAffordPrize);
		newText.gameObject.SetActive(true);
    }
    private void OnSharePressed() {
		EventManager.winAPrizeScreenEvents.RaiseEvent(EventManager.WinAPrizeScreen.ShareButton);
		// Built before the screenshot is taken, so the message names the character shown at the
		// moment share was pressed.
		string shareText = unlockedCharacter.name + "! #twistyboard @studio_example @player_example http://share.example/twistyboard";
        Game.screenShotTaker.TakeScreen(Game.UI.prizeSnapshotSprite, Game.UI.SavePrizeSnapshot,
			delegate() {
			}, delegate() {
				// Runs from the last callback given to TakeScreen and opens the photo frame with
				// the prize snapshot and message.
				Game.UI.ShowPhotoFrame(Game.UI.prizeSnapshotSprite, shareText);
			});
	}
}
