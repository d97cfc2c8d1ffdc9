/*
 * Left and right buttons cycle a theme index through −1 and each theme. The image shows the random
 * icon for −1 and the theme's icon otherwise. Each change is reported through the onSwitch
 * callback passed to Init, which must run before any button press.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ThemeSelector : MonoBehaviour {
    [SerializeField]
    private Button m_leftButton;

    [SerializeField]
    private Button m_rightButton;

    [SerializeField]
    private Image m_themeImage;

    private Action<int> m_onSwitch;

    private ThemeContainer[] m_themes;

    public Sprite m_randomIcon;

    private int m_currentTheme;

    public void Init(ThemeContainer[] themes, Action<int> onSwitch, int currentTheme) {
        m_onSwitch = onSwitch;
        m_themes = themes;

        m_leftButton.onClick.AddListener(OnLeftButtonPressed);
        m_rightButton.onClick.AddListener(OnRightButtonPressed);

        OnSwitch(currentTheme);
    }

    private void OnSwitch(int theme) {

        theme = Mathf.Clamp(theme, -1, m_themes.Length);
        if (theme == -1) {
            m_themeImage.sprite = m_randomIcon;
        } else {
            m_themeImage.sprite = m_themes[theme].icon;
        }
        
        m_currentTheme = theme;
        m_onSwitch.Invoke(theme);
    }

    private void OnLeftButtonPressed() {
        Game.Sound.Play(Game.Sound.guiButton);
        // Wraps from −1 to the last theme; with 3 themes the order is 0 → −1 → 2.
        m_currentTheme--;
        if (m_currentTheme < -1) {
            m_currentTheme = m_themes.Length - 1;
        }
        OnSwitch(m_currentTheme);
        Game.analytics.LogEvent("Theme_Selector_Event", "Theme_Changed", "", m_currentTheme);
    }

    private void OnRightButtonPressed() {
        Game.Sound.Play(Game.Sound.guiButton);
        m_currentTheme++;
        // Wraps from the last theme back to −1; with 3 themes the order is 2 → −1 → 0.
        if (m_currentTheme >= m_themes.Length) {
            m_currentTheme = -1;
        }
        OnSwitch(m_currentTheme);
        Game.analytics.LogEvent("Theme_Selector_Event", "Theme_Changed", "", m_currentTheme);
    }
}
