/*
 * Revive panel shown after a crash, with a countdown from five that ends the run when it runs out.
 * The player can spend coins to revive, watch a video ad, or go back. Show chooses which offers
 * appear and starts the countdown, and Update pulses the two offer buttons against each other.
 * Retry restarts the run while carrying over the score and counters from before the crash.
 */
using System;
using System.Collections;
using UnityEngine;
using ZALTANO;
using UnityEngine.UI;

public class RetryScreen : ZALTANOPanel {

	public Text counterText;
    public RhombButton buyLifeButton;
    public RhombButton watchAdButton;
    public RhombButton backButton;
    public Text title;

    public int revivePrice = 25;

    public string titleText = "RETRY?";
    public string errorText = "SORRY, NO INTERNET CONNECTION FOUND";
    public string failedShowingVideoText = "SORRY, COULDN'T LOAD VIDEO";

    private Vector2 continuePos, addButtonPos;
    private float buttonAnimTimer, buttonAnimTarget = 1;
    /// <summary>
    /// Show sets this to 5. Restarting counter does not reset it, so the countdown resumes from
    /// what was left.
    /// </summary>
    int count = 0;

    public override void Init() {
        base.Init();

        BindTramsforms();
        AddListeners();
        addButtonPos = watchAdButton.rect.anchoredPosition;
    }


    private void BindTramsforms() {

    }

    private void AddListeners() {
        buyLifeButton.AddListener(OnBuyLifeButtonClick);
        watchAdButton.AddListener(OnWatchAdButtonClick);
        backButton.AddListener(OnBackButtonClick);
    }

    protected override void Update() {
        base.Update();
        // Each frame the timer moves 20*deltaTime of the way to its target, and the target flips
        // once they are within 0.01, so the timer swings between 0 and 1. At 1 the buy button
        // scales to 1.1 and the ad button to 0.9.
        if(Mathf.Abs(buttonAnimTimer - buttonAnimTarget) > 0.01f) {
            buttonAnimTimer = Mathf.Lerp(buttonAnimTimer, buttonAnimTarget, Time.deltaTime * 20);
            float firstScale = buttonAnimTimer * 0.1f + 1;
            float secondScale = 1 - (buttonAnimTimer * 0.1f);
            buyLifeButton.rect.localScale = new Vector3(firstScale, firstScale, firstScale);
            watchAdButton.rect.localScale = new Vector3(secondScale, secondScale, secondScale);
        } else if(buttonAnimTarget == 1) {
            buttonAnimTarget = 0;
        } else {
            buttonAnimTarget = 1;
        }
    }

    public void OnBuyLifeButtonClick() {
        // Show hides this button when coins are below revivePrice, so the deduction is not checked
        // here.
        StopAllCoroutines();
        Game.coins -= revivePrice;
        Retry();
    }

    public void OnWatchAdButtonClick() {
        StopAllCoroutines();
        // When offline, the countdown resumes with an error title. When online, it stays stopped
        // while the ad plays.
        if(AdHTTPService.SharedInstance().IsConnectedToInternet() == false) {
            SetMessageTxt(errorText);
            StartCoroutine(counter());
            return;
        }
        AdsService.SharedInstance().PlayVideoWithBackup(AdsService.RETRY_BY_VIDEO, true);
    }

    public void OnFailedVideo() {
        StartCoroutine(counter());
        SetMessageTxt(failedShowingVideoText);
    }
    public void SetMessageTxt(string text) {
        title.text = text;
    }

    public void Retry() {
        Hide();
        // These values are read before the game-over event and written back once the new run has
        // loaded, so the revived run keeps them.
        int scoreCounter = Game.Environment.scoreCounter;
        int score = Game.score;
        int coins = Game.Environment.coinCounter;
        EventManager.onGameOver.RaiseEvent();
        Game.UI.SetReloadingBar(0);
        Game.Player.SetLifeCount(2);
        Game.StartLoadingRun(()=>{
            Game.score = score;
            Game.Environment.coinCounter = coins;
            Game.UI.SetCoinCount(coins, Game.Environment.superPowerCoinAmount);
            Game.Environment.scoreCounter = scoreCounter;
        });
    }

    public void OnBackButtonClick() {
        Hide();
        Game.EndRun();
        Game.UI.OnGameOver(0);
    }

    public override void Show(bool animate = true) {
        count = 5;
        SetMessageTxt(titleText);
        // When the player is short of coins, the buy button is hidden and the ad button moves to x
        // = 0, keeping its height.
        if(Game.coins >= revivePrice) {
            watchAdButton.rect.anchoredPosition = addButtonPos;
            buyLifeButton.gameObject.SetActive( true );
        } else {
            watchAdButton.rect.anchoredPosition = new Vector2(0, addButtonPos.y);
            buyLifeButton.gameObject.SetActive( false );
        } 
        
        base.Show(animate);
        StartCoroutine(counter());
    }

    IEnumerator counter() {
        while(count >= 0) {
            counterText.text = count.ToString();
            yield return new WaitForSeconds(1);
            count--;
        } 
        OnBackButtonClick();
    }
}
