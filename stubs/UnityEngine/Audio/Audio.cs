// Stand-ins for UnityEngine.AudioClip, AudioSource and AudioListener. Nothing is heard: a sound that
// starts logs "sound: <clip name>" unless the source is muted, its volume (times the one-shot's scale,
// times AudioListener.volume) is 0 or the listener is paused. Playback runs in unscaled time, counted at
// each frame's end: a clip ends after length / |pitch| seconds unless it loops, and stands still while
// the source is paused or AudioListener.pause is set (unless ignoreListenerPause). playOnAwake plays the
// clip on the first frame the source is live (object active, source enabled, checked at the frame's end);
// deactivating or disabling the source stops it. AudioClip.Create(name, samples, channels, frequency,
// false) makes a silent clip whose length is samples / frequency seconds.
using System;
using StandIn;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int m_Samples, m_Frequency = 44100;

        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
        }

        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
    }

    public sealed class AudioSource : Behaviour, ITicked
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get; set; } = 1f;

        float m_Volume = 1f;
        [NonSerialized] bool m_playing, m_paused, m_wasLive;
        [NonSerialized] float m_left, m_delay, m_oneShotLeft;

        public AudioSource() { ComponentTicker.Add(this); }

        public bool isPlaying { get { return (m_playing || m_oneShotLeft > 0f) && !m_paused; } }

        public void Play()
        {
            if (clip == null || !CanPlay()) return;
            m_playing = true;
            m_paused = false;
            m_delay = 0f;
            m_left = clip.length;
            Announce(clip, volume);
        }

        /// <summary>Starts (and logs) after delay seconds.</summary>
        public void PlayDelayed(float delay)
        {
            if (delay <= 0f) { Play(); return; }
            if (clip == null || !CanPlay()) return;
            m_playing = true;
            m_paused = false;
            m_delay = delay;
            m_left = clip.length;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !CanPlay()) return;
            m_oneShotLeft = Mathf.Max(m_oneShotLeft, clip.length);
            Announce(clip, volume * volumeScale);
        }

        public void Stop()
        {
            m_playing = m_paused = false;
            m_delay = m_oneShotLeft = 0f;
        }

        public void Pause() { if (m_playing || m_oneShotLeft > 0f) m_paused = true; }
        public void UnPause() { m_paused = false; }

        bool CanPlay()
        {
            if (ComponentTicker.Live(this)) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        bool ListenerPaused { get { return AudioListener.pause && !ignoreListenerPause; } }

        void Announce(AudioClip c, float vol)
        {
            if (!mute && vol > 0f && AudioListener.volume > 0f && !ListenerPaused) Log.Write("sound", c.name);
        }

        void ITicked.Tick()
        {
            bool live = ComponentTicker.Live(this);
            if (live && !m_wasLive && playOnAwake && !m_playing) Play();
            if (!live) Stop();
            m_wasLive = live;
            if (!live || m_paused || ListenerPaused) return;
            float dt = Time.unscaledDeltaTime * Mathf.Abs(pitch);
            m_oneShotLeft = Mathf.Max(0f, m_oneShotLeft - dt);
            if (!m_playing) return;
            if (m_delay > 0f)
            {
                m_delay -= Time.unscaledDeltaTime;
                if (m_delay <= 0f && clip != null) { m_delay = 0f; Announce(clip, volume); }
                return;
            }
            if (loop) return;
            m_left -= dt;
            if (m_left <= 0f) m_playing = false;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }
}
