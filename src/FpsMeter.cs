/*
 * Shows an average frame rate on the Text component. It averages the per-frame rates over each
 * updateInterval of unscaled time and exposes the latest result through the static fps property.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FpsMeter : MonoBehaviour
{
	private Text fpsText;

	public float updateInterval = 0.5F;

	private float accum = 0; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private float _fps;

	static FpsMeter _instance;
	void Awake()
	{
		_instance = this;
		fpsText = GetComponent<Text>();
	}

	public static float fps
	{
		get
		{
			return _instance == null ? 0 : _instance._fps;
		}
	}

	void Update()
	{
		timeleft -= Time.unscaledDeltaTime;
		accum += 1 / Time.unscaledDeltaTime;
		++frames;
		
		// timeleft starts at zero, so the first frame reports at once; after that, at 60 fps with
		// a 0.5 s interval, about 30 frames are averaged.
		if( timeleft <= 0.0 )
		{
			_fps = accum / frames;

			if (fpsText)
			{
				fpsText.text = _fps.ToString();
			}

			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
