/*
 * Holds the game's global events as static fields, so systems can talk without holding references
 * to each other. Code that publishes an event calls RaiseEvent on a field, and code that listens
 * registers with AddListener on the same field. Events with no payload mark stages of the game
 * lifecycle. Typed events carry coins, scores and per-world data. Each menu screen has one event
 * whose enum argument names the control that was used. The fields are readonly and created once
 * with the class, so listeners stay attached for the whole run unless they are removed.
 */
using UnityEngine;

public static class EventManager
{
	#region Menu Events
    /// <summary>
    /// Each screen enum pairs with one GameEvent field below; this one travels through
    /// mainScreenEvents.
    /// </summary>
    public enum MainScreenEvent {
        TapToPlay,
        CharacterSelectionButton,
    }

    public enum CharacterSelectionEvents {
        Random,
        Unlock,
        Select,
        CharacterScroll,
        ShareButton,
        BackButton,
    }

    public enum GamePlayScreen {
        SteerLeftButton,
        SteerRightButton,
        PauseButton,
    }

    public enum GameOverScreen {
        EarnCoinsButton,
        FreeGiftButton,
        WinAGiftButton,
        RateUsButton,
        ShareButton,
        SettingsButton,
        LeaderBoardButton,
        CharacterSelectButton,
        ReStartButton,
    }

    public enum WinAPrizeScreen {
        BackButton,
        SlotMachine,
        _100HButton,
        PlayButton,
        ShareButton,
    }

    public enum SettingsScreen {
        RestorePurchaseButton,
        NoShadowsButton,
        MuteButton,
        VibrateButton,
        BackButton,
    }

    public enum FreeGiftScreen {
        BackButton,
        BoxButton,
        PlayButton,
    }

    /// <summary>
    /// These events carry no payload, and the order in which they fire is decided only by the code
    /// that raises them.
    /// </summary>
    public static readonly GameEvent onGameDidLoad = new GameEvent();
	public static readonly GameEvent onGameWillLoad = new GameEvent();
	public static readonly GameEvent onSaveDidLoad = new GameEvent();
    public static readonly GameEvent onRunDidStart = new GameEvent();
    public static readonly GameEvent onPrepareToRun = new GameEvent();
    public static readonly GameEvent onEnvironmentLoadDidStart = new GameEvent();
    public static readonly GameEvent onGameOver = new GameEvent();

    /// <summary>
    /// The int or Coin argument is whatever value the raiser passes in.
    /// </summary>
    public static readonly GameEvent<int> onCoinAmountDidChange = new GameEvent<int>();
    public static readonly GameEvent<int> onScoreDidChange = new GameEvent<int>();
    public static readonly GameEvent<Coin> onCoinPickedUp = new GameEvent<Coin>();
    public static readonly GameEvent<int> onNewBestScored = new GameEvent<int>();

    public static readonly GameEvent<MainScreenEvent> mainScreenEvents = new GameEvent<MainScreenEvent>();
    public static readonly GameEvent<CharacterSelectionEvents> characterSelectionScreenEvents = new GameEvent<CharacterSelectionEvents>();
    public static readonly GameEvent<GamePlayScreen> gamePlayScreenEvents = new GameEvent<GamePlayScreen>();
    public static readonly GameEvent<GameOverScreen> gameOverScreenEvents = new GameEvent<GameOverScreen>();
    public static readonly GameEvent<WinAPrizeScreen> winAPrizeScreenEvents = new GameEvent<WinAPrizeScreen>();
    public static readonly GameEvent<SettingsScreen> settingsScreenEvents = new GameEvent<SettingsScreen>();
    public static readonly GameEvent<FreeGiftScreen> freeGiftScreenEvents = new GameEvent<FreeGiftScreen>();

    /// <summary>
    /// World events are keyed by a world string; the second argument is a percentage or a duration,
    /// in whatever unit the raiser uses.
    /// </summary>
    public static readonly GameEvent<string> onNewWorldUnlocked = new GameEvent<string>();
    public static readonly GameEvent<string, int> onWorldCompletePercentage = new GameEvent<string, int>();
    public static readonly GameEvent<string, float> worldSurvivalTimeDurationEvent = new GameEvent<string, float>();
    public static readonly GameEvent<float> overallSurvivalTimeDurationEvent = new GameEvent<float>();
	#endregion
}
