/*
 * Central audio hub built around two sources that Init adds to the game camera: one for looping
 * music and one for overlapping one-shot effects, plus two assigned sources for the chest and
 * teleport loops. The music methods swap the clip on the single music source. Play scales each
 * effect by the saved effects volume. The volume properties read and write save data instead of
 * keeping their own copy. Update advances two cooldown timers that space out explosion and coin
 * sounds.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public AudioClip mainTheme;
    public AudioClip endTheme;
    public AudioClip intro;

    public AudioClip[] missileReloading;
    public AudioClip[] characterSelection;

    public AudioClip[] launcherReloading;

    public AudioClip hoverboardCrash;
    public AudioClip powerUpEnd;
    public AudioClip powerUpLoop;
    public AudioClip powerUpStart;
    public AudioClip bombDrop;
    public AudioClip bombExp;
    public AudioClip burning;
    public AudioClip coin;
    public AudioClip guiButton;
    public AudioClip guiSlide;
    public AudioClip[] hoverboardMove;
    public AudioClip missileHitObs;
    public AudioClip missileHitTarget;
    public AudioClip missileLaunch;
    public AudioClip missileMove;
    public AudioClip powerUpAvailable;
    public AudioClip treasureAvailable;
    public AudioClip teleportEnter;
    public AudioClip teleportLoop;
    public AudioClip giftOpen;
    public AudioClip giftFall;
    public AudioClip prizeMachine;
    public AudioClip heartSound;

    /// <summary>
    /// Created by Init rather than assigned in the inspector, so this and effectSource are null
    /// until Init has run.
    /// </summary>
    private AudioSource musicSource;

    private AudioSource effectSource;
    public AudioSource chestSource;
    public AudioSource teleportSource;

    /// <summary>
    /// Starts at 0, so readyToPlayExpliosion stays false for the first 0.3 s after the component
    /// loads.
    /// </summary>
    private float timeSinceLastExplosion;
    /// <summary>
    /// True once 0.3 s have passed since the last ResetExplosionTimer. Checking this before an
    /// explosion sound and resetting afterwards keeps explosion sounds at least that far apart.
    /// </summary>
    public bool readyToPlayExpliosion {
        get {
            return (timeSinceLastExplosion >= 0.3f);
        }
    }

    public void ResetExplosionTimer() {
        timeSinceLastExplosion = 0;
    }

    private float timerSinceLastCoinPlay;

    public void SetMusicPitch(float p) {
    }

    private void Update() {
        // Counting stops at 3 s, which is above both thresholds in use (0.3 and 0.1). The cap
        // changes no result and keeps the float from growing without bound.
        if (timeSinceLastExplosion < 3f)
            timeSinceLastExplosion += Time.deltaTime;
        if (timerSinceLastCoinPlay < 3f)
            timerSinceLastCoinPlay += Time.deltaTime;
    }

    /// <summary>
    /// Drops coin sounds that come within 0.1 s of the last one, so a burst of pickups plays at
    /// most one sound per 0.1 s.
    /// </summary>
    public void PlayCoin() {
        if (timerSinceLastCoinPlay > 0.1f) {
            Play(coin);
            timerSinceLastCoinPlay = 0f;
        }
    }

    /// <summary>
    /// These flags record whether the chest and teleport loops were started here, so repeated Play
    /// or Pause calls neither restart nor re-stop a source.
    /// </summary>
    private bool chestPlaying;
    private bool teleportPlaying;

    public void PlayChest() {
        if (chestPlaying)
            return;

        chestPlaying = true;

        // Loop is set on every start, so the sound continues until PauseChest stops it.
        chestSource.loop = true;
        chestSource.Play();
    }

    public void PlayTeleport() {
        if (teleportPlaying)
            return;

        teleportPlaying = true;

        teleportSource.loop = true;
        teleportSource.Play();
    }

    public void PauseTeleport() {
        if (!teleportPlaying)
            return;

        teleportPlaying = false;
        // Stop rather than Pause, so the next PlayTeleport starts the clip from its beginning.
        teleportSource.Stop();
    }

    public void PauseChest() {
        if (!chestPlaying)
            return;

        chestPlaying = false;
        chestSource.Stop();
    }

    public float MusicVolume {
        get {
            return Game.SaveData.soundSettings.musicVol;
        }

        // The new value is saved and applied to the music source at once. EffectsVolume has no
        // source to update because Play multiplies it into each shot.
        set {
            Game.SaveData.soundSettings.musicVol = value;

            musicSource.volume = value;
        }
    }

    public float EffectsVolume {
        get {
            return Game.SaveData.soundSettings.effectsVol;
        }

        set {
            Game.SaveData.soundSettings.effectsVol = value;
        }
    }

    public void PauseMusic() {
        musicSource.Pause();
    }

    public void ResumeMusic() {
        musicSource.UnPause();
    }

    /// <summary>
    /// Only the clip changes; the source keeps its current volume and loop setting.
    /// </summary>
    public void PlayMusicDelayed(AudioClip clip, float delay) {
        musicSource.clip = clip;
        musicSource.PlayDelayed(delay);
    }

    public void Init() {
        musicSource = Game.Camera.gameObject.AddComponent<AudioSource>();

        effectSource = Game.Camera.gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Sets the music volume from the argument (default 1), not from MusicVolume.
    /// </summary>
    public void PlayMainTheme(AudioClip clip, float volume = 1f) {
        musicSource.clip = clip;
        musicSource.volume = volume;
        musicSource.loop = true;
        musicSource.Play();
    }

    /// <summary>
    /// Unlike PlayMainTheme, this keeps the music source's current volume.
    /// </summary>
    public void PlayMusic(AudioClip clip) {
        musicSource.clip = clip;
        musicSource.loop = true;
        musicSource.Play();
    }

    public void PlayMainTheme(float volume = 1f) {
        musicSource.clip = mainTheme;
        musicSource.volume = volume;
        musicSource.loop = true;
        musicSource.Play();
    }

    /// <summary>
    /// Mute is independent of volume, so the saved volumes stay as they are.
    /// </summary>
    public void MuteAll(bool mute) {
        musicSource.mute = mute;
        effectSource.mute = mute;
        chestSource.mute = mute;
        teleportSource.mute = mute;
    }

    /// <summary>
    /// Final level is the call's factor times the saved effects volume; for example, 0.5 × 0.8 =
    /// 0.4. PlayOneShot lets several effects overlap on one source.
    /// </summary>
    public void Play(AudioClip clip, float volume = 1f) {
        effectSource.PlayOneShot(clip, volume * EffectsVolume);
    }

    /// <summary>
    /// The coroutine runs on this component, so the sound is lost if its GameObject is deactivated
    /// or destroyed before the delay ends.
    /// </summary>
    public void PlayDelayed(AudioClip clip, float delay, float volume = 1f) {
        StartCoroutine(DelayedPlayer(clip, delay, volume));
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so a lower Time.timeScale stretches the delay.
    /// </summary>
    System.Collections.IEnumerator DelayedPlayer(AudioClip clip, float delay, float volume = 1f) {
        yield return new WaitForSeconds(delay);
        Play(clip, volume);
    }

    public void MuteMusic(bool mute) {
        musicSource.mute = mute;
    }

    /// <summary>
    /// Covers the chest and teleport loops as well, leaving only the music source unmuted.
    /// </summary>
    public void MuteEffects(bool mute) {
        effectSource.mute = mute;
        teleportSource.mute = mute;
        chestSource.mute = mute;
    }
}
