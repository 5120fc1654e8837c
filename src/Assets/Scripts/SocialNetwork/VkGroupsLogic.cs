/*
 * Drives two group buttons from static membership flags that GroupsButtonLogic sets. If its flag
 * is set, a button opens the group page. Otherwise it sends a groups.join request, and the success
 * callback sets the flag and relabels the button. On error the callback returns and nothing
 * changes. Start and Refresh relabel both buttons from the flags, so the panel shows checks made
 * before or after it exists.
 */
using UnityEngine;
using UnityEngine.UI;
using com.calroRix.VkUnityPlugin;

public class VkGroupsLogic : MonoBehaviour {
	public Button SamyUmnyBnt, VkGamesBnt;
	/// <summary>
	/// Static, so the flags can be set while this panel is inactive and are shared across
	/// instances.
	/// </summary>
	public static bool isSamyUMember=false;
	public static bool isVkGamesMember=false;

	// Use this for initialization
	void Start () {
		if (isSamyUMember)
		{
			SamyUmnyBnt.GetComponentInChildren<Text> ().text = "ОТКРЫТЬ";
		}

		if (isVkGamesMember)
		{
			VkGamesBnt.GetComponentInChildren<Text> ().text = "ОТКРЫТЬ";
		}
	}

	public void OnSuButtonClick()
	{
		// Open SU
		if (isSamyUMember)
		{
			Application.OpenURL("https://vk.com/club69774613");
		}
		else
		{
			VKRequest request = new VKRequest{url = "groups.join?group_id=69774613",
                                             CallBackFunction = OnSUGoupJoined};
			VkApi.VkApiInstance.Call(request);
		}
	}
	
	/// <summary>
	/// Sets the flag only on success, so a failed join leaves the button still offering to join.
	/// </summary>
	public void OnSUGoupJoined(VKRequest r){
		if (r.error != null)
		{
			return;
		}
		isSamyUMember = true;
		SamyUmnyBnt.GetComponentInChildren<Text> ().text = "ОТКРЫТЬ";
	}

	public void Refresh()
	{
		if (isSamyUMember)
		{
			SamyUmnyBnt.GetComponentInChildren<Text> ().text = "ОТКРЫТЬ";
		}
		
		if (isVkGamesMember)
		{
			VkGamesBnt.GetComponentInChildren<Text> ().text = "ОТКРЫТЬ";
		}
	}

	public void OnVkGamesButtonClick()
	{
		// Open VK Games
		if (isVkGamesMember)
		{
			Application.OpenURL("https://vk.com/vkgames");
		}
		else
		{
			VKRequest request = new VKRequest{url = "groups.join?group_id=78616012",
                                             CallBackFunction = OnVkGamesGoupJoined};
			VkApi.VkApiInstance.Call(request);
		}
	}

	public void OnVkGamesGoupJoined(VKRequest r){
		if (r.error != null)
		{
			return;
		}
		isVkGamesMember = true;
		VkGamesBnt.GetComponentInChildren<Text> ().text = "ОТКРЫТЬ";
	}
}
