/*
 * Opens the groups panel and checks whether the user belongs to two VK groups, logging in first if
 * needed. OnClick clears both static flags in VkGroupsLogic, then either calls GroupsCheck
 * directly or subscribes AferLogin to LoggedIn and starts a login. AferLogin unsubscribes and
 * polls every frame until an access token exists. GroupsCheck sends two isMember requests and
 * shows the panel without waiting for the replies. Each reply sets its matching flag and refreshes
 * the panel.
 */
using UnityEngine;
using System.Collections;
using com.calroRix.VkUnityPlugin;

public class GroupsButtonLogic : MonoBehaviour {

	public GameObject GroupsPanel;

	public string[] requestStrings = { "groups.isMember?group_id=69774613", "groups.isMember?group_id=78616012", "users.isAppUser" };

	public void GroupsCheck(){
	    var request = new VKRequest{url = requestStrings[0],
                                  CallBackFunction = OnGotGroupInfo};
	    var request2 = new VKRequest{url = requestStrings[1],
                                  CallBackFunction = OnGotGroupInfo};
		VkApi.VkApiInstance.Call(request);
	    VkApi.VkApiInstance.Call(request2);
	    GroupsPanel.SetActive(true);
	    Main.instance.compass.gameObject.SetActive(false);
	}
	public void OnClick(){
		VkGroupsLogic.isSamyUMember = false;
		VkGroupsLogic.isVkGamesMember = false;
		if (VkApi.VkApiInstance.IsUserLoggedIn)
		{
			GroupsCheck();
		}
		else
		{
			VkApi.VkApiInstance.LoggedIn += AferLogin;
			VkApi.VkApiInstance.Login();
		}
	}
	void OnGotGroupInfo(VKRequest r){

		if (r.error != null)
		{
			return;
		}

		// Both requests share this handler, so the group id in the full url tells which flag the
		// reply belongs to.
		if (r.response.Contains("\"response\":1") && r.fullurl.Contains("69774613"))
		{

			VkGroupsLogic.isSamyUMember = true;
		}

		if (r.response.Contains("\"response\":1") && r.fullurl.Contains("78616012"))
		{

			VkGroupsLogic.isVkGamesMember = true;
		}

		GroupsPanel.GetComponent<VkGroupsLogic>().Refresh();
	}
	void AferLogin()
	{
		VkApi.VkApiInstance.LoggedIn -= AferLogin;
		StartCoroutine(WaitAndContinue());
	}
	IEnumerator WaitAndContinue()
	{
		while (string.IsNullOrEmpty(VkApi.CurrentToken.access_token))
		{
			yield return null;
		}
		GroupsCheck();
	}
}
