/*
 * Shows and drives the VK part of the UI. Start subscribes to user changes, logout, login and
 * language changes, then waits for a current language and calls OnlineChieck. OnlineChieck pings a
 * fixed URL and, on success, runs InitVk while the static isInitialized is false. With a valid
 * stored token, InitVk runs one execute call; its reply stores needbonus, shows the user panel and
 * loads progress from the game server into Main.instance.userVO. When needbonus is empty, a
 * one-time bonus of 500 money is granted after a storage.set call.
 */
using System;
using UnityEngine;
using com.calroRix.VkUnityPlugin;
using System.Collections;
using System.Collections.Generic;

public class VkMainController : MonoBehaviour {
    public static bool isInitialized = false;
    public GameObject VkLoginPanel;
    public GameObject CurrentUserPanel;
    public GameObject VkGourpsButton;
    public GameObject InviteFriendsButton;
    /// <summary>
    /// This is matched with string.Contains against the current language's English name, so any
    /// substring of this space-separated list counts as a match.
    /// </summary>
    public string vkLanguages = "Russian Ukrainian";

	private static Action bz;

	/// <summary>
	/// This VK execute script reads the needbonus storage key and the first users.get entry with
	/// photo_200, and returns both in one response that IsUserCheckRespose parses.
	/// </summary>
	private readonly string executeParams = "var needbonus=API.storage.get({\"key\":\"needbonus\"});var myinfo = API.users.get({\"fields\":\"photo_200\"})[0];return {\"myinfo\": myinfo,\"needbonus\":needbonus};";
	/**
	 * Метод позволяет проверить связь с сервером, и если успешно, 
	 * отобразить интерфейс соц. сети.
	 * 
	 * */
	public void OnlineChieck(){
		string url = "http://www.google-analytics.com/__utm.gif";
		Action<WWW, object[]> onOnlineChecked = (www,objects)=>{
			// Without a network reply, the VK UI stays as it is and nothing is initialized.
			if(www.error != null)
				return;
			
			// isInitialized is set in IsUserCheckRespose and cleared on LoggedOut, so the token
			// check runs again only after a logout.
			if(!isInitialized)
				InitVk();
			if(vkLanguages.Contains(LM.currentLanguage.englishName))
				EnableVkUI();
		};
		VkApi.Downloader.download(url,onOnlineChecked,new object[0]);
	}
	private bool finishedUpdatingAchivements = true;

	void Start()
	{
		// While the user is logged in, every user change pushes money, life, openedLevel and
		// openingLevel to the game server.
		UserVO.onChange += delegate(UserVO vo)
		{
			if (VkApi.VkApiInstance.IsUserLoggedIn)
			{
				string url = "http://game-server.example/app.php?method=put&viewer_id=" + VkApi.CurrentToken.user_id + "&money="+vo.money+
					"&life="+vo.life+"&ur="+vo.openedLevel+"&ur_2="+vo.openingLevel;
				Action<WWW,object[]> res = (www, data) =>
				{
					if (www.error != null)
					{
						finishedUpdatingAchivements = true;
					}
				};
				VkApi.Downloader.download(url,res,null);
			}
		};
		
		
		VkApi.VkApiInstance.LoggedOut += () =>
		{
			isInitialized = false;
		};

		VkApi.VkApiInstance.LoggedIn += () =>
		{
			OnlineChieck ();
		};
		
		LM.LanguageChanged += (string lang) =>
		{
			if (vkLanguages.Contains(lang))
				OnlineChieck();
			else
			{
				HideUI();
			}
		};
		StartCoroutine(CheckLanguage());
	}
	
	private IEnumerator CheckLanguage()
	{
		// Waits one frame at a time until LM has a current language, because the VK check needs
		// its English name.
		while (LM.currentLanguage == null)
		{
			yield return null;
		}

		if (vkLanguages.Contains(LM.currentLanguage.englishName))
			OnlineChieck();
	}

	private void GetVKUserAchevements()
	{
		StartCoroutine(_GetVKUserAchevements());
	}
	
