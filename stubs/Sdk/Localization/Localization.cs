// Stand-in for NGUI's Localization: language is the device language's name (Application.systemLanguage).
using UnityEngine;

public static class Localization
{
    public static string language { get { return Application.systemLanguage.ToString(); } }
}
