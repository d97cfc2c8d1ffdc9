/*
 * Start screen panel. Init finds the buttons by child name, wires their handlers and shows the
 * saved mode. Play is ignored until one second after the panel starts updating; after that it
 * starts a run and hides the panel. Enter or Submit does the same while the panel is visible and
 * no photo is shown. Update also pulses the two arrow images against each other along
 * handScaleCurve.
 */
using UnityEngine;
using UnityEngine.UI;
using ZALTANO;

public sealed class StartGameScreen : ZALTANOPanel {

    #region Returning inner controls

    public ZALTANORaycaster playButton { get; private set; }

    public RhombButton characterButton { get; private set; }

    public RhombButton leaderboardsButton { get; private set; }

    public RhombButton settingsButton { get; private set; }

    public RhombButton shareButton { get; private set; }

    #endregion

    public AnimationCurve handScaleCurve;
    public Image arrowLeft;
    public Image arrowRight;
    public ZALTANOToggle classicModeToggle;

    public Text modeText;

    private Sprite charSprite;

    private Sprite fingerSprite;

    private GameObject fingerFlash;
    public bool reload { get; set; }

    /// <summary>
    /// BindTramsforms must run before AddListeners, which subscribes to the buttons it looks up.
    /// </summary>
    public override void Init() {
        base.Init();
        classicModeToggle.Init();
        classicModeToggle.ForceState(Game.SaveData.classicMode);
        BindTramsforms();
        AddListeners();
        SetModeText();
    }

    private float m_timer;

    private float m_targetTime;

    private float delay;

    /// <summary>
    /// Child names must match exactly: a missing child makes FindChild return null, and the
    /// GetComponent call on it throws.
    /// </summary>
    private void BindTramsforms() {
        playButton = transform.FindChild("play_button").GetComponent<ZALTANORaycaster>();
        characterButton = transform.FindChild("character_button").GetComponent<RhombButton>();
        leaderboardsButton = transform.FindChild("leaderboards_button").GetComponent<RhombButton>();
        settingsButton = transform.FindChild("settings_button").GetComponent<RhombButton>();
        shareButton = transform.FindChild("share_button").GetComponent<RhombButton>();
        // The last key time of the curve becomes the first target of the arrow timer.
        m_targetTime = handScaleCurve.keys.LastItem().time;
    }

    private void AddListeners() {
        characterButton.AddListener(OnCharacterSelectorClick);
        leaderboardsButton.AddListener(OnLeaderboardPressed);
        playButton.onPointerUp += OnPlayPressed;
        settingsButton.AddListener(OnSettingsButtonClick);
        shareButton.AddListener(OnShareButtonClick);
        classicModeToggle.onToggleChanged += OnClassicModePressed;
    }


    public void SetModeText() {
        modeText.text = !Game.SaveData.classicMode ? Local.Localize("ENDLESS MODE") : Local.Localize("CLASSIC MODE");
    }

    private void OnClassicModePressed(bool classic) {
        // Stores the chosen mode in save data, starts loading a run, then saves the game.
        Game.SaveData.classicMode = classic;
        Game.StartLoadingRun();
        Game.SaveGame();
    }

    public void OnPlayPressed() {

        // delay counts up from 0 in Update, so presses during the panel's first second are
        // dropped.
        if (delay < 1f)
            return;

        // Prevents starting a second run while one is already playing.
        if (!Game.isPlaying) {
            Game.StartRun();
            Hide(true);

        }
    }

    private void OnLeaderboardPressed() {

    }

    protected override void Update() {

        // Counting stops at 1 s because only that threshold is checked.
        if (delay < 1f)
            delay += Time.deltaTime;

        base.Update();

        // Keyboard or controller shortcut for Play. Returning here skips the arrow animation for
        // this frame.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetButtonDown("Submit")) {
            if (!this.hidden && !Game.UI.photoShown) {
                OnPlayPressed();
                return;
            }
        }

        // m_timer moves toward the target at 5 units per second, so a 0-to-1 sweep takes 0.2 s.
        // The exact comparison works because MoveTowards lands on the target exactly.
        if (m_timer != m_targetTime) {
            m_timer = Mathf.MoveTowards(m_timer, m_targetTime, Time.deltaTime * 5);
            var leftScale = handScaleCurve.Evaluate(m_timer);
            // The right arrow reads the curve mirrored at 1 − t; for example, t = 0.25 evaluates
            // the left at 0.25 and the right at 0.75, so one arrow grows while the other shrinks.
            var rightScale = handScaleCurve.Evaluate(1f - m_timer);
            // Negative x mirrors the left arrow horizontally, and the same curve value doubles as
            // alpha for each arrow.
            arrowLeft.rectTransform.localScale = new Vector3(-leftScale, leftScale, leftScale);
            arrowRight.rectTransform.localScale = new Vector3(rightScale, rightScale, rightScale);
            arrowLeft.color = arrowLeft.color.SetAlpha(leftScale);
            arrowRight.color = arrowRight.color.SetAlpha(rightScale);

        } else {
            // On arrival the target flips between 0 and 1, so the arrows pulse forever. If the
            // curve's last key time is neither 0 nor 1, only the first leg ends there and every
            // later leg runs between 0 and 1.
            if (m_targetTime == 0f)
                m_targetTime = 1f;
            else
                m_targetTime = 0f;
        }
    }

    private void OnCharacterSelectorClick() {

        // The banner is hidden even when a run is playing and the rest of the handler is skipped.
        AdsService.SharedInstance().HideBanner();
        if (!Game.isPlaying) {
            EventManager.mainScreenEvents.RaiseEvent(EventManager.MainScreenEvent.CharacterSelectionButton);
            Hide(false);
            Game.UI.OpenSelector(false);
            Game.UI.ShowBars(false);
        }
    }

    private void OnSettingsButtonClick() {
        Game.UI.OnSettingsPressed(false);
    }

    private void OnShareButtonClick() {
    }
}
