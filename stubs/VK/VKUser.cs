// Stand-in for the VK plug-in's user: the fields the game shows, read from VK's JSON as MiniJSON gives it.
using System;
using System.Collections.Generic;

namespace com.calroRix.VkUnityPlugin
{
	public class VKUser
	{
		public long id;
		public string first_name;
		public string last_name;
		public string photo_200;

		public static VKUser Deserialize(object user)
		{
			Dictionary<string, object> fields = (Dictionary<string, object>)user;
			return new VKUser
			{
				id = Convert.ToInt64(fields["id"]),
				first_name = field(fields, "first_name"),
				last_name = field(fields, "last_name"),
				photo_200 = field(fields, "photo_200")
			};
		}

		private static string field(Dictionary<string, object> fields, string name)
		{
			object value;
			return fields.TryGetValue(name, out value) ? (string)value : null;
		}
	}
}
