// Stand-in for the JSONObject plug-in: a JSON value, the parsing handed to Newtonsoft.Json.
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	private readonly JToken token;

	public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
	{
		token = JToken.Parse(str);
	}

	private JSONObject(JToken token)
	{
		this.token = token;
	}

	public JSONObject this[int index]
	{
		get { return new JSONObject(token[index]); }
	}

	public int Count
	{
		get { return token.Count(); }
	}

	public JSONObject GetField(string name)
	{
		return token[name] == null ? null : new JSONObject(token[name]);
	}

	public bool IsNumber
	{
		get { return token.Type == JTokenType.Integer || token.Type == JTokenType.Float; }
	}

	public float n
	{
		get { return token.Value<float>(); }
	}

	// A string comes back in quotes, as JSON writes it
	public override string ToString()
	{
		return token.ToString(Formatting.None);
	}
}
