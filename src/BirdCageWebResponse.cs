/*
 * Parses a backend reply from a WWW's text into a JSON tree, keeping the raw text, result code and
 * message. Load succeeds only for resultCode 0, and subclasses then read further fields by key
 * with Read.
 */
using UnityEngine;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace BirdCage
{
	/// <summary>
	/// A backend reply: {"resultCode":0,"message":"...", ...data}. Keeps the raw text; loading fails
	/// for a non-zero resultCode.
	/// </summary>
	public class BirdCageWebResponse : GenericWebResponse
	{
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };

		public int m_resultCode;
		public string m_message;
		JsonNode m_Json;

		public string RawData { get; protected set; }

		public override bool Load(object obj)
		{
			RawData = ((WWW)obj).text;
			m_Json = JsonNode.Parse(RawData);
			m_resultCode = (int)m_Json["resultCode"];
			m_message = (string)m_Json["message"];
			return m_resultCode == 0;
		}

		/// <summary>
		/// Only valid after Load, which sets m_Json.
		/// </summary>
		protected T Read<T>(string key)
		{
			JsonNode value = m_Json[key];
			// A missing key gives default(T), such as 0 or null; keys match case-insensitively.
			return value == null ? default(T) : value.Deserialize<T>(s_Options);
		}
	}
}
