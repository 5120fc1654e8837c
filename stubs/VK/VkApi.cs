// Stand-in for the VK plug-in's VkApi: sign-in and API calls, answered by a plain VK account (VkAccount) as VK can't be reached.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace com.calroRix.VkUnityPlugin
{
	public class VkApi : MonoBehaviour
	{
		public static VkApi VkApiInstance;
		public static VKToken CurrentToken;
		public static VkSettings VkSetts = new VkSettings();
		public event Action LoggedIn;
		public event Action LoggedOut;
		private VkAccount _account;

		public VkApi()
		{
			VkApiInstance = this;
			CurrentToken = VKToken.LoadPersistent();
		}

		public static Downloader Downloader
		{
			get { return VkApiInstance.GetComponent<Downloader>(); }
		}

		public bool IsUserLoggedIn
		{
			get { return VKToken.IsValidToken(CurrentToken); }
		}

		private VkAccount account
		{
			get
			{
				if (_account == null)
					_account = new VkAccount();
				return _account;
			}
		}

		public void Login()
		{
			StartCoroutine(signIn());
		}

		// As if the user had signed in on VK's page, which takes at least a frame
		private IEnumerator signIn()
		{
			yield return null;
			// Unlike VK's sign-in, no page or server takes part: the token is two random GUIDs and
			// the user id comes from VkAccount.
			CurrentToken = new VKToken { access_token = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N"), user_id = account.UserId };
			CurrentToken.SavePersistent();
			Debug.Log("VK: signed in as " + CurrentToken.user_id);
			if (LoggedIn != null)
				LoggedIn();
		}

		public void Logout()
		{
			CurrentToken = new VKToken();
			VKToken.ResetPersistent();
			Debug.Log("VK: signed out");
			if (LoggedOut != null)
				LoggedOut();
		}

		public void Call(VKRequest r)
		{
			StartCoroutine(answer(r));
		}

		private IEnumerator answer(VKRequest r)
		{
			yield return null;
			int query = r.url.IndexOf('?');
			string method = query < 0 ? r.url : r.url.Substring(0, query);
			Dictionary<string, string> args = new Dictionary<string, string>();
			if (query >= 0)
			{
				foreach (string pair in r.url.Substring(query + 1).Split('&'))
				{
					int eq = pair.IndexOf('=');
					args[eq < 0 ? pair : pair.Substring(0, eq)] = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				}
			}
			r.fullurl = "https://api.vk.com/method/" + r.url + (query < 0 ? "?" : "&") + "access_token=" + CurrentToken.access_token + "&v=5.27";
			JObject result = IsUserLoggedIn ? account.Answer(method, args) : VkAccount.Error(5, "User authorization failed: no access_token passed.");
			r.response = result.ToString(Formatting.None);
			JToken error = result["error"];
			if (error != null)
				r.error = new VKError { error_code = (string)error["error_code"], error_msg = (string)error["error_msg"] };
			Debug.Log("VK " + method + ": " + r.response);
			if (r.CallBackFunction != null)
				r.CallBackFunction(r);
		}
	}
}
