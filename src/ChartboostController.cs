/*
 * Puts the Chartboost SDK behind the BaseController interface. The instance registers itself as
 * the static shared instance in Awake and survives scene loads, while OnEnable and OnDisable
 * attach and detach the SDK callbacks. Show requests wait one second in a coroutine before calling
 * showInterstitial, and cache requests wait one frame. The WithBackup variants check
 * hasInterstitial first; when nothing is cached they hand the location to the process-queue
 * callbacks and return false. Closing an ad re-caches the same location, resumes audio and reports
 * completion.
 */
using UnityEngine;
using System.Collections;
using ChartboostSDK;

public class ChartboostController : BaseController {

	public bool interstitialAdsOnBootup = false;

	/// <summary>
	/// Set by the latest Awake and cleared in OnDestroy, so SharedInstance returns null before
	/// Awake and after destruction.
	/// </summary>
	private static ChartboostController adsController;
	
	public static ChartboostController SharedInstance()
	{
		return ChartboostController.adsController;
	}

	void Awake()
	{
		ChartboostController.adsController = this;
		DontDestroyOnLoad (ChartboostController.adsController);
	}
	
	void Start () {
		
	}

	void OnEnable() {
		//Listen to all impression-related events
		Chartboost.didInitialize += didInitialize;
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
	}
	
	void OnDisable() {
		//Remove event handlers
		Chartboost.didInitialize -= didInitialize;
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial -= didDismissInterstitial;
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
		Chartboost.didCacheInterstitial -= didCacheInterstitial;
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
	}

	public virtual void CacheVideo(string location)
	{
		StartCoroutine(CacheAfterEndofFrame(location));
	}
	
	public override bool PlayVideo(string location)
	{
		// Video and static requests take the same interstitial path and return true at once,
		// before the delayed show has run.
		StartCoroutine(LoadInterstitial(CBLocation.locationFromName(location)));
		return true;
	}

	public override bool ShowStaticInterstitial(string location)
	{
		StartCoroutine(LoadInterstitial(CBLocation.locationFromName(location)));

		return true;
	}
	
	public override bool PlayVideoWithBackup(string location, bool incentivized)
	{
		Debug.Log("Chartboost PlayVideo");
		// With nothing cached, the request goes to the video queue and false tells the caller no
		// ad was shown; otherwise the queue entry for this location is cleared.
		if(!Chartboost.hasInterstitial(CBLocation.locationFromName(location))){
			CallOnProcessVideoQueue(location, incentivized);
			return false;
		}
		StartCoroutine(LoadInterstitial(CBLocation.locationFromName(location)));
		CallOnClearVideoQueue (location);
		return true;
	}

	public override bool ShowStaticInterstitialWithBackup(string location)
	{
		if(!Chartboost.hasInterstitial(CBLocation.locationFromName(location))){
			CallOnProcessStaticQueue(location);
			return false;
		}
		
		StartCoroutine(LoadInterstitial(CBLocation.locationFromName(location)));
		CallOnClearStaticQueue(location);
		return true;
	}

	IEnumerator LoadInterstitial(CBLocation location){
		yield return new WaitForSeconds(1);
		Chartboost.showInterstitial (location);
	}

	public override void CacheStaticInterstitial(string location)
	{
		StartCoroutine(CacheAfterEndofFrame(location));
	}
	
	IEnumerator CacheAfterEndofFrame(string location)
	{
		// Waiting one frame moves the cache call out of the caller's frame.
		yield return null;
		
		Chartboost.cacheInterstitial(CBLocation.locationFromName(location));
	}

	public void didInitialize(bool initialized)
	{
		if(initialized){
			// The startup interstitial and EARN_COINS caching run only when enabled in the
			// inspector and the removeads preference is still 0.
			if(this.interstitialAdsOnBootup && PlayerPrefs.GetInt("removeads", 0) == 0){
				StartCoroutine(LoadInterstitial(CBLocation.Startup));
				CacheVideo(AdsService.EARN_COINS);
			}
			
		}
	}
	
	public void didDisplayInterstitial(CBLocation location)
	{
		CallOnAdOpening (location.ToString ());
		AdsService.SharedInstance().PauseAudio();
	}
	
	public void didCacheInterstitial(CBLocation location)
	{
	}
	
	public void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
	{
		Debug.Log ("didFailToLoadInterstitial : " + error.ToString ());
	}
	
	void didDismissInterstitial(CBLocation location)
	{
	}
	
	public void didCloseInterstitial(CBLocation location)
	{
		// Re-caching on close gives the next request for this location a cached interstitial to
		// find.
		Chartboost.cacheInterstitial (location);
		AdsService.SharedInstance ().ResumeAudio ();
		CallOnAdComplete (location.ToString ());
	}
	
	void OnDestroy()
	{
		adsController = null;
	}
}
