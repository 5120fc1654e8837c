// Stand-in for VK's API servers: one plain VK account (account.json), its changes kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace com.calroRix.VkUnityPlugin
{
	internal class VkAccount
	{
		private const string prefsKey = "VkAccount";
		private readonly JObject state;

		private class Failure : Exception
		{
			public readonly int code;

			public Failure(int code, string message) : base(message)
			{
				this.code = code;
			}
		}

		public VkAccount()
		{
			string saved = PlayerPrefs.GetString(prefsKey);
			state = JObject.Parse(string.IsNullOrEmpty(saved) ? File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "account.json")) : saved);
		}

		public long UserId
		{
			get { return (long)state["user"]["id"]; }
		}

		public static JObject Error(int code, string message)
		{
			return new JObject(new JProperty("error", new JObject(new JProperty("error_code", code), new JProperty("error_msg", message))));
		}

		// VK's whole answer to "method?a=1&b=2": {"response":...} or {"error":{...}}
		public JObject Answer(string method, Dictionary<string, string> args)
		{
			// No access token or API version is checked here; VK rejects a call without a valid
			// token with error 5.
			try
			{
				return new JObject(new JProperty("response", serve(method, args)));
			}
			catch (Failure failure)
			{
				return Error(failure.code, failure.Message);
			}
		}

		private JToken serve(string method, Dictionary<string, string> args)
		{
			switch (method)
			{
				case "users.get":
					string ids = optional(args, "user_ids", UserId.ToString());
					return new JArray(ids.Split(',').Select(id => user(person(id), optional(args, "fields", ""))));
				case "groups.isMember":
					return (bool)group(args)["is_member"] ? 1 : 0;
				case "groups.join":
					group(args)["is_member"] = true;
					save();
					return 1;
				case "apps.getFriendsList":
					string fields = optional(args, "fields", "");
					bool extended = optional(args, "extended", "0") == "1";
					JArray friends = (JArray)state["friends"];
					// offset is ignored, so every call gets the first count friends; VK's
					// apps.getFriendsList pages with offset.
					IEnumerable<JToken> page = friends.Take(int.Parse(optional(args, "count", "5000")));
					return new JObject(new JProperty("count", friends.Count), new JProperty("items", new JArray(page.Select(f => extended ? user((JObject)f, fields) : f["id"]))));
				case "apps.sendRequest":
					string to = arg(args, "user_id");
					if (!state["friends"].Any(f => f["id"].ToString() == to))
						throw new Failure(15, "Access denied: user " + to + " is not your friend");
					JArray sent = (JArray)state["requests"];
					sent.Add(new JObject(new JProperty("user_id", long.Parse(to)), new JProperty("type", optional(args, "type", "request")),
						new JProperty("name", optional(args, "name", "")), new JProperty("text", optional(args, "text", ""))));
					save();
					return sent.Count;
				case "storage.get":
					JToken value = state["storage"][arg(args, "key")];
					return value == null ? string.Empty : (string)value;
				case "storage.set":
					string key = arg(args, "key");
					if (string.IsNullOrEmpty(optional(args, "value", "")))
						((JObject)state["storage"]).Remove(key);
					else
						state["storage"][key] = args["value"];
					save();
					return 1;
				case "execute":
					return execute(arg(args, "code"));
				default:
					throw new Failure(3, "Unknown method passed");
			}
		}

		// Runs a VKScript of "var x = API.method({...})[0];" lines and "return {"name": x, ...};"
		private JToken execute(string code)
		{
			Dictionary<string, JToken> vars = new Dictionary<string, JToken>();
			// Text outside these var lines and the return is skipped without an error, while VK
			// compiles and runs the whole VKScript.
			foreach (Match call in Regex.Matches(code, @"var\s+(\w+)\s*=\s*API\.(\w+\.\w+)\((\{[^}]*\})\)(\[0\])?\s*;"))
			{
				Dictionary<string, string> callArgs = JObject.Parse(call.Groups[3].Value).Properties().ToDictionary(p => p.Name, p => p.Value.ToString());
				JToken value = serve(call.Groups[2].Value, callArgs);
				vars[call.Groups[1].Value] = call.Groups[4].Success ? value[0] : value;
			}
			// Only a flat object of names bound by var can be returned here; VK's return takes any
			// expression.
			Match result = Regex.Match(code, @"return\s*\{([^}]*)\}\s*;?\s*$");
			if (!result.Success)
				throw new Failure(12, "Unable to compile code: no return found");
			JObject response = new JObject();
			foreach (Match pair in Regex.Matches(result.Groups[1].Value, @"""(\w+)""\s*:\s*(\w+)"))
			{
				if (!vars.ContainsKey(pair.Groups[2].Value))
					throw new Failure(12, "Unable to compile code: variable " + pair.Groups[2].Value + " is undefined");
				response[pair.Groups[1].Value] = vars[pair.Groups[2].Value];
			}
			return response;
		}

		private JObject person(string id)
		{
			JObject found = new[] { state["user"] }.Concat(state["friends"]).Cast<JObject>().FirstOrDefault(p => p["id"].ToString() == id.Trim());
			if (found == null)
				throw new Failure(113, "Invalid user id");
			return found;
		}

		// id, names and the asked fields that the person has
		private static JObject user(JObject person, string fields)
		{
			JObject result = new JObject(new JProperty("id", person["id"]), new JProperty("first_name", person["first_name"]), new JProperty("last_name", person["last_name"]));
			foreach (string field in fields.Split(','))
			{
				if (person[field] != null && result[field] == null)
					result[field] = person[field];
			}
			return result;
		}

		private JObject group(Dictionary<string, string> args)
		{
			string id = arg(args, "group_id");
			JObject found = state["groups"].Cast<JObject>().FirstOrDefault(g => g["id"].ToString() == id);
			if (found == null)
				throw new Failure(125, "Invalid group id");
			return found;
		}

		private static string arg(Dictionary<string, string> args, string name)
		{
			string value;
			if (!args.TryGetValue(name, out value) || value.Length == 0)
				throw new Failure(100, "One of the parameters specified was missing or invalid: " + name + " is undefined");
			return value;
		}

		private static string optional(Dictionary<string, string> args, string name, string defaultValue)
		{
			string value;
			return args.TryGetValue(name, out value) ? value : defaultValue;
		}

		private void save()
		{
			PlayerPrefs.SetString(prefsKey, state.ToString(Formatting.None));
		}
	}
}
