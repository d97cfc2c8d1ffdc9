/*
 * Keeps one persistent instance that downloads a JSON settings document from url when it wakes and
 * whenever the app is paused, and caches the raw text in PlayerPrefs under "ads_data". The review
 * checks parse that cached text on every call. They also need a network connection and an
 * "israted" flag that is still 0. showrateusbutton sets that flag and opens a page, and Load and
 * StopLoad start and stop the device's activity indicator.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class AdHTTPService : MonoBehaviour {

	public string url;

    /// <summary>
    /// Set in Awake and returned by SharedInstance, so it stays null until an instance has woken.
    /// </summary>
    public static AdHTTPService adHTTPService = null;

    public static AdHTTPService SharedInstance()
    {
        return AdHTTPService.adHTTPService;
    }

    void Awake()
    {
        AdHTTPService.adHTTPService = this;

        // Keeps this object across scene loads so that callers in later scenes still reach it.
        DontDestroyOnLoad(AdHTTPService.adHTTPService);

        FetchDataFromServer();
    }

    // Use this for initialization
    void Start () 
    {
        
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        // pauseStatus is true when the app goes to the background, so the cache is refreshed before the
        // next resume.
        if(pauseStatus)
        {
            FetchDataFromServer();            
        }
    }

    public void FetchDataFromServer()
    {
        // With no connection nothing happens, and any earlier cached text stays in use.
        if(IsConnectedToInternet())
        {
            WWW www = new WWW(url);
            StartCoroutine(SendRequest(www));
        }
    }

    IEnumerator SendRequest (WWW www) 
    {
        yield return www;

        // Only a successful response replaces the cache, so a failed request keeps the previous
        // settings.
        if(www.error == null)
        {
            SaveData(www.text);
        }
    }

    public void SaveData(string data)
    {
        PlayerPrefs.SetString("ads_data", data);
        PlayerPrefs.Save();
    }

    public JSONNode GetAdsData()
    {
        string rawJson = PlayerPrefs.GetString("ads_data");

        JSONNode parsedData = null;
        
        if(rawJson != null)
        {
            parsedData = JSONNode.Parse(rawJson);
        }

		return parsedData;
    }

    public bool IsConnectedToInternet()
    {
        bool connected = false;

        if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            connected = true;
        }

        return connected;
    }

    public bool canShowReviewButton()
    {
        if(!IsConnectedToInternet())
        {
            return false;
        }

        JSONNode data = GetAdsData();

        if(data != null)
        {
            bool canShow = data["write_review_status"].AsBool;
            
            //check if user is already rated
            if(canShow && PlayerPrefs.GetInt("israted", 0) == 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool canShowAutoPopup()
    {
        if(!IsConnectedToInternet())
        {
            return false;
        }

        JSONNode data = GetAdsData();

        if(data != null)
        {
            bool canShow = data["write_review_auto_popup"].AsBool;
            
            //check if user is already rated
            if(canShow && PlayerPrefs.GetInt("israted", 0) == 0)
            {
                return true;
            }
        }

        return false;
    }

    public void showrateusbutton()
    {
        // Both flags are written and saved before any page is opened.
        PlayerPrefs.SetInt("israted",1);

        JSONNode data = GetAdsData();

        string promoUrl = data != null ? (string)data["cross_promo_url"] : null;

        PlayerPrefs.SetInt("DontShowAds", 1);
        PlayerPrefs.Save();

        // A missing or empty promotion URL falls back to the store page.
        if(promoUrl != string.Empty && promoUrl != null)
        {
            Application.OpenURL(data["cross_promo_url"]);
        }
        else
        {
            //fallback to original rate us link
            Application.OpenURL("market://details?id=com.ixnolix.games.twistyboard");
        }
    }

	public void StoreLoad(){
		StartCoroutine(Load());
	}

	public void StoreStopLoad(){
		StartCoroutine(StopLoad());
	}


	/// <summary>
	/// The indicator stays visible after this coroutine ends, until StopLoad is called.
	/// </summary>
	public IEnumerator Load(){
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
		Handheld.StartActivityIndicator();
		yield return null;
	}
	
	public IEnumerator StopLoad(){
		Handheld.StopActivityIndicator();
		yield return null;
	}
}
