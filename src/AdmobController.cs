using System;
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobController : BaseController {
    private InterstitialAd interstitial;
    private BannerView bannerView;
    private static AdmobController adsController;
    public bool bannerAdsOnBootup;
    public bool interstitialAdsOnBootup;
    public bool bannerAtTop;
    public string androidInterstitialId;
    public string androidBannerId;
    public string iosInterstitialId;
    public string iosBannerId;
    private bool caching;
    private readonly object lockBlock = new object();

    public static AdmobController SharedInstance() {
        return adsController;
    }

    private void Awake() {
        StartCoroutine(RequestInterstitial());
        adsController = this;
        DontDestroyOnLoad(adsController);
    }

    private void Start() {
    }

    private IEnumerator RequestBanner(){
        yield return null;
        lock(lockBlock){
            DestroyBanner();
            #if UNITY_ANDROID
            string adUnitId = androidBannerId;
            #elif UNITY_IPHONE
            string adUnitId = iosBannerId;
            #else
            string adUnitId = androidBannerId;
            #endif
            
            if(bannerAtTop){
                bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);
            }else{
                bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
            }
            AdRequest request = new AdRequest.Builder().Build();
            bannerView.LoadAd(request);

            ShowBanner();
        }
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
        AdsService.SharedInstance().OnAdmobComplete(location);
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
        print("OnAdLoaded event received.");
        if(interstitialAdsOnBootup){
            interstitialAdsOnBootup = false;
        }
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
        print("Interstitial Failed to load: " + args.Message);
    }

    public void HandleOnAdLeavingApplication(object sender, EventArgs args) {
        print("OnAdLoaded event received.");
    }

    public virtual bool ShowStaticInterstitial(string location){
        if (interstitial == null || !interstitial.IsLoaded()) {
            return false;
        }else{
            this.location = location;
            StartCoroutine(LoadInterstital(location));
            return true;
        }
    }

    public override bool ShowStaticInterstitialWithBackup(string location){
        if (interstitial == null || !interstitial.IsLoaded()) {
            CallOnProcessStaticQueue(location);
            return false;
        }else{
            this.location = location;
            StartCoroutine(LoadInterstital(location));
            CallOnClearStaticQueue(location);
            return true;
        }
    }

    private IEnumerator LoadInterstital(string location){
        yield return new WaitForSeconds(1f);
        interstitial.Show();
    }

    public void ShowBanner (){
        if(bannerView != null){
            bannerView.Show();
        }
    }

    public void HideBanner (){
        if(bannerView != null){
            bannerView.Hide();
        }
    }

    public void DestroyBanner (){
        if(bannerView != null){
            bannerView.Hide();
            bannerView.Destroy();
            bannerView = null;
        }
    }

    public void RepositionBanner(bool bannerAtTop){
        this.bannerAtTop = bannerAtTop;
        StartCoroutine(RequestBanner());
    }

    public override void CacheStaticInterstitial(string location){
        StartCoroutine(RequestInterstitial());
    }

    private void OnDestroy(){
        adsController = null;
    }
}
