// Stand-in for the VK plug-in's request and error: what a call asks and what VK answered.
using System;

namespace com.calroRix.VkUnityPlugin
{
	public class VKRequest
	{
		public string url;
		public Action<VKRequest> CallBackFunction;
		public string fullurl;
		public string response;
		public VKError error;
	}

	public class VKError
	{
		public string error_code;
		public string error_msg;
	}
}
