/*
 * Opens the friend invite dialog once the VK user is logged in, hiding the compass and filling the
 * friend cards. If the user is not logged in, it starts a login and opens the dialog from a
 * one-shot LoggedIn handler.
 */
using UnityEngine;
using com.calroRix.VkUnityPlugin;

public class InviteButton : MonoBehaviour {
    public Transform FriendsInviteDialog;

    public void OpenFriendsWindow() {
		if (VkApi.VkApiInstance.IsUserLoggedIn)
		{
			Main.instance.compass.gameObject.SetActive(false);
			FriendsInviteDialog.gameObject.SetActive(true);
			FriendsInviteDialog.GetComponentInChildren<FriendPanelManager>().PopulateCards();
		}
		else
		{
			VkApi.VkApiInstance.LoggedIn += this.OnLoggedIn;
			VkApi.VkApiInstance.Login();

		}
    }
	private void OnLoggedIn()
	{
		// Unsubscribe first so that a later login does not reopen the dialog.
		VkApi.VkApiInstance.LoggedIn -= this.OnLoggedIn;
		Main.instance.compass.gameObject.SetActive(false);
		FriendsInviteDialog.gameObject.SetActive(true);
		FriendsInviteDialog.GetComponentInChildren<FriendPanelManager>().PopulateCards();
	}
}
