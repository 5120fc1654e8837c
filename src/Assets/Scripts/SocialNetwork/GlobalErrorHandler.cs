/*
 * GEHInstance is set only in Start and is null before it; an error's code and message go to
 * Notification, which activates its object and shows them.
 */
using com.calroRix.VkUnityPlugin;
using UnityEngine;
using UnityEngine.UI;

/**
 * Показывает пользователю ошибки запросов к ВК.
 * */
public class GlobalErrorHandler : MonoBehaviour {
	public static GlobalErrorHandler GEHInstance = null;
	public Notification notification;

	void Start() {
		GEHInstance = this;
	}

	public void ShowNotificationAboutError(VKRequest r) {
		notification.ShowMessage("Ошибка ВК " + r.error.error_code + ": " + r.error.error_msg);
	}
}

public class Notification : MonoBehaviour {
	public Text text;

	public void ShowMessage(string message) {
		gameObject.SetActive(true);
		text.text = message;
	}
}
