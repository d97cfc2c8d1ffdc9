/*
 * Serializable data for localized strings, plus a ScriptableObject that indexes them. The key is
 * the original text lowercased with all whitespace removed, so "Classic Mode" and "classic  mode"
 * share one key. dict builds the index lazily on first access, and UpdateDictionary rebuilds it
 * from the current list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

[System.Serializable]
public class LocalizationJSON {
    public List<LocalizedString> list;

    public LocalizationJSON(List<LocalizedString> list) {
        this.list = list;
    }
}

[System.Serializable]
public class LocalizedString {
    public string original;

    public List<Translation> translations;

    public bool showTranslations;

    public  void SetDefaults() {
        if (translations.Count == 0) {

        }
    }
}

[System.Serializable]
public class Translation {
	public string text;
	public string lang;
}

public class StringLocalizator : ScriptableObject {

	public List<LocalizedString> list;

    private Dictionary<string, LocalizedString> _dict;

    public Dictionary<string, LocalizedString> dict {
        get {
            if (_dict == null) {
                // Dictionary.Add throws on a duplicate key, so two originals that normalize alike,
                // such as "Play" and "PLAY", make the build fail.
                _dict = new Dictionary<string, LocalizedString>(list.Count);

                foreach (var localizedString in list) {
                    dict.Add(Regex.Replace(localizedString.original.ToLower(), @"\s+", string.Empty), localizedString);
                }
            }

            return _dict;
        }
    }

    public void UpdateDictionary() {
        _dict = new Dictionary<string, LocalizedString>(list.Count);

        foreach (var localizedString in list) {

            var newKey = Regex.Replace(localizedString.original.ToLower(), @"\s+", string.Empty);
            if (newKey.Length > 100) {
                newKey.Remove(100, newKey.Length - 100);
            }

            _dict.Add(newKey, localizedString);
        }

    }
}
