// Stand-in for the VK plug-in's access token, kept in PlayerPrefs between runs.
using Newtonsoft.Json;
using UnityEngine;

namespace com.calroRix.VkUnityPlugin
{
	public class VKToken
	{
		private const string prefsKey = "VkToken";
		public string access_token = string.Empty;
		public long user_id;

		public static VKToken LoadPersistent()
		{
			string saved = PlayerPrefs.GetString(prefsKey);
			return string.IsNullOrEmpty(saved) ? new VKToken() : JsonConvert.DeserializeObject<VKToken>(saved);
		}

		public static bool IsValidToken(VKToken token)
		{
			return token != null && !string.IsNullOrEmpty(token.access_token) && token.user_id != 0;
		}

		internal void SavePersistent()
		{
			PlayerPrefs.SetString(prefsKey, JsonConvert.SerializeObject(this));
		}

		internal static void ResetPersistent()
		{
			PlayerPrefs.DeleteKey(prefsKey);
		}
	}
}
