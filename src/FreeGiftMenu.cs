/*
 * Runs the free-gift panel. Show hides the environment and score, resets the panel so only the
 * gift and back buttons are visible, and stores the reward amount. The first gift press hides
 * those buttons and starts the gift animation. When the gift pops, OnGiftDidPop grants the reward,
 * shows the play button, result texts and next-gift timer, and starts the coin animations in
 * Update. Play and back both end in OnBackPressed, which restores the game-over view. Init must
 * run before Show so the child references and listeners exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeGiftMenu : ZALTANO.ZALTANOPanel
{    
    private int rewardAmound;
    private bool popped = false;
    private float coinAnimTimer;
	public AnimationCurve coinTextCurve;
    private bool isUsed;
    private float coinScaleDonwDelay=1f;

    #region Properties
    public RhombButton playButton { get; private set; }
	public RhombButton backButton { get; private set; }
    public Text statusText { get; private set; }
    public Image img1 { get; private set; }
    public RhombButton giftButton { get; private set; }
    public Text coinText { get; private set; }
    public ZALTANO.ZALTANORaycaster giftRaycaster { get; private set; }
    #endregion

    #region Methods
	
	public override void Init()
	{
		base.Init();

        BindTramsforms();
        AddListeners();
    }

    private void BindTramsforms()
    {
        // Children are looked up by these exact names, so a missing or renamed child makes this
        // line throw.
        playButton = transform.FindChild("play_button").GetComponent<RhombButton>();
		backButton = transform.FindChild("back_button").GetComponent<RhombButton>();
        giftButton = transform.FindChild("gift_button").GetComponent<RhombButton>();
        statusText = transform.FindChild("status_text").GetComponent<Text>();
        coinText = transform.FindChild("coin_text").GetComponent<Text>();
        img1 = transform.FindChild("img_1").GetComponent<Image>();
        giftRaycaster = transform.FindChild("gift_zaltanoRaycaster").GetComponent<ZALTANO.ZALTANORaycaster>();
    }
		
	private void AddListeners()
	{
        playButton.AddListener(OnPlayPressed);
		backButton.AddListener(OnBackPressed);
        giftButton.AddListener(OnGiftPressed);
        // The button and the raycaster both route to OnGiftPressed, so the BoxButton event is
        // raised for either kind of input.
        giftRaycaster.onPointerUp += OnGiftPressed;
    }

    void OnGiftPressed()
    {
        EventManager.freeGiftScreenEvents.RaiseEvent(EventManager.FreeGiftScreen.BoxButton);
        // isUsed allows one pop per Show, and Show resets it; later presses still raise the
        // BoxButton event.
        if (!isUsed)
        {
            DisableGiftButton();
			backButton.gameObject.SetActive(false);
			Game.GiftAnimation.StartPopping(OnGiftDidPop);
			isUsed = true;
        }
    }

    void OnPlayPressed()
    {
        EventManager.freeGiftScreenEvents.RaiseEvent(EventManager.FreeGiftScreen.PlayButton);
        Game.UI.coinText.rectTransform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		OnBackPressed();
    }

    void DisableGiftButton()
    {
            giftButton.gameObject.SetActive(false);
    }

    void OnGiftDidPop()
    {
        playButton.gameObject.SetActive(true);
        statusText.gameObject.SetActive(true);
        img1.gameObject.SetActive(true);
        coinText.gameObject.SetActive(true);
		coinAnimTimer = 0f;
        Game.RecieveFreeGift(rewardAmound);
        statusText.text = Game.GetTimerString(Game.GetTimeLeftToNextGift());
        Debug.Log("time:" + Game.GetTimeLeftToNextGift());
        Game.UI.gameOverScreen.SetGiftTimer();
        Game.UI.coinText.rectTransform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        popped = true;

    }

    protected override void Update()
    {
        base.Update();

        if (popped)
        {
            // Once coinScaleDonwDelay (1 s) has passed, the main coin counter eases toward half
            // scale, closing about 10 × deltaTime of the gap each frame.
            if (coinAnimTimer > coinScaleDonwDelay)
            {
                Game.UI.coinText.rectTransform.localScale = Vector3.Lerp(Game.UI.coinText.rectTransform.localScale, new Vector3(0.5f, 0.5f, 0.5f), Time.deltaTime * 10f);
            }
            if (coinAnimTimer < 1f)
            {
                // The timer advances only inside this call, so it stops just past 1. The curve
                // maps elapsed seconds from 0 to 1 onto the reward text growing from zero to full
                // size.
                coinText.rectTransform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(1f, 1f, 1f), coinTextCurve.Evaluate(coinAnimTimer += Time.deltaTime));
            }
        }
    }

    void OnBackPressed()
    {
        EventManager.freeGiftScreenEvents.RaiseEvent(EventManager.FreeGiftScreen.BackButton);
        Game.ShowEnvironment(true);
        Hide(false);
        Game.UI.gameOverScreen.StartAnimation(0f);

        Game.UI.ShowScore(true);
        Game.GiftAnimation.Close();
        Game.UI.ShowDefaulBackground(false);
        Game.UI.ShowSpaceForAds(true);
    }
    /// <summary>
    /// Pass the reward amount here; it is granted only when the gift pops.
    /// </summary>
    public void Show(int reward)
    {
        
        Game.ShowEnvironment(false);
        Game.UI.ShowSpaceForAds(false);
        Game.UI.ShowScore(false);
		
        backButton.gameObject.SetActive(true);
        coinText.gameObject.SetActive(false);
        playButton.gameObject.SetActive(false);
        giftButton.gameObject.SetActive(true);
        coinText.text = reward.ToString();
        statusText.gameObject.SetActive(false);
        img1.gameObject.SetActive(false);

        rewardAmound = reward;
        base.Show(false);

        isUsed = false;
    }
    #endregion
}
