/*
 * Shows and hides a dialog GameObject, running the callback given to show when the dialog is
 * closed.
 */
using UnityEngine;

public class Dialog
{
	public GameObject dialog;
	private Callback.Simple onCloseCallback;

	public Dialog (GameObject dialog)
	{
		this.dialog = dialog;
	}
	
	public void show(Callback.Simple onCloseCallback = null) {
		this.onCloseCallback = onCloseCallback;
		dialog.SetActive (true);
	}
	
	/// <summary>
	/// Pass false to hide without running the callback.
	/// </summary>
	public void close(bool doCloseCallback = true) {
		dialog.SetActive (false);
		if (onCloseCallback != null && doCloseCallback) {
			onCloseCallback ();	
		}
	}
	
	public bool isShow() {
		return dialog.activeSelf;
	}
}
