// Stand-in for the VK plug-in's Downloader: a WWW fetched in a coroutine, then handed to the callback.
using System;
using System.Collections;
using UnityEngine;

namespace com.calroRix.VkUnityPlugin
{
	public class Downloader : MonoBehaviour
	{
		public void download(string url, Action<WWW, object[]> callback, object[] args = null)
		{
			StartCoroutine(load(url, callback, args));
		}

		private IEnumerator load(string url, Action<WWW, object[]> callback, object[] args)
		{
			WWW www = new WWW(url);
			yield return www;
			if (callback != null)
				callback(www, args);
		}
	}
}
