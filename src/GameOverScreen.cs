/*
 * Runs the game-over screen. StartAnimation decides which promo strips to show: earn coins, free
 * gift, win prize, rate us, gift timer and coins-to-go. ShowingPanel then slides up to two strips
 * in from the left, scales in the world-progress counter in classic mode, raises the button bar
 * and finally shows ads. Init must run first, because BindTramsforms builds the strips and the
 * coin pool and AddListeners wires each button to a handler that raises an event and hands off to
 * another menu. BurstCoins scatters pooled coin images and flies them into the coin counter,
 * adding one coin each, then rebuilds the screen once a prize is affordable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ZALTANO;
using System.Collections.Generic;
using UnityEngine.Events;

public sealed class GameOverScreen : ZALTANOPanel {
  /// <summary>
  /// Groups two strips so EnablePair can switch both on together; the three pairs are built at the
  /// end of BindTramsforms.
  /// </summary>
  private class PanelPair {
    public Panel panel0;
    public Panel panel1;

    public PanelPair(Panel p0, Panel p1){
      panel0 = p0;
      panel1 = p1;
    }
  }

  /// <summary>
  /// A full-canvas-width strip that is parked one width to the left of its visible position and
  /// slides in from there. StartAnimation sets its show flag and ShowingPanel reads it.
  /// </summary>
  class Panel {
    private const float HIDE_X_AMMOUNT = 1000f;

    public RectTransform panel;
    private Vector2 visiblePos;
    private Image bgImage;

    public bool show{ get; set;}

    /// <summary>
    /// Returns null in the base class, so AnimatePoping does nothing for plain and text strips;
    /// ButtonPanel overrides it with its icon.
    /// </summary>
    protected virtual RectTransform buttonRect{
      get{
        return null;
      }
    }
    public void SetColor(Color c){
      bgImage.color = c;
    }

    private float popAnimTime;
    public AnimationCurve popAnimCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    protected float lineSpeed = 15f;
    protected float panelSpeed = 15f;


    private float animDir = 1f;

    /// <summary>
    /// Assumes the first child carries the background Image. The width is set to the main canvas
    /// width so that the parked position in Reset is exactly one screen width off to the left.
    /// </summary>
    public Panel(RectTransform panel){
      this.panel = panel;
      bgImage = panel.GetChild(0).GetComponent<Image>();
      panel.sizeDelta = new Vector2(InterfaceUtilily.main.mainCanvasRect.sizeDelta.x, panel.sizeDelta.y);
    }

    public void SetPos(Vector2 pos){
      visiblePos = pos;
    }

    #region ANIMATION

    public void ResetAnimation(){
      popAnimTime = 0f ;
    }

    /// <summary>
    /// Called every frame from Update. popAnimTime advances by 2 per second, so one pop from
    /// curve(0) to curve(1) takes about half a second; it then wraps to 0 and repeats while show is
    /// true. At 60 fps each frame adds about 0.033, so one cycle is roughly 30 frames.
    /// </summary>
    public void AnimatePoping(){
      if(!show || buttonRect == null)return;

      if(popAnimTime <= 1f){
      float curveClamp = popAnimCurve.Evaluate(popAnimTime);
      buttonRect.localScale = new Vector3(curveClamp, curveClamp, curveClamp);
      popAnimTime += Time.deltaTime * 2f;
      }else{
      popAnimTime = 0f;
      }

    }

    /// <summary>
    /// Re-fits the width in case the canvas size changed, then places the strip one full width left
    /// of visiblePos. If SetPos has not been called yet, visiblePos is still the zero vector.
    /// </summary>
    public virtual void Reset(){
      this.panel.sizeDelta = new Vector2(InterfaceUtilily.main.mainCanvasRect.sizeDelta.x, this.panel.sizeDelta.y);
      this.panel.anchoredPosition = new Vector2(visiblePos.x - this.panel.sizeDelta.x, visiblePos.y);
    }

    /// <summary>
    /// Calls the virtual Reset, so a ButtonPanel also gets its button scale restored. Each frame
    /// the strip moves a fraction deltaTime*15 of the remaining distance, an exponential ease. At
    /// 60 fps that is about 25% per frame, so a 1080-wide offset falls below 1 in roughly 25
    /// frames. Only the x gap ends the loop.
    /// </summary>
    public IEnumerator Animating(){
      Reset();
      while(Mathf.Abs(panel.anchoredPosition.x - visiblePos.x) > 1)
      {
        panel.anchoredPosition = Vector2.Lerp(panel.anchoredPosition, visiblePos, Time.deltaTime * panelSpeed);
        yield return null;
      }
    }

    #endregion

  }

  /// <summary>
  /// A strip holding a RhombButton whose Image can toggle between its original sprite and a flash
  /// sprite; its "icon" child is the part that pops.
  /// </summary>
  class ButtonPanel : Panel {
    RectTransform button;
    Image buttonImage;
    Sprite offSprite;
    Sprite onSprite;
    Text text;
    RectTransform buttonIconRect;

    protected override RectTransform buttonRect{
      get{
        return buttonIconRect;
      }
    }

    /// <summary>
    /// The on sprite is whatever the button shows at construction time. The panel needs a
    /// RhombButton with an Image and a direct child named "icon"; the true argument lets inactive
    /// children be found too.
    /// </summary>
    public ButtonPanel(RectTransform panel, Sprite offSprite) : base(panel){
      buttonImage = panel.GetComponentInChildren<RhombButton>(true).GetComponent<Image>();
      onSprite = buttonImage.sprite;
      this.offSprite = offSprite;
      text = panel.GetComponentInChildren<Text>(true);
      button = buttonImage.rectTransform;
      buttonIconRect = panel.FindChild("icon").GetComponent<RectTransform>();
    }

    /// <summary>
    /// Guards against strips that have no Text child.
    /// </summary>
    public void SetText(string txt){
      if(text != null ){
        text.text = txt;
      }
    }

    /// <summary>
    /// Undoes any scale left on the button by earlier animation before the strip slides in again.
    /// </summary>
    public override void Reset(){
      base.Reset();
      button.localScale = Vector3.one;
    }

    /// <summary>
    /// Swaps between the two sprites; any other sprite is replaced by offSprite.
    /// </summary>
    public void Flash(){
      buttonImage.sprite = buttonImage.sprite == offSprite ? onSprite : offSprite; 
    }

  }

  /// <summary>
  /// A strip whose only job is setting text on a child looked up by its exact name.
  /// </summary>
  class TextPanel : Panel {
    Text text;

    public TextPanel(RectTransform panel, string textName) : base(panel){
      text = panel.FindChild(textName).GetComponent<Text>();
    }

    public void SetText(string text){
      this.text.text = text;
    }
  }


  public Text attemptText;
  /// <summary>
  /// Anchored positions read from the marker children panels/pos1 and panels/pos2; ShowingPanel
  /// sends the primary strip to pos2 and the secondary one to pos1.
  /// </summary>
  Vector2 pos1;
  Vector2 pos2;

  [ColorPlatte]
  public Color[] palette;

  public RhombButton settingsButton{ get; private set;}

  public RhombButton charButton{ get; private set;}

  public RhombButton shareButton{ get; private set;}

  public RhombButton playButton{ get; private set;}

  public RhombButton leaderboardButton{ get; private set;}

  public RhombButton achievementButton{ get; private set;}

  public RhombButton earnButton{ get; private set;}


  [Space(10)]
  public GameObject      newRecord;

  public Sprite earnFlashSprite;
  public RhombButton freeGiftButton{ get; private set;}
  public RhombButton winPrizeButton{ get; private set;}
  [Space(10)]
  public Sprite          freeGiftFlashSprite;
  public Sprite          winPrizeFlashSprite;
  [Space(10)]
  public RectTransform   buttonsPanel{ get; private set;}
  public RhombButton     rateUsButton { get; private set;}


  /// <summary>
  /// Created in BindTramsforms. rateUsText wraps the same RectTransform as rateUsPanel, so it only
  /// supplies the text setter; its constructor resizes that same strip again.
  /// </summary>
  ButtonPanel earnPanel;
  ButtonPanel freeGiftPanel;
  ButtonPanel winPrizePanel;
  ButtonPanel rateUsPanel;
  TextPanel coinsToGoPanel;
  TextPanel giftTimerPanel;
  TextPanel rateUsText;

  public Sprite rateUsFlashSprite;

  public Text teleportCounterText{get; private set;}
  public RectTransform teleportCounterRectTransform {get; private set;}

  public UnityEngine.UI.Text screenShotScoreText;
  public UnityEngine.UI.Text screenShotCharName;

  /// <summary>
  /// The order matters: BindTramsforms creates the strips that AddListeners and the popCurve
  /// assignments below rely on. The pool holds 25 coin clones parented to this panel and hidden;
  /// the prefab itself is hidden afterwards so the template never shows on screen.
  /// </summary>
  public override void Init()
  {
      base.Init();
      BindTramsforms();
      AddListeners();
      // 25 is the most coins one burst can show on screen; burstingCoins ignores any count above
      // the pool size.
      coinPool = new Coin[25];
      for (int i = 0; i < coinPool.Length; i++)
      {
          coinPool[i] = new Coin(Instantiate(coinPrefab));
          coinPool[i].transform.SetParent(this.rectTransform);
          coinPool[i].transform.gameObject.SetActive(false);
      }

      this.coinPrefab.gameObject.SetActive(false);
      // The world icons live under the first child of worldPanelRect.
      this.worldPanel = new WorldsPanel(worldPanelRect.GetChild(0).GetComponent<RectTransform>());

      // All four button strips share one inspector curve for their icon pop.
      freeGiftPanel.popAnimCurve = this.popCurve;
      winPrizePanel.popAnimCurve = this.popCurve;
      rateUsPanel.popAnimCurve = this.popCurve;
      earnPanel.popAnimCurve = this.popCurve;
  }

  /// <summary>
  /// Paths are relative to this transform. If a path is missing, FindChild returns null and the
  /// chained GetComponent call throws, so a renamed child breaks Init.
  /// </summary>
  private void BindTramsforms()
  {
      this.charButton = transform.FindChild("buttons_panel/character_button").GetComponent<RhombButton>();
      this.settingsButton = transform.FindChild("buttons_panel/settings_button").GetComponent<RhombButton>();
      this.shareButton = transform.FindChild("buttons_panel/share_button").GetComponent<RhombButton>();
      this.playButton = transform.FindChild("buttons_panel/play_button").GetComponent<RhombButton>();
      this.leaderboardButton = transform.FindChild("buttons_panel/leaderboard_button").GetComponent<RhombButton>();
      this.achievementButton = transform.FindChild("buttons_panel/achievement_button").GetComponent<RhombButton>();
      this.earnButton = transform.FindChild("panels/earn_panel/img").GetComponent<RhombButton>();
      this.freeGiftButton = transform.FindChild("panels/freeGift_panel/img").GetComponent<RhombButton>();
      this.winPrizeButton = transform.FindChild("panels/winPrize_panel/img").GetComponent<RhombButton>();
      this.buttonsPanel = transform.FindChild("buttons_panel").GetComponent<RectTransform>();
      this.rateUsButton = transform.FindChild("panels/rateUs_panel/img").GetComponent<RhombButton>();

      this.pos1 = transform.FindChild("panels/pos1").GetComponent<RectTransform>().anchoredPosition;
      this.pos2 = transform.FindChild("panels/pos2").GetComponent<RectTransform>().anchoredPosition;

      this.teleportCounterText = transform.FindChild("teleportCounter_rectTransform/teleportCounter_text").GetComponent<Text>();

      // The flash sprites are read here, so they must already be assigned in the inspector when
      // Init runs.
      earnPanel = new ButtonPanel(transform.FindChild("panels/earn_panel").GetComponent<RectTransform>(), earnFlashSprite );
      freeGiftPanel = new ButtonPanel(transform.FindChild("panels/freeGift_panel").GetComponent<RectTransform>(), freeGiftFlashSprite );
      winPrizePanel = new ButtonPanel(transform.FindChild("panels/winPrize_panel").GetComponent<RectTransform>(), winPrizeFlashSprite);
      rateUsPanel = new ButtonPanel(transform.FindChild("panels/rateUs_panel").GetComponent<RectTransform>(), rateUsFlashSprite);
      rateUsText = new TextPanel(transform.FindChild("panels/rateUs_panel").GetComponent<RectTransform>(), "txt");
      giftTimerPanel = new TextPanel(transform.FindChild("panels/freeGiftTimer_panel").GetComponent<RectTransform>(), "giftTimer_text");
      coinsToGoPanel = new TextPanel(transform.FindChild("panels/coinsToGo_panel").GetComponent<RectTransform>(), "coinsToGo_text");
      
      this.teleportCounterRectTransform = transform.FindChild("teleportCounter_rectTransform").GetComponent<RectTransform>();

      // Index 0 pairs gift timer with win prize, index 1 pairs earn with free gift, and index 2
      // pairs coins-to-go with rate us.
      this.pairs = new PanelPair[3]{
          new PanelPair(giftTimerPanel, winPrizePanel),
          new PanelPair(earnPanel, freeGiftPanel),
          new PanelPair(coinsToGoPanel, rateUsPanel)
      };
  }


  /// <summary>
  /// Pulses the icons of the four button strips; AnimatePoping returns at once for hidden ones.
  /// </summary>
  protected override void Update()
  {
    base.Update();

    freeGiftPanel.AnimatePoping();
    winPrizePanel.AnimatePoping();
    rateUsPanel.AnimatePoping();
    earnPanel.AnimatePoping();
  }

  private void AddListeners()
  { 
      this.settingsButton.AddListener(this.OnSettingsPressed);
      this.shareButton.AddListener(this.OnSharePressed);
      this.playButton.AddListener(this.OnRestartPressed);
      this.leaderboardButton.AddListener(this.OnGameCenterPressed);
      this.achievementButton.AddListener(this.OnAchievementPressed);
      this.earnButton.AddListener(this.OnEarnPressed);
      this.freeGiftButton.AddListener(this.OnFreeGiftPressed);
      this.winPrizeButton.AddListener(this.OnWinPrizePressed);
      this.rateUsButton.AddListener(this.OnRateUsPressed);
      this.charButton.AddListener(this.OnCharacterPressed);
      // Clears the flag on every game over, so each new game-over starts with it false.
      EventManager.onGameOver.AddListener(()=> { this.shrareShowedAutomatically = false; });

      //If the number of worlds changed, resize the records.
      if(Game.SaveData.worldRecords.Length != Game.Environment.proceduralGround.themes.Count){
          System.Array.Resize(ref Game.SaveData.worldRecords, Game.Environment.proceduralGround.themes.Count);
      }
  }

  public bool shrareShowedAutomatically;

  #region COIN_BURST
  private Coin[] coinPool;
  public RectTransform coinPrefab;
  public AnimationCurve coinCurve;

  /// <summary>
  /// Has three phases. First, the first count pool coins are activated with random screen targets
  /// and the rest are hidden. Next, animTime grows by 3 per second until it reaches 0.7, about 0.23
  /// s, and every pool coin is moved along coinCurve. Last, each shown coin flies to the coin
  /// counter with its own speed and delay. After 2 seconds, if the player can now pay the prize
  /// cost, StartAnimation(0) rebuilds the screen so the win-prize strip can appear.
  /// </summary>
  IEnumerator burstingCoins(int count)
  {
      // burst anim
      Vector3 camSize = new Vector3(Screen.width, Screen.height, 0);
      for (int i = 0; i < coinPool.Length; i++)
      {
          var c = coinPool[i];
          if (i < count)
          {
              Vector3 p = new Vector3(UnityEngine.Random.Range(0f, camSize.x), UnityEngine.Random.Range(0f, camSize.y));
              c.transform.localScale = Vector3.one;

              c.transform.gameObject.SetActive(true);
              c.SetTargetPos(p);
          }
          else
          {
              c.transform.gameObject.SetActive(false);
          }
      }

      var animTime = 0f;
      while (animTime < 0.7f)
      {
          animTime += Time.deltaTime * 3;
          var curve = this.coinCurve.Evaluate(animTime);
          for (int i = 0; i < this.coinPool.Length; i++)
          {
              this.coinPool[i].Move(curve);
          }
          yield return null;
      }

      animTime = 0f;
      // The counter position is read once, so every coin in this burst aims at the same spot.
      var coinRectPos = Game.UI.coinRect.position;

      for (int i = 0; i < count && i < this.coinPool.Length; i++)
      {
          var coin = coinPool[i];
          // Speed 8 to 15 and start delay 0 to 1 second are random per coin, so the coins arrive
          // one after another rather than all at once.
          StartCoroutine(FlyToCam(coin.transform, UnityEngine.Random.Range(8f, 15f), UnityEngine.Random.Range(0f, 1f), coinRectPos));
      }

      yield return new WaitForSeconds(2f);

      //then go back!
      if (Game.coins >= Game.PRIZE_COST)
      {
          StartAnimation(0f);
      }
  }

  /// <summary>
  /// After the delay, each frame the coin moves a fraction deltaTime*speed of the way to coinSpot,
  /// using squared distance. The first time the squared distance drops under 10 (about 3.2 units),
  /// it plays the sound, adds exactly one coin and bumps the counter text; from then on it shrinks
  /// toward half size. It stops at a squared distance of 1 or less, then hides the coin and
  /// refreshes the coins-to-go text.
  /// </summary>
  IEnumerator FlyToCam(RectTransform t, float speed, float delay, Vector3 coinSpot)
  {
    yield return new WaitForSeconds(delay);

    var d = Vector3.SqrMagnitude(coinSpot - t.position);

    bool played = false;
    while(d > 1)
    {
      t.position =  Vector3.Lerp(t.transform.position, coinSpot, Time.deltaTime * speed);
      d = Vector3.SqrMagnitude(coinSpot - t.position);
      if(d < 10){

        
        if (!played)
        {
            played = true;
            Game.Sound.PlayCoin();
            Game.coins++;
            Game.UI.ScaleUpCoinText();
        }
        t.localScale = Vector3.Lerp(t.localScale, new Vector3(0.5f, 0.5f, 0.5f), Time.deltaTime * 25f);
      }
      yield return null;
    }
    t.localScale = Vector3.zero;
    t.gameObject.SetActive(false);

    coinsToGoPanel.SetText(Game.coinsToGo.ToString());
  }

  #endregion

  /// <summary>
  /// targetCoinCount is non-zero only between BurstCoins and the next StartAnimation. It snaps
  /// Game.coins to the full reward, because the fly-in adds one coin per shown coin (at most 25)
  /// and may not have finished.
  /// </summary>
  private void OnRestartPressed()
  {
    if(targetCoinCount != 0)
      Game.coins = targetCoinCount;
    EventManager.gameOverScreenEvents.RaiseEvent(EventManager.GameOverScreen.ReStartButton);
    AdsService.SharedInstance().ShowAdmobBannerAtTop();
    Game.StartLoadingRun();
  }

  private void OnSharePressed()
  {
    // Composes the share text from the current score and the high score of the active mode: the
    // classic-mode record when classic mode is on, otherwise highScore.
    Game.LogEvent("SliderButtons", "SharePressed", string.Empty, 1);

    Game.UI.ShowPhotoFrame(Game.UI.gameOverSnaphotSprite, "I scored " + Game.score + " on #twistyboard @examplegames @exampledev. My top score is " + (Game.SaveData.classicMode ? Game.SaveData.classicModeHighscore : Game.SaveData.highScore) + ". Play now! https://twistyboard.example");
  }

  private void OnAchievementPressed()
  {
    // With no connection it shows a one-button dialog whose callback does nothing, and returns
    // before opening achievements.
    if(!AdHTTPService.SharedInstance().IsConnectedToInternet())
    {
        DialogManager.Instance.SetLabel("Ok","Ok","Ok");
        DialogManager.Instance.ShowSubmitDialog("Please check your internet connection!" , 
                                                delegate(bool obj)
                                                {
                                                                    
                                                }
                                                );                              
        return;
    }
    LeaderBoard.ShowAchievement();
  }

  /// <summary>
  /// Uses the same offline dialog as the other online buttons. It then submits SaveData.highScore
  /// while opening the leaderboard.
  /// </summary>
  private void OnGameCenterPressed()
  {
      if (!AdHTTPService.SharedInstance().IsConnectedToInternet())
      {
          DialogManager.Instance.SetLabel("Ok", "Ok", "Ok");
          DialogManager.Instance.ShowSubmitDialog("Please check your internet connection!" , 
                                                  delegate(bool obj)
                                                  {
                                                                      
                                                  }
                                                  ); 
          return;
      }
      EventManager.gameOverScreenEvents.RaiseEvent(EventManager.GameOverScreen.LeaderBoardButton);
      LeaderBoard.ShowLeaderboard(Game.SaveData.highScore, "LEADERBOARD_ID");
  }

  /// <summary>
  /// Offline, it shows the dialog and stops; online, it raises the event, logs it and plays the
  /// earn-coins video.
  /// </summary>
  private void OnEarnPressed()
  {
      if (!AdHTTPService.SharedInstance().IsConnectedToInternet())
      {
          DialogManager.Instance.SetLabel("Ok", "Ok", "Ok");
          DialogManager.Instance.ShowSubmitDialog("Please check your internet connection!" , 
                                                  delegate(bool obj)
                                                  {
                                                                      
                                                  }
                                                  );                              
          return;
      }
      EventManager.gameOverScreenEvents.RaiseEvent(EventManager.GameOverScreen.EarnCoinsButton);
      Game.LogEvent("SliderButtons", "EarnCoinsPressed", string.Empty, 1);
      AdsService.SharedInstance().PlayVideoWithBackup(AdsService.EARN_COINS, true);
  }

  /// <summary>
  /// Hides the banner, the score, the coin text and this screen before opening the character
  /// selector. UnlockCharacterAfterReview reuses this handler to show a newly unlocked character.
  /// </summary>
  private void OnCharacterPressed()
  {
    AdsService.SharedInstance().HideBanner();
    EventManager.gameOverScreenEvents.RaiseEvent(EventManager.GameOverScreen.CharacterSelectButton);
    Game.UI.ShowScore(false);
    Game.UI.coinText.gameObject.SetActive(false);
 
    this.Hide(false);
    Game.UI.OpenSelector(true);
    Game.LogEvent("SliderButtons", "CharacterSelectionPressed", string.Empty, 1);
  }

  /// <summary>
  /// Marks the game as rated as soon as the store page opens. StartAnimation(0.3f) then rebuilds
  /// the screen, and because rated is now true, the rate-us strip stays hidden.
  /// </summary>
  private void OnRateUsPressed() {

      if (!AdHTTPService.SharedInstance().IsConnectedToInternet())
      {
          DialogManager.Instance.SetLabel("Ok", "Ok", "Ok");
          DialogManager.Instance.ShowSubmitDialog("Please check your internet connection!" , 
                                                  delegate(bool obj)
                                                  {
                                                                      
                                                  }
                                                  );                              
          return;
      }
      EventManager.gameOverScreenEvents.RaiseEvent(EventManager.GameOverScreen.RateUsButton);

      Application.OpenURL("market://details?id=com.example.games.twistyboard");
      Game.SaveData.rated = true;
      StartAnimation(0.3f);
      Game.LogEvent("SliderButtons", "RateUsPressed", string.Empty, 1);
      // Scheduled after StartAnimation because StartAnimation calls CancelInvoke; in the opposite
      // order, this pending call would be cancelled at once.
      Invoke("UnlockCharacterAfterReview", 0.3f);
  }


  /// <summary>
  /// Only acts when canShowAutoPopup is true. The unlock returns null when nothing is left to
  /// unlock; otherwise the new character is selected, saved and shown through OnCharacterPressed.
  /// </summary>
  private void UnlockCharacterAfterReview()
  {
      if (AdHTTPService.SharedInstance().canShowAutoPopup())
      {
          var character = Game.UnlockRandomCharacterForFree();
          if (character != null)
          {
              Game.SaveData.selectedCharacter = character.index;
              Game.SaveGame();
              OnCharacterPressed();
          }
      }
  }

  /// <summary>
  /// Hides the banner, score, coin text and this screen, opens the settings menu and marks it as
  /// opened from the game-over screen.
  /// </summary>
  private void OnSettingsPressed()
  {
    AdsService.SharedInstance().HideBanner();
    EventManager.gameOverScreenEvents.RaiseEvent(EventManager.GameOverScreen.SettingsButton);
    //hide the score before showing the settings menu
    Game.UI.ShowScore(false);
    Game.UI.coinText.gameObject.SetActive(false);

    //Show settings menu
    Game.UI.settingsMenu.Show(false);
    //then hide Loss panel
    this.Hide(false);
    Game.UI.settingsMenu.fromGameOverScreen = true;
    Game.UI.settingsMenu.ResetButtonPos();
    
    
  }

  #region GIFT

  /// <summary>
  /// Formats the time left until the next gift for the gift-timer strip.
  /// </summary>
  public void SetGiftTimer(){
    giftTimerPanel.SetText(Game.GetTimerString(Game.GetTimeLeftToNextGift()));
  }

  /// <summary>
  /// Valid indices are 0 to 2, matching the array built in BindTramsforms.
  /// </summary>
  void EnablePair(int pair){
    pairs[pair].panel0.show = true;
    pairs[pair].panel1.show = true;
  }

  /// <summary>
  /// The main entry for showing this screen, used again after a burst and after rating. It hides
  /// pooled coins, clears the pending reward, and undoes the earn-button text, icon and disabled
  /// state that BurstCoins left. StopAllCoroutines ends any earlier flicker, burst or slide before
  /// a new sequence starts.
  /// </summary>
  public void StartAnimation(float delay){
    foreach(var c in coinPool){
      c.transform.gameObject.SetActive(false);
    }
    targetCoinCount = 0;
    this.Show(false);
    earnButton.enabled = true;
    earnPanel.SetText(Local.Localize("EARN COINS"));
    earnPanel.panel.FindChild("icon").gameObject.SetActive(true);
    attemptText.text = Local.Localize("ATTEMPT") + "#" + Game.SaveData.totalSessionsPlayed;

    StopAllCoroutines();
    newRecord.SetActive(false);
    SetGiftTimer();
    // The world-progress counter is shown only in classic mode.
    teleportCounterRectTransform.gameObject.SetActive(Game.SaveData.classicMode);

    var percent = Game.Environment.percentsToNextWorld;
    var currentTheme = Game.Environment.proceduralGround.currentTheme;
    var record = Game.SaveData.worldRecords[currentTheme];
    // The raw percent is compared and stored before clamping, so a saved record can be 0 or 100. A
    // new record also starts the flicker, which runs until the next StopAllCoroutines.
    if (record < percent) {
      StartCoroutine(FlickerNewRecord());
      Game.SaveData.worldRecords[currentTheme] = percent;
    }

    // The displayed and reported value stays between 1 and 99: 0 becomes 1, and 120 becomes 99.
    if (percent <= 0) {
      percent = 1;
    } else if(percent >= 100){
      percent = 99;
    }

    EventManager.onWorldCompletePercentage.RaiseEvent(Game.Environment.proceduralGround.GetCurrentTheme().name, percent);

    // When positive, the text reads like "WORLD 3 - 37% COMPLETED" for theme index 2 at 37
    // percent, since the index is shown one-based.
    if (Game.Environment.proceduralGround.GetCurrentTheme().scoreNeededToNextWorld > 0) {
      
      teleportCounterText.text = Local.Localize("WORLD") + " " + (currentTheme + 1) + " - " + percent + "% " + Local.Localize("COMPLETED");
    } else {
        teleportCounterText.text = "Congrats! Only 1% have achivement by playing this world".ToUpper();

       
    }

    // Starts the button bar two bar-heights below its anchor; ShowingPanel raises it back.
    buttonsPanel.anchoredPosition = new Vector2(buttonsPanel.anchoredPosition.x, -buttonsPanel.sizeDelta.y * 2);//staring pos

    // Drops a pending UnlockCharacterAfterReview from an earlier rate-us press.
    CancelInvoke();

    // Parks every strip off-screen at its last visible position before any of them slides in.
    this.earnPanel.Reset();
    this.winPrizePanel.Reset();
    this.freeGiftPanel.Reset();
    this.giftTimerPanel.Reset();
    this.rateUsPanel.Reset();
    this.coinsToGoPanel.Reset();
    this.coinsToGoPanel.SetText(Game.coinsToGo.ToString());

    
    // Default choice: win prize when a prize is affordable and characters remain, free gift when
    // less than a minute is left. With no prize but a free gift ready, earn and free gift show.
    // With neither, gift timer or coins-to-go is picked 50/50, plus earn or rate us.
    winPrizePanel.show = Game.canAffordPrize && Game.hasUnlockableCharacters;
    freeGiftPanel.show = Game.GetTimeLeftToNextGift().TotalMinutes < 1;
    coinsToGoPanel.show = !winPrizePanel.show;
    giftTimerPanel.show = !freeGiftPanel.show;

    if (!winPrizePanel.show) {
      //can't affort prize try other options
      if (freeGiftPanel.show) {
        earnPanel.show = true;
        rateUsPanel.show = false;
        coinsToGoPanel.show = false;
        giftTimerPanel.show = false;
      } else {
        if (UnityEngine.Random.value > 0.5f) {
          giftTimerPanel.show = true;
          coinsToGoPanel.show = false;
        } else {
          giftTimerPanel.show = false;
          coinsToGoPanel.show = true;
        }

        if (!Game.SaveData.rated) {
          // The value is the chance of showing earn, so rate us appears when the roll is at or
          // above it: 50% under 10 sessions, 20% after. For example, at 12 sessions a roll of 0.85
          // shows rate us.
          var rateUsChance = Game.SaveData.totalSessionsPlayed < 10 ? 0.5f : 0.8f;

          if (UnityEngine.Random.value < rateUsChance) {
            rateUsPanel.show = false;
            earnPanel.show = true;
          } else {
            earnPanel.show = false;
            rateUsPanel.show = true;
            // Promises a gift only when UnlockCharacterAfterReview would be able to unlock one.
            if(AdHTTPService.SharedInstance().canShowAutoPopup()){
                rateUsText.SetText(Local.Localize("RATE US TO EARN A GIFT"));
            }else{
                rateUsText.SetText(Local.Localize("RATE US"));
            }
          }
        } else {
          rateUsPanel.show = false;
          earnPanel.show = true;
        }
      }

    } else {
      // The net result with a prize: the win-prize strip, plus the gift timer when no free gift is
      // ready; the earn flag set here is cleared below.
      if (!freeGiftPanel.show) {
        giftTimerPanel.show = true;
      } else {
        earnPanel.show = true;
      }
      freeGiftPanel.show = false;
      earnPanel.show = false;
      coinsToGoPanel.show = false;
      rateUsPanel.show = false;

    }
    // Collapsed here so the classic-mode scale-in in ShowingPanel starts from nothing.
    teleportCounterRectTransform.localScale = Vector3.zero;

    // These two checks override every branch above.
    if (!Game.hasUnlockableCharacters) {
      coinsToGoPanel.show = false;
    }
    if (Game.SaveData.rated) {
      rateUsPanel.show = false;
    }

    StartCoroutine(ShowingPanel(delay));
  }

  /// <summary>
  /// The free-gift amount is a random integer from 50 to 59, since the integer Random.Range
  /// excludes its maximum.
  /// </summary>
  private void OnFreeGiftPressed(){
    AdsService.SharedInstance().HideBanner();
    EventManager.gameOverScreenEvents.RaiseEvent(EventManager.GameOverScreen.FreeGiftButton);
    this.Hide(false);
    Game.UI.SetBackgroundGradient(0.5f);
    Game.UI.freeGiftMenu.Show(UnityEngine.Random.Range(50, 60));
    Game.GiftAnimation.Open();
    Game.LogEvent("SliderButtons", "FreeGiftPressed", string.Empty, 1);
  }

  private void OnWinPrizePressed(){

    AdsService.SharedInstance().HideBanner();
    EventManager.gameOverScreenEvents.RaiseEvent(EventManager.GameOverScreen.WinAGiftButton);
    this.Hide(false);
    Game.UI.SetBackgroundGradient(0.5f);
    Game.UI.prizeMenu.Show(false);
    Game.PrizeMachine.Open();
    Game.LogEvent("SliderButtons", "WinPrizePressed", string.Empty, 1);
  }

  /// <summary>
  /// Toggles the badge every half second until the coroutine is stopped, for example by
  /// StartAnimation.
  /// </summary>
  IEnumerator FlickerNewRecord(){
    while(true){
      newRecord.gameObject.SetActive(!newRecord.activeSelf);
      yield return new WaitForSeconds(0.5f);
    }
  }
  #endregion
  /// <summary>
  /// After the delay, the primary strip goes to pos2; later checks overwrite earlier ones, so
  /// priority is free gift, then win prize, then gift timer, then rate us, then earn. 0.2 s later,
  /// a different strip goes to pos1 with priority gift timer, coins-to-go, rate us, earn. For
  /// example, earn plus free gift puts free gift at pos2 and earn at pos1. The slides run as
  /// separate coroutines and can overlap.
  /// </summary>
  IEnumerator ShowingPanel(float delay){
    yield return new WaitForSeconds(delay);

    Panel panel0 = null;
    Panel panel1 = null;

    if(earnPanel.show)
        panel1 = earnPanel;

    if(rateUsPanel.show)
        panel1 = this.rateUsPanel;

    if(giftTimerPanel.show)
        panel1 = this.giftTimerPanel;

    if(winPrizePanel.show)
        panel1 = this.winPrizePanel;

    if(freeGiftPanel.show)
        panel1 = this.freeGiftPanel;

    if(panel1 != null){
      panel1.ResetAnimation();
      panel1.SetPos(pos2);
      StartCoroutine(panel1.Animating());
    }

    yield return new WaitForSeconds(0.2f);

    if(earnPanel.show && panel1 != earnPanel)
        panel0 = this.earnPanel;

    if(rateUsPanel.show && panel1 != this.rateUsPanel)
        panel0 = this.rateUsPanel;

    if(coinsToGoPanel.show && panel1 != this.coinsToGoPanel)
      panel0 = this.coinsToGoPanel;

    if(giftTimerPanel.show && panel1 != this.giftTimerPanel)
      panel0 = this.giftTimerPanel;

    if(panel0 != null){
      panel0.SetPos(pos1);
      panel0.ResetAnimation();
      StartCoroutine(panel0.Animating());
    }

    if (Game.SaveData.classicMode)
    {
        //char counter apper anim
        var scale = 0f;
        // Lerping toward 1.1 rather than 1 lets the scale actually reach 1 and end the loop; it
        // finishes slightly above 1.
        while (scale < 1f)
        {
            scale = Mathf.Lerp(scale, 1.1f, Time.deltaTime * 5f);
            teleportCounterRectTransform.localScale = new Vector3(scale, scale, scale);
            yield return null;
        }
    }


    yield return new WaitForSeconds(0.25f);

    //show the buttons
    Vector2 pos = worldPanelRect.anchoredPosition;
    pos = buttonsPanel.anchoredPosition;
    // Likewise targets y = 1 so the bar crosses 0 and the loop ends, leaving it just above its
    // anchor.
    while (pos.y < 0f)
    {
        pos = buttonsPanel.anchoredPosition;
        pos.y = Mathf.Lerp(pos.y, 1f, Time.deltaTime * 20f);
        buttonsPanel.anchoredPosition = pos;

        yield return null;
    }
    AdsService.SharedInstance().ShowAdmobBannerAtTop();
    // fromUIManager is set from outside. An interstitial is shown when interstitialCount is a
    // multiple of 5, including 0, and clearing the flag keeps this to one pass per set.
    if (fromUIManager)
    {
        if (Game.Instance.interstitialCount % 5 == 0)
        {
            AdsService.SharedInstance().ShowInterstitialWithBackup("GameOver");
        }
        LocalNotification.Init();
        fromUIManager = false;
    }
  }

  /// <summary>
  /// Toggles the flash sprite on the four button strips at once.
  /// </summary>
  void FlashAll(){
    earnPanel.Flash();
    winPrizePanel.Flash();
    freeGiftPanel.Flash();
    rateUsPanel.Flash();
  }

  public bool fromUIManager = false;

  #region worldPanel
  public RectTransform worldPanelRect;
  private WorldsPanel worldPanel;
  /// <summary>
  /// Holds one icon for each of the five children of its root, in child order.
  /// </summary>
  public class WorldsPanel{
    public class WorldIcon{
      public GameObject lockIcon;
      public RectTransform progressRect;
      public Text progressText;
      public Button button;
      public GameObject current;
      float m_progressWidth;
      /// <summary>
      /// Expects "lock", "progress" and "current" children plus a Text. The full bar width is
      /// remembered so SetProgressBar can scale from it.
      /// </summary>
      public WorldIcon(RectTransform root){
        button = root.GetComponent<Button>();
        progressText = root.GetComponentInChildren<Text>();
        lockIcon = root.FindChild("lock").gameObject;
        progressRect = root.FindChild("progress").GetComponent<RectTransform>();
        m_progressWidth = progressRect.sizeDelta.x;
        current = root.FindChild("current").gameObject;
      }

      /// <summary>
      /// Scales from the remembered full width: 200 wide at 0.37 gives 74.
      /// </summary>
      public void SetProgressBar(float normalizedValue){
        progressRect.sizeDelta = new Vector2(m_progressWidth * normalizedValue, progressRect.sizeDelta.y);
      }
    }

    private WorldIcon[] icons;

    public WorldsPanel(RectTransform panel){
      icons = new WorldIcon[5];
      for(int i=0; i<icons.Length; i++){
        icons[i] = new WorldIcon(panel.GetChild(i).GetComponent<RectTransform>());
      }
    }

    /// <summary>
    /// Valid indices are 0 to 4; anything else throws IndexOutOfRangeException.
    /// </summary>
    public WorldIcon GetIcon(int wolrdIndex){
      return icons[wolrdIndex];
    }

    private void OnWorldClick(int index){
      Game.Environment.proceduralGround.SetStartTheme(index);
      Game.StartLoadingRun();
    }

    /// <summary>
    /// Icons past the highest reached world are locked. Unlocked icons have their click listeners
    /// cleared before adding one, so repeated calls don't stack handlers. Only the current theme
    /// shows progress: 0.376 gives the text "37 %", since the value is truncated, and a bar at
    /// 37.6% of its width.
    /// </summary>
    public void SetUp(float progress){
      for(int i=0; i<icons.Length;i++){
        var icon = icons[i];
        var currentWorld = Game.Environment.proceduralGround.currentTheme; 
        var worldReached = Game.SaveData.currentWorld;
        if(i > worldReached){
          icon.lockIcon.SetActive(true);
        }else{
          icon.lockIcon.SetActive(false);
          icon.button.onClick.RemoveAllListeners();
          // Copies the loop index so each lambda captures its own world number.
          var index = i;
          icon.button.onClick.AddListener(() => OnWorldClick(index));
        }
        if(i == currentWorld) {
          icon.current.SetActive(true);
          icon.progressRect.gameObject.SetActive(true);
          icon.progressText.gameObject.SetActive(true);
          icon.progressText.text = ((int)(progress *100)).ToString() + " %";
          icon.SetProgressBar(progress);
        }else{
          icon.current.SetActive(false);
          icon.progressRect.gameObject.SetActive(false);
          icon.progressText.gameObject.SetActive(false);
        }
      }
    }
  }
  #endregion

  #region coins
  /// <summary>
  /// A pooled coin image; Move places it along the line from startPos to targetPos at the given
  /// curve value.
  /// </summary>
  public class Coin{
      public RectTransform transform;
      private Vector3 targetPos;
      private Vector3 startPos;
      public float hideOffset;
      private bool hidden = false;
      public Coin(RectTransform t){
        this.transform = t;
        // Each coin gets its own threshold between 0.1 and 1, fixed when the pool is created.
        this.hideOffset = UnityEngine.Random.Range(0.1f, 1f);
      }

      public void Move(float c){
        this.transform.position = Vector3.Lerp(startPos, targetPos, c);
      }

      /// <summary>
      /// Only sets the hidden flag once the curve value passes this coin's threshold.
      /// </summary>
      public void Hide(float c){
        if(c > hideOffset && !hidden){
          hidden = true;
        }
      }

      public void SetTargetPos(Vector3 pos){
        this.targetPos = pos;
      }

      /// <summary>
      /// Snaps the coin to the start point and clears its hidden flag.
      /// </summary>
      public void SetStartPos(Vector3 pos){
        this.transform.position = pos;
        this.startPos = pos;
        hidden = false;
      }
  }
  #endregion
  PanelPair[] pairs;


  public AnimationCurve popCurve;
  /// <summary>
  /// 0 means no burst reward is pending; OnRestartPressed checks it.
  /// </summary>
  int targetCoinCount = 0;
  /// <summary>
  /// Disables the earn button and swaps its icon for an earned-coins message until the next
  /// StartAnimation. The target total is stored before the coins fly, because FlyToCam raises
  /// Game.coins one at a time: 40 coins plus a burst of 20 gives a target of 60.
  /// </summary>
  public void BurstCoins(int coinCount){
    earnButton.enabled = false;
    earnPanel.panel.FindChild("icon").gameObject.SetActive(false);
    earnPanel.SetText(string.Format(Local.Localize("YOU EARNED {0} COINS!"), coinCount));
    targetCoinCount = Game.coins + coinCount;
    StartCoroutine(burstingCoins(coinCount));
  }
}
