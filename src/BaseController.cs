/*
 * Base type for ad network controllers: it defines the events AdsService subscribes to, plus
 * virtual show, play and cache methods that report failure by default. Subclasses raise the events
 * through the protected Call helpers, which do nothing when no handler is attached, so firing
 * before AdsService.Start subscribes has no effect.
 */
using UnityEngine;

public class BaseController: MonoBehaviour
{
	public delegate void OnAdCompleteEvent(string location);
	public delegate void OnAdOpeningEvent(string location);

	public delegate void OnProcessVideoQueueEvent(string location, bool incentivized);
	public delegate void OnProcessStaticQueueEvent(string location);
	
	public delegate void OnClearVideoQueueEvent(string location);
	public delegate void OnClearStaticQueueEvent(string location);
	
	public event OnAdCompleteEvent OnAdComplete;
	public event OnAdOpeningEvent OnAdOpening;
	
	public event OnProcessVideoQueueEvent OnProcessVideoQueue;
	public event OnProcessStaticQueueEvent OnProcessStaticQueue;
	
	public event OnClearVideoQueueEvent OnClearVideoQueue;
	public event OnClearStaticQueueEvent OnClearStaticQueue;
	
	protected string location;

	protected void CallOnClearStaticQueue(string location)
	{
		if (OnClearStaticQueue != null)
		{
			OnClearStaticQueue(location);
		}
	}
	
	protected void CallOnProcessStaticQueue(string location)
	{
		if (OnProcessStaticQueue != null)
		{
			OnProcessStaticQueue(location);
		}
	}
	
	protected void CallOnClearVideoQueue(string location)
	{
		if (OnClearVideoQueue != null)
		{
			OnClearVideoQueue(location);
		}
	}
	
	protected void CallOnProcessVideoQueue(string location, bool incentivized)
	{
		if (OnProcessVideoQueue != null)
		{
			OnProcessVideoQueue(location, incentivized);
		}
	}
	
	protected void CallOnAdComplete(string location)
	{
		if (OnAdComplete != null)
		{
			OnAdComplete(location);
		}
	}
	
	protected void CallOnAdOpening(string location)
	{
		if (OnAdOpening != null)
		{
			OnAdOpening(location);
		}
	}
	
	/// <summary>
	/// A false return makes AdsService record this controller as failed and later call CacheVideo,
	/// which does nothing here, so a subclass that overrides neither is skipped with no effect.
	/// </summary>
	public virtual bool PlayVideoWithBackup(string location, bool incentivized)
	{
		return false;
	}

	public virtual bool ShowStaticInterstitialWithBackup(string location)
	{
		return false;
	}

	public virtual bool PlayVideo(string location)
	{
		return false;
	}

	public virtual bool ShowStaticInterstitial(string location)
	{
		return false;
	}

	public virtual void CacheVideo(string location)
	{
	}

	public virtual void CacheStaticInterstitial (string location)
	{
	}
}
