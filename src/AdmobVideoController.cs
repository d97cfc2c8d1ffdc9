using System;
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobVideoController : BaseController {
    private InterstitialAd interstitial;
    private static AdmobVideoController adsController;
    public string androidInterstitialId;
    public string iosInterstitialId;

    public static AdmobVideoController SharedInstance() {
        return adsController;
    }

    private void Awake() {
        StartCoroutine(RequestInterstitial());
        adsController = this;
        DontDestroyOnLoad(adsController);
    }

    private void Start() {
    }

    private IEnumerator RequestInterstitial() {
        yield return null;
        #if UNITY_ANDROID
        string adUnitId = androidInterstitialId;
        #elif UNITY_IPHONE
        string adUnitId = iosInterstitialId;
        #else
        string adUnitId = androidInterstitialId;
        #endif
        if(interstitial != null){
            interstitial.OnAdLoaded -= HandleOnAdLoaded;
            interstitial.OnAdFailedToLoad -= HandleOnAdFailedToLoad;
            interstitial.OnAdClosed -= HandleOnAdClosed;
            interstitial.OnAdLeavingApplication -= HandleOnAdLeavingApplication;
            interstitial.Destroy();
            interstitial = null;
        }

        interstitial = new InterstitialAd(adUnitId);

        interstitial.OnAdLoaded += HandleOnAdLoaded;
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        interstitial.OnAdClosed += HandleOnAdClosed;
        interstitial.OnAdLeavingApplication += HandleOnAdLeavingApplication;
        interstitial.OnAdOpening += HandleOnAdOpening;
        // Load the interstitial with the request.
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    //IMPORTANT: Use coroutine PLUS this snippet to ensure code works
    public IEnumerator ThisWillBeExecutedOnTheMainThread()
    {
        yield return null;
        StartCoroutine(RequestInterstitial());
        
        AdsService.SharedInstance().ResumeAudio();
        AdsService.SharedInstance().OnAdmobVideoComplete(location);
    }
     
    // Method to be called after movie is finished
    public void MainThreadCall()
    {
        UnityMainThreadDispatcher.Instance().Enqueue(ThisWillBeExecutedOnTheMainThread());
    }

    public void HandleOnAdClosed(object sender, EventArgs args) {
        print("OnAdLoaded event received.");
        try{
            MainThreadCall();
        }catch(Exception e){
            DialogManager.Instance.SetLabel("Ok", "Cancel", "Close");
            DialogManager.Instance.ShowSelectDialog("Exception" + e.ToString(), (bool r) => { });
        }
    }

    public IEnumerator OpeningOnTheMainThread()
    {
        yield return null;
        CallOnAdOpening(location);
        AdsService.SharedInstance().PauseAudio();
    }

    public void HandleOnAdOpening(object sender, EventArgs args)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(OpeningOnTheMainThread());
    }

    public void HandleOnAdLoaded(object sender, EventArgs args) {
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
        print("Interstitial Failed to load: " + args.Message);
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args) {
        print("OnAdLoaded event received.");
    }

    public virtual void CacheVideo(string location){
        StartCoroutine(RequestInterstitial());
    }

    public override bool PlayVideo(string location){
        if (interstitial == null || !interstitial.IsLoaded()) {
            return false;
        }else{
            this.location = location;
            StartCoroutine(LoadInterstital(location));
            return true;
        }
    }

    public override bool PlayVideoWithBackup(string location, bool incentivized){
        Debug.Log("AdmobVideo PlayVideo");
        if (interstitial == null || !interstitial.IsLoaded()) {
            CallOnProcessVideoQueue(location, incentivized);
            return false;
        }else{
            this.location = location;
            StartCoroutine(LoadInterstital(location));
            CallOnClearVideoQueue(location);
            return true;
        }
    }


    private IEnumerator LoadInterstital(string location){
        yield return null;
        interstitial.Show();
    }


    private void OnDestroy(){
        if(interstitial != null){
            interstitial.Destroy();
        }
        adsController = null;
    }
}
