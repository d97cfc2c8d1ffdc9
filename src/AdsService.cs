/*
 * Routes ad requests across Vungle, Chartboost and AdMob controllers as one persistent service.
 * Video and static interstitial requests each fill a queue from the inspector priority arrays,
 * take one controller off it and ask that controller to show an ad. Controllers report back
 * through events subscribed in Start, which move to the next network, reset the queue, pause audio
 * or grant a reward on completion. A controller whose attempt returns false is collected and later
 * asked by a coroutine to cache an ad, while processingVideoQueue and processingStaticQueue refuse
 * new requests until that coroutine ends.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;


using UnityEngine.UI;


public class AdsService : MonoBehaviour
{
	/// <summary>
	/// Singleton reference set by the first instance to wake; SharedInstance returns null until
	/// then.
	/// </summary>
	private static AdsService adsController;

	/// <summary>
	/// The constructor arguments are only initial capacities; Enqueue grows the queue if a priority
	/// array is longer.
	/// </summary>
	private Queue<BaseController> videoAdsQueue = new Queue<BaseController>(3);
	private Queue<BaseController> staticAdsQueue = new Queue<BaseController>(2);

	private bool bootup;
	private bool adsRunning;

	/// <summary>
	/// Copied from adsRunning when the app is suspended, so SubSequentBootup can skip its
	/// interstitial when resuming from an ad.
	/// </summary>
	private bool videoPlaying;

	private VungleController vungleController;
	private ChartboostController chartboostController;
	private AdmobController admobController;
	private AdmobVideoController admobVideoController;

	private bool processingStaticQueue;
	private bool processingVideoQueue;

	/// <summary>
	/// Order of networks to try, with the first entry dequeued first; entries with no matching case
	/// in the populate switch are skipped, so VUNGLE in the static array adds nothing.
	/// </summary>
	public AdNetwork[] adNetworkPriorityVideo;
	public AdNetwork[] adNetworkPriorityStatic;

	/// <summary>
	/// Each request call builds a new list before the queue step, fills it with controllers whose
	/// attempt returned false, and the post-process coroutine sets it to null after asking them to
	/// cache.
	/// </summary>
	private List<BaseController> failedVideoAdNetworks;
	private List<BaseController> failedStaticAdNetworks;

	/// <summary>
	/// Location strings that UnlockOnAdComplete compares against to decide which reward to grant.
	/// </summary>
	public static string EARN_COINS = "EARN_COINS";
	public static string RETRY_BY_VIDEO = "Retry_By_Video";

	public bool PauseGameForAds {
		get;
		set;
	}

	public static AdsService SharedInstance()
	{
		return adsController;
	}

	void Awake()
	{
		// Keeps the first instance alive across scene loads; any later copy destroys its own
		// GameObject and returns before touching state.
		if (adsController == null)
		{
			adsController = this; 
			DontDestroyOnLoad (gameObject);
		}
		else if (adsController != this)
		{
			Destroy(gameObject); 
			return;
		}

		bootup = true;
	}
	
	void Start()
	{
		// All four SharedInstance calls must already return controllers, since each one is
		// dereferenced to subscribe.
		vungleController = VungleController.SharedInstance();
		chartboostController = ChartboostController.SharedInstance();
		admobController = AdmobController.SharedInstance();
		admobVideoController = AdmobVideoController.SharedInstance();

		vungleController.OnAdComplete += OnVungleComplete;
		vungleController.OnAdOpening += OnVungleOpening;
		chartboostController.OnAdComplete += OnChartboostComplete;
		chartboostController.OnAdOpening += OnChartboostOpening;
		admobController.OnAdComplete += OnAdmobComplete;
		admobController.OnAdOpening += OnAdmobOpening;
		admobVideoController.OnAdComplete += OnAdmobVideoComplete;
		admobVideoController.OnAdOpening += OnAdmobOpening;

		vungleController.OnProcessVideoQueue += OnProcessVideoQueue;
		chartboostController.OnProcessVideoQueue += OnProcessVideoQueue;
		admobController.OnProcessVideoQueue += OnProcessVideoQueue;
		admobVideoController.OnProcessVideoQueue += OnProcessVideoQueue;

		vungleController.OnClearVideoQueue += OnClearVideoQueue;
		chartboostController.OnClearVideoQueue += OnClearVideoQueue;
		admobController.OnClearVideoQueue += OnClearVideoQueue;
		admobVideoController.OnClearVideoQueue += OnClearVideoQueue;

		vungleController.OnProcessStaticQueue += OnProcessStaticQueue;
		chartboostController.OnProcessStaticQueue += OnProcessStaticQueue;
		admobController.OnProcessStaticQueue += OnProcessStaticQueue;
		admobVideoController.OnProcessStaticQueue += OnProcessStaticQueue;
		 
		vungleController.OnClearStaticQueue += OnClearStaticQueue;
		chartboostController.OnClearStaticQueue += OnClearStaticQueue;
		admobController.OnClearStaticQueue += OnClearStaticQueue;
		admobVideoController.OnClearStaticQueue += OnClearStaticQueue;

		// The queues are filled only after the controller fields are assigned; filling them
		// earlier would enqueue null references.
		PopulateVideoQueue();
		PopulateStaticQueue();

		// A missing "removeads" key reads as 0, which means ads are allowed.
		if (PlayerPrefs.GetInt("removeads", 0) == 0)
		{
			if (admobController.bannerAdsOnBootup)
			{
				admobController.RepositionBanner(AdmobController.SharedInstance().bannerAtTop);
			}

			if (vungleController.videoOnBootup)
			{
				bool played = vungleController.PlayVideo("Bootup");
				setAdsRunning(played);
			}
		}
	}

	void OnEnable()
	{ 
		
	}

	void OnDisable()
	{
	}

	/// <summary>
	/// Raised both by PlayVideoWithBackup and by controllers through their event. An empty queue
	/// means every network was tried, so it refills for the next request, clears adsRunning and,
	/// for rewarded requests, tells the player no video is available.
	/// </summary>
	public void OnProcessVideoQueue(string location, bool incentivized)
	{
		if (videoAdsQueue.Count == 0)
		{
			PopulateVideoQueue();
			setAdsRunning(false);
			if (incentivized)
			{
				DialogManager.Instance.SetLabel ("Ok", "Ok", "Ok");
				DialogManager.Instance.ShowSubmitDialog("No Videos are available at this moment. Please try again later!", delegate(bool res){});
			}
			return;
		}

		// Stays true until OnPostProcessVideoQueue finishes, so new video requests are refused in
		// the meantime.
		processingVideoQueue = true;

		BaseController baseController = videoAdsQueue.Dequeue();
		bool played = baseController.PlayVideoWithBackup(location, incentivized);
		if (!played)
		{
			// Recorded so the post-process coroutine later asks this controller to cache a video.
			failedVideoAdNetworks.Add(baseController);
		}
	}

	/// <summary>
	/// Static counterpart of OnProcessVideoQueue; it shows no message when every network is
	/// exhausted.
	/// </summary>
	public void OnProcessStaticQueue(string location)
	{
		if (staticAdsQueue.Count == 0)
		{
			PopulateStaticQueue();
			setAdsRunning(false);
			return;
		}
		
		processingStaticQueue = true;

		BaseController baseController = staticAdsQueue.Dequeue();

		bool played = baseController.ShowStaticInterstitialWithBackup(location);
		if (!played)
		{
			failedStaticAdNetworks.Add(baseController);
		}
	}

	public void OnClearVideoQueue(string location)
	{
		// Drops the networks not yet tried and refills the full priority order, so the next
		// request starts again from the first network. It also sets adsRunning, which the request
		// methods return.
		videoAdsQueue.Clear();
		PopulateVideoQueue();
		setAdsRunning(true);
	}

	public void OnClearStaticQueue(string location)
	{
		staticAdsQueue.Clear();
		PopulateStaticQueue();
		setAdsRunning(true);
	}

	/// <summary>
	/// Appends to whatever is queued, so callers run it only on an empty or cleared queue. For
	/// example, priority [ADMOB, VUNGLE] queues admobVideoController and then vungleController.
	/// </summary>
	private void PopulateVideoQueue()
	{
		foreach (AdNetwork adNetwork in adNetworkPriorityVideo)
		{
			switch(adNetwork)
			{
			case AdNetwork.VUNGLE: 
				videoAdsQueue.Enqueue(vungleController);
				break;
			case AdNetwork.CHARTBOOST: 
				videoAdsQueue.Enqueue(chartboostController);
				break;
			case AdNetwork.ADMOB: 
				videoAdsQueue.Enqueue(admobVideoController);
				break;
			}
		}
	}

	/// <summary>
	/// ADMOB maps to the interstitial controller here, not the video controller that
	/// PlayVideoWithBackup uses.
	/// </summary>
	private void PopulateStaticQueue()
	{
		foreach (AdNetwork adNetwork in adNetworkPriorityStatic)
		{
			switch(adNetwork)
			{
			case AdNetwork.CHARTBOOST: 
				staticAdsQueue.Enqueue(chartboostController);
				break;
			case AdNetwork.ADMOB: 
				staticAdsQueue.Enqueue(admobController);
				break;
			}
		}
	}

	/// <summary>
	/// Returns false with no connection, when ads are removed for a non-rewarded video, or while a
	/// video request is still in progress; dialogs appear only for rewarded requests. Rewarded
	/// videos ignore the "removeads" flag.
	/// </summary>
	public bool PlayVideoWithBackup(string location, bool incentivized)
	{
		if (IsInternetConnected() == false)
		{
			if (incentivized)
			{
				DialogManager.Instance.SetLabel ("Ok", "Ok", "Ok");
				DialogManager.Instance.ShowSubmitDialog("Please check your internet connection!", delegate(bool res){});
			}
			return false;
		} 

		if (!incentivized && PlayerPrefs.GetInt("removeads", 0) == 1)
		{
			return false;
		}

		if (processingVideoQueue)
		{
			if (incentivized)
			{
					DialogManager.Instance.SetLabel ("Ok", "Ok", "Ok");

					DialogManager.Instance.ShowSubmitDialog("Fetching Video Ads. Please be patient!", delegate(bool res){});

			}

			return false;
		}

		// A fresh list per request means the coroutine retries only the networks that failed this
		// time.
		failedVideoAdNetworks = new List<BaseController>();

		OnProcessVideoQueue(location, incentivized);
		// A coroutine runs synchronously up to its first yield, so it sees the failures recorded
		// just above; with none, it clears processingVideoQueue before this method returns.
		StartCoroutine(OnPostProcessVideoQueue(location));

		// Returns whatever adsRunning holds after the queue step: true if a clear handler ran,
		// false if the queue ran out, otherwise the value left from earlier.
		return adsRunning;
	}

	/// <summary>
	/// Waits 2 seconds plus a frame before each cache request, taking one network at a time; a new
	/// video request is allowed only after all of them.
	/// </summary>
	IEnumerator OnPostProcessVideoQueue(string location)
	{
		if (failedVideoAdNetworks != null && failedVideoAdNetworks.Count > 0)
		{
			foreach(BaseController baseController in failedVideoAdNetworks)
			{
				yield return new WaitForSeconds(2); 
				yield return new WaitForEndOfFrame();
				baseController.CacheVideo(location);
			}

			failedVideoAdNetworks.Clear();
			failedVideoAdNetworks = null;
		}

		processingVideoQueue = false;
	}

	/// <summary>
	/// Same as OnPostProcessVideoQueue, but with 0.5 second spacing and static interstitial
	/// caching.
	/// </summary>
	IEnumerator OnPostProcessStaticQueue(string location)
	{
		if (failedStaticAdNetworks != null && failedStaticAdNetworks.Count > 0)
		{
			foreach(BaseController baseController in failedStaticAdNetworks)
			{
				yield return new WaitForSeconds(0.5f); 
				yield return new WaitForEndOfFrame();
				baseController.CacheStaticInterstitial(location);
			}
			failedStaticAdNetworks.Clear();
			failedStaticAdNetworks = null;
		}

		processingStaticQueue = false;
	}

	/// <summary>
	/// Mirrors PlayVideoWithBackup, but the "removeads" flag always applies and no dialog is ever
	/// shown.
	/// </summary>
	public bool ShowInterstitialWithBackup(string location)
	{
		if (IsInternetConnected() == false)
		{
			return false;
		}

		if (PlayerPrefs.GetInt("removeads", 0) == 1)
		{
			return false;
		}

		if (processingStaticQueue)
		{
			return false;
		}

		failedStaticAdNetworks = new List<BaseController>();

		OnProcessStaticQueue(location);
		StartCoroutine(OnPostProcessStaticQueue(location));

		return adsRunning;
	}

	/// <summary>
	/// Calls one network directly, bypassing the queue and the processing flags, and discards its
	/// result.
	/// </summary>
	public void PlayVideo(AdNetwork adNetWork, string location)
	{
		switch(adNetWork)
		{
		case AdNetwork.VUNGLE: 
			vungleController.PlayVideo(location);
			break;
		case AdNetwork.CHARTBOOST: 
			chartboostController.PlayVideo(location);
			break;
		case AdNetwork.ADMOB: 
			admobVideoController.PlayVideo(location);
			break;
		}
	}

	public void ShowInterstitial(AdNetwork adNetWork, string location)
	{
		switch(adNetWork)
		{
		case AdNetwork.VUNGLE: 
			// Vungle should always play a video
			break;
		case AdNetwork.CHARTBOOST: 
			chartboostController.ShowStaticInterstitial(location);
			break;
		case AdNetwork.ADMOB: 
			admobController.ShowStaticInterstitial(location);
			break;
		}
	}

	public void ShowVungle(string location)
	{
		PlayVideo(AdNetwork.VUNGLE, location);
	}

	public void ShowAdmobInterstitial(string location)
	{
		ShowInterstitial(AdNetwork.ADMOB, location);
	}

	public void showChartboostInterstitial(string location)
	{
		ShowInterstitial(AdNetwork.CHARTBOOST, location);
	}

	public void ShowAdmobBannerAtTop()
	{
		if (PlayerPrefs.GetInt("removeads", 0) == 0)
		{
			AdmobController.SharedInstance().RepositionBanner(true);
		}
	}

	public void ShowAdmobBannerAtBottom()
	{
		if (PlayerPrefs.GetInt("removeads", 0) == 0)
		{
			AdmobController.SharedInstance().RepositionBanner(false);
		}
	}

	public void DestroyBanner()
	{
		AdmobController.SharedInstance().DestroyBanner();
	}
	public void HideBanner()
	{
		// Unity's implicit bool check skips hiding when the AdMob controller is absent or
		// destroyed.
		if (AdmobController.SharedInstance())
		{
			AdmobController.SharedInstance().HideBanner();
		}
	}
	
	public void ShowBanner()
	{
		if (PlayerPrefs.GetInt("removeads", 0) == 0 && AdmobController.SharedInstance())
		{
			AdmobController.SharedInstance().ShowBanner();
		}
	}

	#region ADMOB
	/// <summary>
	/// Each network's complete and opening events lead into the shared UnlockOnAdComplete and
	/// OnAdOpening handlers, with the location passed through unchanged.
	/// </summary>
	public void OnAdmobComplete(string location)
	{
		UnlockOnAdComplete(location);
	}

	public void OnAdmobVideoComplete(string location)
	{
		UnlockOnAdComplete(location);
	}

	public void OnAdmobOpening(string location)
	{
		OnAdOpening(location);
	}
	#endregion

	#region VUNGLE
	public void OnVungleComplete(string location)
	{
		UnlockOnAdComplete(location);
	}

	public void OnVungleOpening(string location)
	{
		OnAdOpening(location);
	}
	#endregion
	
	#region CHARTBOOST
	public void OnChartboostComplete(string location)
	{
		UnlockOnAdComplete(location);
	}

	public void OnChartboostOpening(string location) 
	{
		OnAdOpening(location);
	}
	#endregion

	public void OnAdOpening(string location) 
	{
        PauseAudio();
	}	

	/// <summary>
	/// Clears adsRunning, then grants a reward only for the reward locations: a retry for
	/// RETRY_BY_VIDEO or a 25-coin burst for EARN_COINS, and both reset the game's interstitial
	/// counter. Any other location only resumes audio.
	/// </summary>
	public void UnlockOnAdComplete(string location)
	{
        ResumeAudio();

		setAdsRunning(false);

		try
		{
			if (AdsService.RETRY_BY_VIDEO.Equals(location))
			{
                Game.UI.retryScreen.Retry();
				Game.Instance.interstitialCount = 0;
			}
			else if (AdsService.EARN_COINS.Equals(location))
			{
				Game.UI.gameOverScreen.BurstCoins(25);
				Game.Instance.interstitialCount = 0;
			}
		}
		catch(System.Exception e)
		{
			// An exception from the reward step is shown in a dialog instead of reaching the
			// controller that raised the event.
			DialogManager.Instance.SetLabel ("Ok", "Cancel", "Close");

			DialogManager.Instance.ShowSelectDialog("Exception" + e.ToString(), delegate(bool res){});
		}

        
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			PauseAudio();

			// Records whether an ad was running at suspension, so the resume is treated as a
			// return from that ad.
			videoPlaying = adsRunning;
		}
		else
		{
			ResumeAudio();
		}
	}

   

	/// <summary>
	/// Shows a "SoftBootup" interstitial on resume unless ads are removed or an ad was running at
	/// suspension. A set "DontShowAds" flag suppresses exactly one such interstitial and is then
	/// cleared and saved.
	/// </summary>
	public void SubSequentBootup()
	{
		if(PlayerPrefs.GetInt("removeads", 0) == 0 && videoPlaying == false)
		{
				if(PlayerPrefs.GetInt("DontShowAds",0) == 0)
				{
					ShowInterstitialWithBackup("SoftBootup");
				}
				else
				{
					PlayerPrefs.SetInt("DontShowAds",0);
					PlayerPrefs.Save();
				}
		}

		// Reset in every case, so only the first resume after an ad is skipped.
		videoPlaying = false;
	}

	private bool IsAdsRunning()
	{
		return false;
	}

	private void setAdsRunning(bool adsRunning)
	{
		this.adsRunning = adsRunning;
	}

	void OnDestroy()
	{
	}
    
    public void PauseAudio()
    {
        AudioListener.pause = true;
    }

    public void ResumeAudio()
    {
        AudioListener.pause = false;
    }
    

	public bool IsInternetConnected()
	{
		bool internetConnected = false;
		
		// Only carrier data or local network reachability counts as connected.
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			internetConnected = true;
		}
		return internetConnected;
	}
}
