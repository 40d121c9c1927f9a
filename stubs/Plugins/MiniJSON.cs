// Stand-in for the MiniJSON decoder: hands the parsing on to Newtonsoft.Json and returns MiniJSON's
// shapes (Hashtable, ArrayList, double, string, bool, null); null for bad JSON.
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSON
{
	public static object jsonDecode(string json)
	{
		if (json == null)
			return null;
		try
		{
			JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
			JToken token = JToken.ReadFrom(reader);
			return reader.Read() ? null : Convert(token);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Convert(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				Hashtable table = new Hashtable();
				foreach (JProperty p in ((JObject)token).Properties())
					table[p.Name] = Convert(p.Value);
				return table;
			case JTokenType.Array:
				ArrayList list = new ArrayList();
				foreach (JToken item in (JArray)token)
					list.Add(Convert(item));
				return list;
			case JTokenType.Integer:
			case JTokenType.Float:
				return token.ToObject<double>();
			case JTokenType.Null:
				return null;
			default:
				return ((JValue)token).Value;
		}
	}
}
