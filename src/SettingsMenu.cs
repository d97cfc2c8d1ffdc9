/*
 * Settings panel that finds its child controls by path, hides or repositions some of them, and
 * wires each control to a handler. Init must call BindTramsforms before AddListeners, because the
 * handlers use the controls it finds. AddListeners also pushes the saved player and rocket values
 * into the game. Toggle handlers write to Game.SaveData and the sound system. Disk saving happens
 * in OnBack and OnSwitchControls.
 */
using ZALTANO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SettingsMenu : ZALTANOPanel
{
  public RhombButton backButton { get; private set; }

  public RhombButton restorePurchasesButton { get; private set; }

  public ZALTANOToggle shadowsZALTANOToggle { get; private set; }

  public ZALTANOToggle muteSound { get; private set; }

  public ZALTANOToggle muteEffects { get; private set; }

  public ZALTANOToggle vibrationZALTANOToggle { get; private set; }

  public ZALTANOToggle controlsToggle { get; private set; }

  public Slider worldSlider { get; private set; }

  public RhombButton removeAdsButton { get; private set; }

  public RhombButton garroMex { get; private set; }

  public RhombButton lhdgames { get; private set; }

  public bool fromGameOverScreen { get; set; }
  Vector2 restorePurchasesButtonDefaultPos;

  public override void Init()
  {
    base.Init();
    BindTramsforms();
    AddListeners();
    // Read after binding, because restorePurchasesButton is null until then. ResetButtonPos
    // restores this position.
    restorePurchasesButtonDefaultPos = restorePurchasesButton.GetComponent<RectTransform>().anchoredPosition;
  }

  private void BindTramsforms()
  {
    // Every path must exist under the panel. A missing child makes FindChild return null, and the
    // GetComponent call on it fails.
    Transform container = transform.FindChild("container");
    backButton = transform.FindChild("back_button").GetComponent<RhombButton>();
    restorePurchasesButton = container.FindChild("restorePurchases_button").GetComponent<RhombButton>();
    removeAdsButton = container.FindChild("removeAds_button").GetComponent<RhombButton>();
    garroMex = container.FindChild("GTlogo").GetComponent<RhombButton>();
    Text galatictext = container.FindChild("GTtxt").GetComponent<Text>();
    lhdgames = container.FindChild("LHDlogo").GetComponent<RhombButton>();
    GameObject lhdtitle = container.FindChild("lhdlogotitle").transform.gameObject;
    galatictext.gameObject.SetActive(false);
    restorePurchasesButton.gameObject.SetActive(false);
    // Only the x of each local position changes. The y is kept.
    removeAdsButton.GetComponent<RectTransform>().localPosition =
    new Vector2(4f, removeAdsButton.GetComponent<RectTransform>().localPosition.y);
    lhdgames.GetComponent<RectTransform>().localPosition =
    new Vector2(-2f, lhdgames.GetComponent<RectTransform>().localPosition.y);
    lhdtitle.GetComponent<RectTransform>().localPosition = new Vector2(147f, lhdtitle.GetComponent<RectTransform>().localPosition.y);
    garroMex.gameObject.SetActive(false);

    // toggles
    shadowsZALTANOToggle = container.FindChild("shadows_zaltaNoToggle").GetComponent<ZALTANOToggle>();
    muteSound = container.FindChild("muteSound_zaltaNoToggle").GetComponent<ZALTANOToggle>();
    muteEffects = container.FindChild("muteEffects_zaltaNoToggle").GetComponent<ZALTANOToggle>();
    vibrationZALTANOToggle = transform.FindChild("container/vibration_zaltaNoToggle").GetComponent<ZALTANOToggle>();
    controlsToggle = transform.FindChild("container/controls_zaltaNoToggle").GetComponent<ZALTANOToggle>();

    //Sliders
    worldSlider = transform.FindChild("container/world_slider").GetComponent<Slider>();
  }

  void AddListeners()
  {
    // Toggles are initialised before their events are hooked and their saved state assigned.
    muteEffects.Init();
    muteSound.Init();
    shadowsZALTANOToggle.Init();
    vibrationZALTANOToggle.Init();
    muteEffects.onToggleChanged += OnMuteEffects;
    muteSound.onToggleChanged += OnMuteSound;
    muteSound.isOn = Game.SaveData.muteSound;
    muteEffects.isOn = Game.SaveData.muteEffects;
    shadowsZALTANOToggle.onToggleChanged += Game.TurnOffShadows;
    backButton.AddListener(OnBack);
    vibrationZALTANOToggle.onToggleChanged += OnVibrationZALTANOToggleToggle;
    restorePurchasesButton.AddListener(OnRestorePurchases);
    // These calls apply the saved slider values at startup and write the same values back. If the
    // rocket pool is still empty, the rocket setters change nothing.
    OnPlayerSpeedZALTANOSliderChanged(Game.SaveData.playerSpeed);
    OnPlayerRotSpeedZALTANOSliderChanged(Game.SaveData.playerRotationSpeed);

    OnRocketTorqueZALTANOSliderChanged(Game.SaveData.rocketTorque);
    OnRocketForceZALTANOSliderChanged(Game.SaveData.rocketForce);
    OnRocketMassZALTANOSliderChanged(Game.SaveData.rocketMass);
    vibrationZALTANOToggle.isOn = Game.SaveData.useVibration;
    removeAdsButton.AddListener(OnRemoveAdsPressed);
    garroMex.AddListener(OnGalaticPressed);
    lhdgames.AddListener(OnPELNODORGamesPressed);
    controlsToggle.Init();
    controlsToggle.isOn = Game.SaveData.useOneTouchControls;
    controlsToggle.onToggleChanged += OnSwitchControls;
    worldSlider.onValueChanged.AddListener((float v) =>
    {
      // The float slider value is truncated, so 2.7 selects theme 2.
      Game.Environment.proceduralGround.SetStartTheme((int)v);
    });
  }

  void OnSwitchControls(bool useOneTouch)
  {
    // Unlike the other toggles, this setting is saved immediately, not when Back is pressed.
    Game.SaveData.useOneTouchControls = useOneTouch;
    Game.SaveGame();
    Debug.Log(string.Format("{0}", useOneTouch));
  }

  void OnGalaticPressed()
  {
    // Offline, the handler shows a dialog whose callback does nothing and returns without opening
    // anything.
    if (!AdHTTPService.SharedInstance().IsConnectedToInternet())
    {
      DialogManager.Instance.SetLabel("Ok", "Ok", "Ok");
      DialogManager.Instance.ShowSubmitDialog("Please check your internet connection!", r => { });
      return;
    }
    Application.OpenURL("https://itunes.apple.com/us/developer/publisher/id000000000");
  }

  void OnPELNODORGamesPressed()
  {
    if (!AdHTTPService.SharedInstance().IsConnectedToInternet())
    {
      DialogManager.Instance.SetLabel("Ok", "Ok", "Ok");
      DialogManager.Instance.ShowSubmitDialog("Please check your internet connection!", r => { });
      return;
    }
    Application.OpenURL("http://www.studio.example");
  }

  void OnRemoveAdsPressed()
  {
    if (!AdHTTPService.SharedInstance().IsConnectedToInternet())
    {
      DialogManager.Instance.SetLabel("Ok", "Ok", "Ok");
      DialogManager.Instance.ShowSubmitDialog("Please check your internet connection!", r => { });
      return;
    }
    // The store is loaded before the remove-ads product is requested.
    AdHTTPService.SharedInstance().StoreLoad();
    Game.Purchaser.BuyProductID(Game.DB.removeads);
    Debug.Log(string.Format("{0}", "remove ads pressed"));
  }

  void OnMuteEffects(bool mute)
  {
    EventManager.settingsScreenEvents.RaiseEvent(EventManager.SettingsScreen.MuteButton);
    // The value stays unsaved until OnBack calls Game.SaveGame.
    Game.SaveData.muteEffects = mute;
    Game.Sound.MuteEffects(mute);
  }

  void OnRestorePurchases()
  {
    if (!AdHTTPService.SharedInstance().IsConnectedToInternet())
    {
      DialogManager.Instance.SetLabel("Ok", "Ok", "Ok");
      DialogManager.Instance.ShowSubmitDialog("Please check your internet connection!", r => { });
      return;
    }
    EventManager.settingsScreenEvents.RaiseEvent(EventManager.SettingsScreen.RestorePurchaseButton);
    // The restoreCheck flag is set before the restore request starts.
    Game.Instance.restoreCheck = true;
    AdHTTPService.SharedInstance().StoreLoad();
    Game.Purchaser.RestorePurchases();
  }

  public override void Show(bool animate = true)
  {
    // Re-syncs these toggles with saved data each time the panel opens, so changes made elsewhere
    // show up.
    muteSound.ForceState(Game.SaveData.muteSound);
    shadowsZALTANOToggle.ForceState(Game.SaveData.noShadows);
    base.Show(animate);
  }

  void OnMuteSound(bool mute)
  {
    EventManager.settingsScreenEvents.RaiseEvent(EventManager.SettingsScreen.MuteButton);
    Game.SaveData.muteSound = mute;
    Game.Sound.MuteMusic(mute);
  }

  public void ResetButtonPos()
  {
    // A stored value of 0 keeps the remove-ads button visible with the restore button at its
    // default spot. Any other value hides remove-ads and centres the restore button at x 0.
    if (PlayerPrefs.GetInt("removeads", 0) == 0)
    {
      removeAdsButton.gameObject.SetActive(true);
      restorePurchasesButton.rect.anchoredPosition = restorePurchasesButtonDefaultPos;
    }
    else
    {
      Vector2 newPos = restorePurchasesButton.rect.anchoredPosition;
      newPos.x = 0f;
      restorePurchasesButton.rect.anchoredPosition = newPos;
      removeAdsButton.gameObject.SetActive(false);
    }
  }

  void OnBack()
  {
    AdsService.SharedInstance().ShowBanner();
    EventManager.settingsScreenEvents.RaiseEvent(EventManager.SettingsScreen.BackButton);
    // The panel hides without animation, and the game saves before the timers are rebuilt from
    // missileActionTime.
    Hide(false);
    Game.SaveGame();
    Game.Environment.SetUpTimers(Game.SaveData.missileActionTime);
    // fromGameOverScreen picks the screen to return to: the game-over view with score, ad space
    // and coins, or the start screen with its logo.
    if (fromGameOverScreen)
    {
      Game.UI.gameOverScreen.StartAnimation(0f);
      Game.UI.ShowScore(true);
      Game.UI.ShowSpaceForAds(true);
      Game.UI.coinText.gameObject.SetActive(true);
    }
    else
    {
      Game.UI.logoRect.gameObject.SetActive(true);
      Game.UI.startScreen.Show(false);
    }
  }

  void OnPlayerSpeedZALTANOSliderChanged(float value)
  {
    Game.SaveData.playerSpeed = value;
    // The raw slider value is saved. The player gets the value remapped with bounds 20 and 40.
    Game.Player.speed = InterfaceUtilily.Remap(value, 20f, 40f);
  }

  void OnPlayerRotSpeedZALTANOSliderChanged(float value)
  {
    // The rotation slider drives the player's radius, remapped with bounds 150 and 400.
    Game.Player.radius = InterfaceUtilily.Remap(value, 150f, 400f);
    Game.SaveData.playerRotationSpeed = value;
  }

  void OnRocketTorqueZALTANOSliderChanged(float value)
  {
    // Applies the value to every pooled rocket, then stores the raw value.
    Game.RocketManager.SetRocketTorque(value);
    Game.SaveData.rocketTorque = value;
  }

  void OnRocketForceZALTANOSliderChanged(float value)
  {
    Game.RocketManager.SetRocketForce(value);
    Game.SaveData.rocketForce = value;
  }

  void OnRocketMaxSpeedZALTANOSliderChanged(float value)
  {
    Game.RocketManager.SetRocketDrag(value);
    Game.SaveData.rocketMaxSpeed = value;
  }

  void OnRocketMassZALTANOSliderChanged(float value)
  {
    Game.RocketManager.SetRocketMass(value);
    Game.SaveData.rocketMass = value;
  }

  void OnVibrationZALTANOToggleToggle(bool value)
  {
    EventManager.settingsScreenEvents.RaiseEvent(EventManager.SettingsScreen.VibrateButton);
    // The value stays unsaved until OnBack calls Game.SaveGame.
    Game.SaveData.useVibration = value;
  }
}
