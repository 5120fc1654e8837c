// Stand-in for the VK plug-in's MiniJSON (and the global MiniJSON beside it): Newtonsoft parses, the result is turned into MiniJSON's plain objects.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.calroRix.VkUnityPlugin.MiniJSON
{
	public static class Json
	{
		// Dictionary<string, object>, List<object>, string, long, double, bool or null; null for text that isn't JSON
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				JsonTextReader reader = new JsonTextReader(new StringReader(json));
				reader.DateParseHandling = DateParseHandling.None;
				return convert(JToken.ReadFrom(reader));
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object convert(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JProperty property in ((JObject)token).Properties())
						dict[property.Name] = convert(property.Value);
					return dict;
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach (JToken item in (JArray)token)
						list.Add(convert(item));
					return list;
				case JTokenType.Integer:
					return (long)token;
				case JTokenType.Float:
					return (double)token;
				case JTokenType.Boolean:
					return (bool)token;
				case JTokenType.Null:
					return null;
				default:
					return (string)token;
			}
		}
	}
}

// VkMainController names it MiniJSON.Json with no using for it: the global MiniJSON that Unity projects carry beside the plug-in
namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return global::com.calroRix.VkUnityPlugin.MiniJSON.Json.Deserialize(json);
		}
	}
}