	private IEnumerator _GetVKUserAchevements()
	{
		WWW www = new WWW("http://game-server.example/app.php?method=login&viewer_id=" + VkApi.CurrentToken.user_id);
            yield return www;
            if(www.error == null){
                try{
					// The reply must have a list under response whose first element holds string
					// values for money, life, ur and ur_2. Any cast or parse failure lands in the
					// catch, and fields assigned before the failure keep their new values.
					Dictionary<string,object> dict = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
					List<object> resp = (List<object>)dict["response"];
					Dictionary<string,object> data = (Dictionary<string,object>)resp[0];
					Main.instance.userVO.money = int.Parse((string)data["money"]);
					Main.instance.userVO.life = int.Parse((string)data["life"]);
					Main.instance.userVO.openedLevel = int.Parse((string)data["ur"]);
					Main.instance.userVO.openingLevel = int.Parse((string)data["ur_2"]);
					// Empty means the storage key was never set, so the bonus path runs;
					// OnSetGotBonusVar calls change itself after adding the money.
					if (string.IsNullOrEmpty(needbonus))
					{
						SetGotBonusVar();
					}
					else
					{
						Main.instance.userVO.change();
					}
                }catch{
                    Debug.Log("Bad data from server");
                }
            }
	}
	
	void SetGotBonusVar(){
		var request = new VKRequest{url = "storage.set?key=needbonus&value=1&global=0",
			CallBackFunction = OnSetGotBonusVar};
		VkApi.VkApiInstance.Call(request);
	}

	private void OnSetGotBonusVar(VKRequest r)
	{
		if (r.error != null)
		{
			return;
		}
		// Money is added only after storage.set succeeds, so the key is marked before the bonus is
		// paid.
		Main.instance.userVO.money += 500;
		Main.instance.userVO.change();
	}
	
	public void EnableVkUI(){
		if(vkLanguages.Contains(LM.currentLanguage.englishName)){
			CurrentUserPanel.SetActive(true);
			VkGourpsButton.SetActive(true);
			InviteFriendsButton.SetActive(true);
		}
	}
	
	public void HideUI(){
		VkGourpsButton.SetActive(false);
		InviteFriendsButton.SetActive(false);
		CurrentUserPanel.SetActive(false);
	}
	/// <summary>
	/// The default of "1" means no bonus is given unless IsUserCheckRespose stores an empty value.
	/// </summary>
	private string needbonus = "1";
	void IsUserCheckRespose(VKRequest r){
		// A failed check of the stored token logs the user out and shows the login panel.
		if (r.error != null) {
			Debug.LogError (r.error.error_msg);
			 VkApi.VkApiInstance.Logout();
			VkLoginPanel.SetActive ( true);
			Main.instance.compass.gameObject.SetActive(false);
		} else {
			var result = (Dictionary<string, object>)MiniJSON.Json.Deserialize(r.response);
			Dictionary<string,object> data = (Dictionary<string,object>)result["response"];
			needbonus = (string)data["needbonus"];
			// needbonus is stored first, because the coroutine reads it once its download
			// finishes.
			GetVKUserAchevements();
			isInitialized = true;
			VKUser user = VKUser.Deserialize (data ["myinfo"]);
			VkLoginPanel.SetActive (false);
			CurrentUserPanel.SetActive (true);
			CurrentUserPanel.GetComponent<CurrentUserPanelLogic> ().SetUp (user);
		}
	}

    void InitVk()
    {
	    VkGourpsButton.SetActive (true);
	    InviteFriendsButton.SetActive (true);
	    // Without a valid persisted token there is nothing to check, so the login panel is shown
	    // instead of making the call.
	    if (VKToken.IsValidToken(VKToken.LoadPersistent())) {
		    var request = new VKRequest {
			    url =
				    "execute?code="+executeParams ,
			    CallBackFunction = IsUserCheckRespose
		    };
		    VkApi.VkApiInstance.Call (request);
	    } else {
		    VkLoginPanel.SetActive (true);
		    Main.instance.compass.gameObject.SetActive (false);
	    }
    }
}
