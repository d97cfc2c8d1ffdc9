using UnityEngine;

/// <summary>
/// Counts Time.deltaTime up to rate in Wait. A looping timer answers true each time it reaches
/// rate and starts over; a one-shot timer (loop false) answers true once and then stops until
/// Reset, so a stage that is waited on every frame does not fire again.
/// </summary>
public class Timer {
    private float _time;
    private bool _loop;

    public float rate { get; private set; }

    public bool IsRunning { get; private set; }

    public float currentTimeNormalized {
        get { return Mathf.Clamp01(_time / rate); }
    }

    public float currentTimeLeft {
        get { return rate - _time; }
    }

    public Timer(float rate, bool loop = true) {
        this.rate = rate;
        _loop = loop;
        IsRunning = true;
    }

    public bool Wait() {
        if (!IsRunning) return false;

        _time += Time.deltaTime;
        if (_time < rate) return false;

        if (_loop) {
            _time = 0;
        } else {
            _time = rate;
            IsRunning = false;
        }
        return true;
    }

    public void Reset() {
        _time = 0;
        IsRunning = true;
    }

    /// <summary>
    /// A running timer keeps its count; a stopped one-shot timer starts again from zero.
    /// </summary>
    public void SetRate(float rate) {
        this.rate = rate;
        if (!IsRunning) Reset();
    }
}
