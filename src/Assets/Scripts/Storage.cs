/*
 * Keeps app data in Unity PlayerPrefs in two key groups. Settings use keys prefixed "SETTINGS."
 * and live in public static fields that load and save copy from and to PlayerPrefs. Player
 * progress uses keys prefixed "UserVO." and is copied straight into and out of a UserVO instance.
 * Booleans are stored as 1 or 0, and dates as their tick count written as a string. Every key has
 * a default, so a first run with empty storage gets starting values.
 */
using UnityEngine;
using System;

public class Storage
{
	/// <summary>
	/// Prefixes keep the user-progress keys apart from the settings keys below. Changing any key
	/// string makes earlier saved values unreachable.
	/// </summary>
	private static string USER_VO_NAME = "UserVO.";
	private static string STORAGE_MONEY = USER_VO_NAME + "STORAGE_MONEY";
	private static string STORAGE_LIFE = USER_VO_NAME + "STORAGE_LIFE";
	private static string STORAGE_LEVEL = USER_VO_NAME + "STORAGE_LEVEL";
	private static string STORAGE_BONUS_WHELL_COUNT = USER_VO_NAME + "STORAGE_BONUS_WHELL_COUNT";
	private static string STORAGE_IS_FIRST_BONUS_WHELL_RUN = USER_VO_NAME + "STORAGE_IS_FIRST_BONUS_WHELL_RUN";
	private static string STORAGE_START_LIFE_TIME = USER_VO_NAME + "STORAGE_START_LIFE_TIME";
	private static string STORAGE_HOUR_BONUS_TIME = USER_VO_NAME + "STORAGE_HOUR_BONUS_TIME";
	private static string STORAGE_HOUR_BONUS_MONEY = USER_VO_NAME + "STORAGE_HOUR_BONUS_MONEY";
	private static string STORAGE_OPENED_LEVEL = USER_VO_NAME + "STORAGE_OPENED_LEVEL";
	private static string STORAGE_OPENING_LEVEL = USER_VO_NAME + "STORAGE_OPENING_LEVEL";
	private static string STORAGE_START_AUTO_OPEN_LEVEL_TIME = USER_VO_NAME + "STORAGE_START_AUTO_OPEN_LEVEL_TIME";
	private static string STORAGE_HAS_SMART_BONUS = USER_VO_NAME + "STORAGE_HAS_SMART_BONUS";
	private static string STORAGE_HAS_REMOVE_AD = USER_VO_NAME + "STORAGE_HAS_REMOVE_AD";
	private static string STORAGE_HAS_MULT_TWO = USER_VO_NAME + "STORAGE_HAS_MULT_TWO";

	private static string SETTINGS = "SETTINGS.";
	private static string SETTINGS_IS_RATE = SETTINGS + "IS_RATE";
	private static string SETTINGS_VIBRO_ON = SETTINGS + "VIBRO_ON";
	private static string SETTINGS_SOUND_ON = SETTINGS + "SOUND_ON";
	private static string SETTINGS_QUESTION_INDEX = SETTINGS + "QUESTION_INDEX";
	private static string SETTINGS_LANGUAGE = SETTINGS + "SETTINGS_LANGUAGE";
	
	public static bool isRate = false;
	
	public static bool vibroOn = true;
	
	public static bool soundOn = true;
	
	public static int questionIndex = 0;

	public static string language = string.Empty;
	
	public static void load () {
		// A boolean reads as true only when the stored int is exactly 1. Vibration and sound
		// default to on, rating to not done.
		isRate = PlayerPrefs.GetInt (SETTINGS_IS_RATE, 0) == 1;
		vibroOn = PlayerPrefs.GetInt (SETTINGS_VIBRO_ON, 1) == 1;
		soundOn = PlayerPrefs.GetInt (SETTINGS_SOUND_ON, 1) == 1;
		questionIndex = PlayerPrefs.GetInt (SETTINGS_QUESTION_INDEX, 0);
		language = PlayerPrefs.GetString (SETTINGS_LANGUAGE, string.Empty);
	}
	
	public static void save () {
		PlayerPrefs.SetInt (SETTINGS_IS_RATE, isRate ? 1 : 0);
		PlayerPrefs.SetInt (SETTINGS_VIBRO_ON, vibroOn ? 1 : 0);
		PlayerPrefs.SetInt (SETTINGS_SOUND_ON, soundOn ? 1 : 0);
		PlayerPrefs.SetInt (SETTINGS_QUESTION_INDEX, questionIndex);
		PlayerPrefs.SetString (SETTINGS_LANGUAGE, language);
	}
	
