using System.Collections.Generic;
using Assets.scripts;
using com.calroRix.VkUnityPlugin;
using UnityEngine;
using UnityEngine.UI;

/**
 * Карточка друга в окне приглашений: показывает фото друга
 * и отправляет ему приглашение в игру.
 * */
public class FriendManager : MonoBehaviour {
	public Image i;
	// все загруженные фото друзей, чтобы FriendPanelManager мог их освободить
	public static List<VkFriedImage> fImages = new List<VkFriedImage>();

	private VKUser _friend;

	public VKUser friend {
		get { return _friend; }
		set {
			_friend = value;
			if (value == null) {
				gameObject.SetActive(false);
				return;
			}
			gameObject.SetActive(true);
			if (!string.IsNullOrEmpty(value.photo_200))
				VkApi.Downloader.download(value.photo_200, OnPhotoLoaded, new object[] { value });
		}
	}

	private void OnPhotoLoaded(WWW www, object[] args) {
		// пока фото грузилось, карточка могла перейти к другому другу
		if (www.error != null || args[0] != _friend)
			return;
		Sprite photo = Sprite.Create(www.texture, new Rect(0, 0, 200, 200), new Vector2(0.5f, 0.5f));
		fImages.Add(new VkFriedImage { Img = photo });
		i.sprite = photo;
	}

	public virtual void Invite() {
	}

	public virtual void OnAppSendRequest(VKRequest r) {
		if (r.error != null)
			GlobalErrorHandler.GEHInstance.ShowNotificationAboutError(r);
	}
}

namespace Assets.scripts {
	public class VkFriedImage {
		public Sprite Img;
	}
}
