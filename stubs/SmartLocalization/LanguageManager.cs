// Stand-in for the Smart Localization plug-in: the game's languages and their texts, read from
// Resources/Languages.json (a list of languages, the first the default, each with its texts by key).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;
		public string englishName;
		public Dictionary<string, string> texts;
	}

	public class LanguageManager
	{
		private static LanguageManager instance;
		private readonly List<SmartCultureInfo> languages;
		private SmartCultureInfo current;

		private LanguageManager()
		{
			languages = JsonConvert.DeserializeObject<List<SmartCultureInfo>>(((TextAsset)Resources.Load("Languages")).text);
			current = languages[0];
		}

		public static LanguageManager Instance
		{
			get { return instance ?? (instance = new LanguageManager()); }
		}

		public List<SmartCultureInfo> GetSupportedLanguages()
		{
			return languages;
		}

		public string GetSystemLanguageEnglishName()
		{
			return Application.systemLanguage.ToString();
		}

		public SmartCultureInfo GetSupportedSystemLanguage()
		{
			return languages.FirstOrDefault(l => l.englishName == GetSystemLanguageEnglishName());
		}

		public void ChangeLanguage(SmartCultureInfo language)
		{
			current = language;
		}

		public bool HasKey(string key)
		{
			return current.texts.ContainsKey(key);
		}

		public string GetTextValue(string key)
		{
			string text;
			return current.texts.TryGetValue(key, out text) ? text : null;
		}
	}
}