	public static void loadUserFromStorage (UserVO userVO) {
		// Defaults for a fresh player are 500 money, 85 lives, level 1, 2 wheel spins and 30
		// hour-bonus money.
		userVO.money = PlayerPrefs.GetInt (STORAGE_MONEY, 500);
		userVO.life = PlayerPrefs.GetInt (STORAGE_LIFE, 85);
		userVO.level = PlayerPrefs.GetInt (STORAGE_LEVEL, 1);
		userVO.bonusWhellCount = PlayerPrefs.GetInt (STORAGE_BONUS_WHELL_COUNT, 2);
		var storageStartLifeTime = PlayerPrefs.GetString (STORAGE_START_LIFE_TIME, string.Empty);
		// A stored tick string is turned back into a DateTime, and long.Parse throws if the text
		// is not a number. With no stored value the time starts at the current local time.
		if (storageStartLifeTime != string.Empty) {
			userVO.startLifeTime = new DateTime (long.Parse (storageStartLifeTime));
		} else {
			userVO.startLifeTime = DateTime.Now;
		}
		var storageHourBonusTime = PlayerPrefs.GetString (STORAGE_HOUR_BONUS_TIME, string.Empty);
		if (storageHourBonusTime != string.Empty) {
			userVO.hourBonusTime = new DateTime (long.Parse (storageHourBonusTime));
		} else {
			// With no stored value the hour-bonus time is placed eight hours before now instead of
			// at now.
			userVO.hourBonusTime = DateTime.Now.AddHours (-8);
		}
		userVO.hourBonusMoney = PlayerPrefs.GetInt (STORAGE_HOUR_BONUS_MONEY, 30);
		
		userVO.openedLevel = PlayerPrefs.GetInt (STORAGE_OPENED_LEVEL, 0);
		userVO.openingLevel = PlayerPrefs.GetInt (STORAGE_OPENING_LEVEL, 0);
		var storageStartAutoOpenLevelTime = PlayerPrefs.GetString (STORAGE_START_AUTO_OPEN_LEVEL_TIME, string.Empty);
		if (storageStartAutoOpenLevelTime != string.Empty) {
			userVO.startAutoOpenLevelTime = new DateTime (long.Parse (storageStartAutoOpenLevelTime));
		} else {
			userVO.startAutoOpenLevelTime = DateTime.Now;
		}
		
		userVO.isFirstBonusWhellRun = PlayerPrefs.GetInt (STORAGE_IS_FIRST_BONUS_WHELL_RUN, 1) == 1;
		// change is called after the progress fields and timestamps are set. changeBuyContent is
		// called only after the three purchase flags below are loaded.
		userVO.change ();

		userVO.hasSmartBonus = PlayerPrefs.GetInt (STORAGE_HAS_SMART_BONUS, 0) == 1;
		userVO.hasRemoveAd = PlayerPrefs.GetInt (STORAGE_HAS_REMOVE_AD, 0) == 1;
		userVO.hasMultTwo = PlayerPrefs.GetInt (STORAGE_HAS_MULT_TWO, 0) == 1;
		userVO.changeBuyContent ();
	}
	
	/// <summary>
	/// Writes each field that loadUserFromStorage reads, under the same keys. Dates are written as
	/// Ticks strings, which the load side parses back with long.Parse.
	/// </summary>
	public static void saveUserToStorage (UserVO userVO) {
		PlayerPrefs.SetInt (STORAGE_MONEY, userVO.money);
		PlayerPrefs.SetInt (STORAGE_LIFE, userVO.life);
		PlayerPrefs.SetInt (STORAGE_LEVEL, userVO.level);
		PlayerPrefs.SetInt (STORAGE_BONUS_WHELL_COUNT, userVO.bonusWhellCount);
		PlayerPrefs.SetInt (STORAGE_IS_FIRST_BONUS_WHELL_RUN, userVO.isFirstBonusWhellRun ? 1 : 0);
		PlayerPrefs.SetString (STORAGE_START_LIFE_TIME, userVO.startLifeTime.Ticks.ToString ());
		PlayerPrefs.SetString (STORAGE_HOUR_BONUS_TIME, userVO.hourBonusTime.Ticks.ToString ());
		PlayerPrefs.SetInt (STORAGE_HOUR_BONUS_MONEY, userVO.hourBonusMoney);
		PlayerPrefs.SetInt (STORAGE_OPENED_LEVEL, userVO.openedLevel);
		PlayerPrefs.SetInt (STORAGE_OPENING_LEVEL, userVO.openingLevel);
		PlayerPrefs.SetString (STORAGE_START_AUTO_OPEN_LEVEL_TIME, userVO.startAutoOpenLevelTime.Ticks.ToString ());
		PlayerPrefs.SetInt (STORAGE_HAS_SMART_BONUS, userVO.hasSmartBonus ? 1 : 0);
		PlayerPrefs.SetInt (STORAGE_HAS_REMOVE_AD, userVO.hasRemoveAd ? 1 : 0);
		PlayerPrefs.SetInt (STORAGE_HAS_MULT_TWO, userVO.hasMultTwo ? 1 : 0);
		
		Debug.Log ("saveUserToStorage");
	}
}
