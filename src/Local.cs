/*
 * Translates UI text into the eleven languages listed using a table built from a JSON asset. Init
 * must run before any Localize call. It collects every non-numeric Text in the scene with its
 * current string as the source, builds the lookup table and picks the language. Localize turns a
 * string into a key by lower-casing it and removing whitespace, then returns the matching
 * translation or falls back to the input. SwitchLang cycles through the languages, retranslates
 * the collected texts and saves the choice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

public class Local : MonoBehaviour {
    /// <summary>
    /// Localize matches translations on the member name through lang.ToString(), so these names
    /// must equal the language codes in the JSON.
    /// </summary>
    public enum Language {
        en,
        es,
        fr,
        ru,
        zhHans, 
        zhHant,
        ko,
        ja,
        pt,
        de,
        it
    }

    public Language debugLang;

    public static Language currentLang { get; set; }

    /// <summary>
    /// Keeps the string a Text had at Init, so each retranslation starts from the source text
    /// rather than from an earlier translation.
    /// </summary>
    private class StringBinding {
        public Text text;
        public string original;

        public void Translate(Language lang) { 
            text.text = Local.Localize(original);
        }
    }

    static Local main;

    public TextAsset jsonData;
    private StringLocalizator local;

    static List<StringBinding> allTexts;
    static ZALTANO.ZALTANOPanel[] panels;

    public bool debug;

    void Update() {
        if (Input.GetKeyDown(KeyCode.L)) {
            SwitchLang();
        }
    }

    /// <summary>
    /// Every case overwrites the starting value; languages without a case fall back to English.
    /// </summary>
    public static Language GetSystemLanguage() {
        Language lang = currentLang;
        switch (Application.systemLanguage) {
			
            case SystemLanguage.German:
                lang = Language.de;
                break;

            case SystemLanguage.English:
                lang = Language.en;
                break;

            case SystemLanguage.French:
                lang = Language.fr;
                break;

            case SystemLanguage.Dutch:
                lang = Language.de;
                break;

            case SystemLanguage.Italian:
                lang = Language.it;
                break;

            case SystemLanguage.Japanese:
                lang = Language.ja;
                break;

            case SystemLanguage.Korean:
                lang = Language.ko;
                break;

            case SystemLanguage.Portuguese:
                lang = Language.pt;
                break;

			case SystemLanguage.Russian:
				lang = Language.ru;
                break;
	           
			case SystemLanguage.Spanish:
				lang = Language.es;
                break;
	    
            case SystemLanguage.Ukrainian:
                lang = Language.ru;
                break;

            case SystemLanguage.ChineseSimplified:
                lang = Language.zhHans;
                break;

            case SystemLanguage.ChineseTraditional:
                lang = Language.zhHant;
                break;
            case SystemLanguage.Chinese:
                lang = Language.zhHant; break;    

            case SystemLanguage.Unknown:
                lang = Language.en;
                break;

            default:
                lang = Language.en;
                break;
        }
        return lang;
    }

    public void Init()
    {

        panels = FindObjectsOfType<ZALTANO.ZALTANOPanel>() ;

        Text[] objects = FindObjectsOfType<Text>();

        allTexts = new List<StringBinding>(objects.Length);

        for (int i = 0; i < objects.Length; i++) {
            float d = 0;
            // Numeric strings are skipped, so they are never looked up or replaced.
            if (!float.TryParse(objects[i].text, out d)) { 
                allTexts.Add(new StringBinding() { original = objects[i].text, text = objects[i] });
            }
        }

     
        // The static Localize and LocalizeAll methods read main, so calling them before Init
        // throws a null reference.
        main = this;

        if (local == null) {

            LocalizationJSON loc = JsonUtility.FromJson<LocalizationJSON>(jsonData.ToString());

            if (local == null) {
                local = ScriptableObject.CreateInstance<StringLocalizator>();
            }

            // The parsed list is copied in and UpdateDictionary is called before Localize reads
            // local.dict.
            local.list = loc.list;
            local.UpdateDictionary();
        }



        // Outside debug, the device language can still be replaced by a Chinese variant reported
        // by Localization.language.
        if (debug) currentLang = debugLang;
        else {
            currentLang = GetSystemLanguage();

            if (Localization.language == "ChineseSimplified")
                currentLang = Language.zhHans;

            if (Localization.language == "ChineseTraditional")
                currentLang = Language.zhHant;
        }

    }

	/// <summary>
	/// Example: 3725 seconds gives "1 H 2 M 5 S" in English and "1 : 2 : 5" in the default format,
	/// with no zero padding. Under an hour the hours are dropped; under a minute only seconds
	/// remain.
	/// </summary>
	public static string LocalizedTime(int seconds)
	{
		switch (currentLang) {
		case Language.ru:
			if (seconds >= 60 * 60) {
				return string.Format ("{0:0} ЧAС {1:0} MИН {2:0} СЕК", seconds / 3600, seconds/60%60, seconds % 60);
			}

			if (seconds >= 60) {
				return string.Format ("{0:0} MИН {1:0} СЕК", seconds / 60 % 60, seconds % 60);
			}

				return string.Format ("{0} СЕК", seconds);

		
	
		case Language.en:
			if (seconds >= 60 * 60) {
				return string.Format ("{0:0} H {1:0} M {2:0} S", seconds / 3600, seconds/60%60, seconds % 60);
			}
			if (seconds >= 60) {
				return string.Format ("{0:0} M {1:0} S", seconds / 60 % 60, seconds % 60);
			}

			return string.Format ("{0} S", seconds);
		default:
			if (seconds >= 60 * 60) {
				return string.Format ("{0:0} : {1:0} : {2:0}", seconds / 3600, seconds/60%60, seconds % 60);
			}
			if (seconds >= 60) {
				return string.Format ("{0:0} : {1:0}", seconds / 60 % 60, seconds % 60);
			}

			return string.Format ("{0}", seconds);
		}

	}

    public static void SwitchLang() {

        Array langs = System.Enum.GetValues(typeof(Language));

        // Moves to the next enum value by number and wraps from the last back to the first, for
        // example from it to en.
        if ((int)currentLang < langs.Length - 1)
            currentLang = (Language)(((int)currentLang) + 1);
        else currentLang = (Language)langs.GetValue(0);


        LocalizeAll();

        Game.SaveData.lang = currentLang;
        Game.SaveGame();
    }

    public static string Localize(string original) {
        return Localize(original, currentLang);
    }

    public static string Localize(string original, bool uppercase) { 
        return Localize(original, currentLang, uppercase);
    }

    public static void LocalizeAll()
    {
        // While this component is disabled, nothing is retranslated and Localize returns its input
        // unchanged.
        if (!main.enabled) return;
        foreach (StringBinding b in allTexts){ 
            b.Translate(currentLang);
        }
    }

    public static string Localize(string original, Language lang, bool uppercase = true)
    {
        if (!main.enabled) return original;
        Dictionary<string, LocalizedString> dict = main.local.dict;

        // Example: "Game  Over" becomes the key "gameover".
        string key = Regex.Replace(original.ToLower(), @"\s+", string.Empty); 
        if (dict.ContainsKey(key)) {

            Translation t = dict[key].translations.Find(tr => tr.lang == lang.ToString());
            if (t != null) { 
                return uppercase ? t.text.ToUpper() : t.text;
            } else 
                if(main.debug)
                Debug.LogWarning(string.Format("String \"{0}\" does not have translation for language: {1}. Check localizator.", dict[key].original, lang));

        } else {
            if(main.debug)
            Debug.LogWarning(string.Format("String \"{0}\" is not specified. Check localizator.", key));
        }

        // Missing keys or translations fall back to the original text, upper-cased by default;
        // warnings are logged only in debug.
        return uppercase ? original.ToUpper() : original;
    }
}
