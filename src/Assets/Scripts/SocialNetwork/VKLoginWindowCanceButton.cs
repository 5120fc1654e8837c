/*
 * Hides the grandparent object of this button and shows the compass again.
 */
using UnityEngine;

public class VKLoginWindowCanceButton : MonoBehaviour {

	public void CloseWindow(){
		transform.parent.parent.gameObject.SetActive (false);
		Main.instance.compass.gameObject.SetActive (true);
	}
}
