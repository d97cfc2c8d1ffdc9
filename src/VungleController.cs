/*
 * Connects the Vungle ad SDK to BaseController. Awake initialises the SDK, stores this instance in
 * the static slot that SharedInstance returns and keeps it across scene loads. While enabled, the
 * SDK's start and finish events pause and resume audio through AdsService and report the stored
 * location to the base class. Both play methods check that an ad is available, record the location
 * and start a coroutine that plays the ad one frame later.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class VungleController : BaseController
{
    public bool videoOnBootup = false;
    static VungleController adsController = null;

	public string iosAppId;
	public string androidAppId;

	public static VungleController SharedInstance(){
		return VungleController.adsController;
	}

	void Awake () {
		Debug.Log ("Vungle Awake");
		Vungle.init (androidAppId, "Test_iOS", "Test_Windows");

		VungleController.adsController = this;
		DontDestroyOnLoad (VungleController.adsController);
	}

	void OnEnable()
	{
		Debug.Log ("Vungle OnEnable");
		Vungle.onAdFinishedEvent += Vungle_onAdFinishedEvent;
		Vungle.onAdStartedEvent += Vungle_onAdStartedEvent;
	}

	void OnDisable()
	{
		Vungle.onAdFinishedEvent -= Vungle_onAdFinishedEvent;
		Vungle.onAdStartedEvent -= Vungle_onAdStartedEvent;
	}

	private void Vungle_onAdStartedEvent()
	{
		this.CallOnAdOpening(this.location);
        AdsService.SharedInstance().PauseAudio();
	}
		
	private void Vungle_onAdFinishedEvent (AdFinishedEventArgs args)
	{
        AdsService.SharedInstance().ResumeAudio();
        this.CallOnAdComplete(this.location);
	}

	void Start () {

	}

	public virtual void CacheVideo(string location){
	}

	public override bool PlayVideo(string location){
        if (!Vungle.isAdvertAvailable())
        {
            return false;
        }

        this.location = location;
        StartCoroutine(LoadVideo());

        return true;
	}

	/// <summary>
	/// When no ad is available, the request goes to CallOnProcessVideoQueue; otherwise the queue
	/// for that location is cleared once playback is scheduled.
	/// </summary>
	public override bool PlayVideoWithBackup(string location, bool incentivized){
		Debug.Log("Vungle PlayVideo");

		if(!Vungle.isAdvertAvailable()){
			this.CallOnProcessVideoQueue(location, incentivized);
            return false;
		}
		this.location = location;
		StartCoroutine(LoadVideo());
		this.CallOnClearVideoQueue(location);

        return true;
	}

	private IEnumerator LoadVideo() {
		yield return null;

		var options = new Dictionary<string, object> ();


		Vungle.playAdWithOptions (options);
	}

	/// <summary>
	/// Clears the static slot so SharedInstance returns null after this object is gone.
	/// </summary>
	void OnDestroy() {
		VungleController.adsController = null;
	}
}
