/*
 * Wraps SmartLocalization's LanguageManager. init picks a starting language. changeLanguage saves
 * the choice in Storage, switches the manager and retranslates every Text under Main's root. get
 * returns strings with escaped newlines expanded. A Text is looked up by its hierarchy path, so it
 * only changes if a key matching that path exists. init must run first, because get and both
 * changeLanguage overloads use the instance it sets.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;
using System;

public class LM
{
    #region keys
    public static LanguageManager instance;

    /// <summary>
    /// The language now applied; it is null until the first changeLanguage, so that first call
    /// always goes through.
    /// </summary>
    public static SmartCultureInfo currentLanguage;
    /// <summary>
    /// init sets this only when the language came from Storage or matched the system language's
    /// English name, not when it came from the two fallbacks.
    /// </summary>
    public static SmartCultureInfo autoLanguage;

    public static String translateStrings = String.Empty;

	public const string Dialogs_winPercentFalseAnswer = "Dialogs_winPercentFalseAnswer";
	public const string Dialogs_winPercentTrueAnswer = "Dialogs_winPercentTrueAnswer";
	public const string Game_hasNotQuestions = "Game_hasNotQuestions";
	public const string LevelPanel_yourLevel = "LevelPanel_yourLevel";
	public const string ViewersHelp_timerText = "ViewersHelp_timerText";
	public const string LevelStepDialog_moneyText = "LevelStepDialog_moneyText";
	public const string ChangeMoneyToLifeDialog_moneyText = "ChangeMoneyToLifeDialog_moneyText";
	public const string BuyMoneyDialog_moneyText = "BuyMoneyDialog_moneyText";
	public const string BonusWhellPanel_whellCountText = "BonusWhellPanel_whellCountText";
	public const string UserVO_level0 = "UserVO_level0";
	public const string UserVO_level1 = "UserVO_level1";
	public const string UserVO_level2 = "UserVO_level2";
	public const string UserVO_level3 = "UserVO_level3";
	public const string UserVO_level4 = "UserVO_level4";
	public const string UserVO_level5 = "UserVO_level5";
	public const string UserVO_level6 = "UserVO_level6";
	public const string UserVO_level7 = "UserVO_level7";
	public const string UserVO_level8 = "UserVO_level8";
	public const string UserVO_level9 = "UserVO_level9";
    #endregion

    public static void init()
    {
        instance = LanguageManager.Instance;
        SmartCultureInfo langauge = null;
        Debug.LogWarning(Storage.language);
        // The order of preference is: the stored language code, then a supported language whose
        // English name matches the system's, then the library's supported system language, then
        // the first supported language.
        if (Storage.language != String.Empty)
        {
            foreach (SmartCultureInfo l in instance.GetSupportedLanguages())
            {
                if (l.languageCode == Storage.language)
                {
                    autoLanguage = langauge = l;
                    break;
                }
            }
        }

        if (langauge == null)
        {
            foreach (SmartCultureInfo l in instance.GetSupportedLanguages())
            {
                if (l.englishName == instance.GetSystemLanguageEnglishName())
                {
                    autoLanguage = langauge = l;
                    break;
                }
            }
        }

        if (langauge == null)
        {
            langauge = instance.GetSupportedSystemLanguage();
        }
        if (langauge == null)
        {
            // This last resort assumes that at least one language is supported.
            langauge = instance.GetSupportedLanguages()[0];
        }
        changeLanguage(langauge);
    }

    /// <summary>
    /// Only the string overload raises this, passing the English name of the now-current language;
    /// init and the SmartCultureInfo overload do not raise it.
    /// </summary>
    public static event Action<String> LanguageChanged;

    /// <summary>
    /// Does nothing if no supported language has this code. If one does, the event fires even when
    /// that language was already current.
    /// </summary>
    public static void changeLanguage(String shortName)
    {
        foreach (SmartCultureInfo l in instance.GetSupportedLanguages())
        {
            if (l.languageCode == shortName)
            {
                changeLanguage(l);
                if (LanguageChanged != null)
                {
                    LanguageChanged(currentLanguage.englishName);
                }
                break;
            }
        }
    }

    public static void changeLanguage(SmartCultureInfo language)
    {
        // Languages are compared by English name, so choosing the current language again skips
        // saving and retranslation.
        if ((currentLanguage != null) && (language.englishName == currentLanguage.englishName))
        {
            return;
        }
        // Saved so that the next init prefers this language.
        Storage.language = language.languageCode;
        currentLanguage = language;
        instance.ChangeLanguage(currentLanguage);
        // Passing true includes inactive objects, so hidden dialogs are translated as well.
        Text[] ts = Main.instance.root.GetComponentsInChildren<Text>(true);
        for (int i = 0; i < ts.Length; i++)
        {
            translateTextIfExists(ts[i]);
        }
    }

    public static void translateTextIfExists(Text text)
    {
        // The key is the path from Utils.GetGameObjectPath; a Text with no matching key keeps its
        // current text.
        String path = Utils.GetGameObjectPath(text.gameObject);
        LanguageManager lm = LanguageManager.Instance;
        if (lm.HasKey(path))
        {
            text.text = LM.get(path);
        }
    }

    /// <summary>
    /// Does the same as the loop in changeLanguage, but only for the subtree given by the caller,
    /// including inactive children.
    /// </summary>
    public static void translateUI(GameObject ui)
    {
        Text[] ts = ui.GetComponentsInChildren<Text>(true);
        for (int i = 0; i < ts.Length; i++)
        {
            translateTextIfExists(ts[i]);
        }
    }

    public static String get(String key)
    {
        // Replaces the two characters backslash and n in stored text with a real newline.
        return instance.GetTextValue(key).Replace("\\n", "\n");
    }
}
