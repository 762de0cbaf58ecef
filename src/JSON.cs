/*
 * Wraps Newtonsoft.Json for generic serializing and deserializing. It also parses a JSON array
 * into ComplexTextDataItem records, where a missing text or alignment becomes an empty string and
 * a missing or non-integer number becomes 0.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSON
{
	public static string ToJson<T>(T t)
	{
		return JsonConvert.SerializeObject(t);
	}
	
	public static T FromJson<T>(string strJson) where T:class
	{
		return JsonConvert.DeserializeObject<T>(strJson);
	}

	public static ComplexTextDataItem[] FromJson(string strJson)
	{
		// The result is null when the parsed value is not a JToken, such as for the input "null".
		JToken token = JsonConvert.DeserializeObject(strJson) as JToken;

		if (token == null)
			return null;
		
		List<ComplexTextDataItem> items = new List<ComplexTextDataItem>();
		// Each child of the parsed token becomes one item, so a JSON array yields one item per
		// element.
		foreach (var i in (token as IEnumerable<JToken>))
        {
            var item = new ComplexTextDataItem()
            {
                text = i.SelectToken("text") == null ? string.Empty : i.SelectToken("text").ToString(),
                offsetY = JTokenToInt(i.SelectToken("offsetY")),
                size = JTokenToInt(i.SelectToken("size")),
                lineSpace = JTokenToInt(i.SelectToken("lineSpace")),
                forceSize = JTokenToInt(i.SelectToken("forceSize")),
                alignment = i.SelectToken("alignment") == null ? string.Empty : i.SelectToken("alignment").ToString(),
            };
            items.Add(item);
		}
		return items.ToArray();
	}

	/// <summary>
	/// For example, "12" gives 12, while "1.5" or "abc" fails int.Parse and gives 0, as does a
	/// missing token.
	/// </summary>
	public static int JTokenToInt(JToken t)
	{
		if (t == null)
			return 0;
		try
		{
			return int.Parse(t.ToString());
		}
		catch
		{
			return 0;
		}
	}

	public static string JTokenToString(JToken t)
	{
		return t == null ? null : t.ToString();
	}
}
