/*
 * A serializable record of everything the game keeps between launches: settings, coins,
 * highscores, rocket and player tuning, progress, objectives, character data and gift timing.
 * JsonUtility writes it whole into one pref. The constructor stamps the creation time and reuses
 * it as the last session and gift start times.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SaveData
{
	///Configuration stuff
	public Local.Language lang;
	public int coins;
	public int highScore;
	public int classicModeHighscore;
	public int classicModeWorld;
	public bool classicMode;

	///Property purchase stuff
	public bool pack8purchased;
    public bool allPackPurchased;
    public bool randChar;
    public bool immortal;
    public bool giveBlueBox;
    public bool useOneTouchControls;
    [System.Serializable]
    public class SoundSetting
    {
        public bool muteMusic;
        public bool muteEffects;
        public float musicVol = 1;
        public float effectsVol = 1;
    }
    public bool muteSound;
	public bool muteEffects;
    public SoundSetting soundSettings = new SoundSetting();
	public bool noShadows;
    public bool useHalloweenTheme = true;
	
	public string createDate;
    public string lastSessionTime;

    ///Gameplay stuff
    public float rocketTorque = 1.0f;
    public float rocketMaxSpeed = 0.4f;
    public float rocketForce = 0.6f;
    public float rocketMass = 0.5f;

    public float playerSpeed = .45f;
    public float playerRotationSpeed = 0.5f;
    public float[] rocketsDelay = new float[0];
    public int maxRocketCount = 5;

    public bool useVibration = true;

    public float totalTimerSurvived = 0;
    public int totalSessionsPlayed = 0;	
	public bool forceImmortal = false;

	///Mission stuff
	public float missileActionTime = 10f;
	public float missileActionMultipiller = 3f;
	public int currentWorld = -1;
	public float[] worldRecords = new float[0];

	/// <summary>
	/// Defaults to index 1; a value of 0 makes Game pick a random unlocked character each run.
	/// </summary>
	public int selectedCharacter = 1;
    public int worldsReached;

    public Objective.ObjectiveData[] objectivesData = new Objective.ObjectiveData[0];
	public Character.Data[] charachterData = new Character.Data[0];
    public int secondsToNextGift;

    /// <summary>
    /// Kept as DateTime.ToString text and read back with DateTime.Parse when the time to the next
    /// gift is computed.
    /// </summary>
    public string freeGiftStartTime;
    public int freeGiftsObtained = 0;
    public int charactersWon;
    public bool rated;
    public int secondsSpentInGame = 0;

    public bool firstRun;

    public SaveData()
    {
        // All three timestamps share this one value, so the first gift is ready as soon as the
        // save exists.
        createDate = System.DateTime.Now.ToString();
        lastSessionTime = createDate;
        freeGiftStartTime = createDate;
    }
}
