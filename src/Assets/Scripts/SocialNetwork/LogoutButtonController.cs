/*
 * Each click toggles between logging out and logging back in. A logout first shows a guest user in
 * the CurrentUserPanelLogic panel and then calls Logout. The next click calls Login.
 */
using UnityEngine;
using com.calroRix.VkUnityPlugin;
using UnityEngine.UI;

public class LogoutButtonController : MonoBehaviour {

	private Button loginbtn;
	private VkApi vkapi;

	private bool doLogout=true;

	void Start()
	{
		vkapi = VkApi.VkApiInstance;
		loginbtn = gameObject.GetComponent<Button>();
	}

	public void onClick(){
		if (doLogout)
		{
			doLogout = false;
			VKUser dummyUser = new VKUser{photo_200 = string.Empty, first_name = "Гость", last_name = string.Empty};
			FindObjectOfType<CurrentUserPanelLogic>().SetUp(dummyUser);
			VkApi.VkApiInstance.Logout();	
		}
		else
		{
			doLogout = true;
			VkApi.VkApiInstance.Login();	
		}

	}
}
