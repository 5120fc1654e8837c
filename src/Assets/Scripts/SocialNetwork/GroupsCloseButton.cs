/*
 * Hides this button's parent panel and shows the compass again.
 */
using UnityEngine;

public class GroupsCloseButton : MonoBehaviour {

	public void CloseWindow(){
		transform.parent.gameObject.SetActive (false);
		Main.instance.compass.gameObject.SetActive (true);
	}
}
