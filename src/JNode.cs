using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// A JSON object of request parameters: values are set by key and serialized with System.Text.Json.
/// </summary>
public class JNode
{
	static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

	JsonObject m_Object = new JsonObject();

	public object this[string key]
	{
		set { m_Object[key] = JsonSerializer.SerializeToNode(value, s_Options); }
	}

	public IEnumerable<KeyValuePair<string, JsonNode>> Values
	{
		get { return m_Object; }
	}

	public override string ToString()
	{
		return m_Object.ToJsonString();
	}
}
