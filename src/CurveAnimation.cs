/*
 * Plays an AnimationCurve in real time. Each frame it advances a time cursor by unscaled delta
 * time times speed and reports the curve value to a callback. When the last key's time is reached,
 * it calls an optional finish callback.
 */
using UnityEngine;

public class CurveAnimation : MonoBehaviour
{
    [SerializeField]
    AnimationCurve curve;
    [SerializeField]
    [Range(0, 1)]
    float speed;

    float t;
    float end;
    bool animating = false;
    System.Action<float> onAnimationPlay;
    System.Action onAnimationDidFinish;

    public float Value { get; private set; }

    public void StartAnimation(System.Action<float> onAnimationPlay)
    {
        this.onAnimationPlay = onAnimationPlay;
        onAnimationDidFinish = null;
        animating = true;
        t = 0;
    }

    /// <summary>
    /// Order matters here: the single-argument overload clears the finish callback, so the finish
    /// callback must be assigned after that call.
    /// </summary>
    public void StartAnimation(System.Action<float> onAnimationPlay, System.Action onAnimationDidFinish)
    {
        StartAnimation(onAnimationPlay);
        this.onAnimationDidFinish = onAnimationDidFinish;
    }

    void Awake()
    {
        // The curve needs at least one key, because a run ends at the last key's time.
        end = curve.keys[curve.keys.Length - 1].time;
    }

    void Update()
    {
        if (animating)
        {
            // This reports the value computed on the previous frame, so the first callback after a
            // start gets the previous run's Value.
            onAnimationPlay?.Invoke(Value);
            if (t < end)
            {
                t += Time.unscaledDeltaTime * speed;
                Value = curve.Evaluate(t);
            }
            else
            {
                animating = false;
                Value = curve.Evaluate(end);
                onAnimationPlay?.Invoke(Value);
                t = 0;
                onAnimationDidFinish?.Invoke();
            }
        }
    }
}
