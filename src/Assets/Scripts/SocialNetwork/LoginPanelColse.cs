using UnityEngine;
using com.calroRix.VkUnityPlugin;

public class LoginPanelColse : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (VkApi.VkApiInstance.IsUserLoggedIn)			
		{
				this.gameObject.SetActive(false);
		}
	
	}
}
