/*
 * Starts a VK login on click and hides the compass every frame while this object is active.
 */
using UnityEngine;
using com.calroRix.VkUnityPlugin;
using UnityEngine.UI;

public class LoginButtonController : MonoBehaviour {

	private Button loginbtn;

    void Update()
    {
        Main.instance.compass.gameObject.SetActive(false);
    }

	public void onLogin(){
		VkApi.VkApiInstance.Login();
	}
}
