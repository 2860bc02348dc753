// Stand-in for System.Json, which NuGet does not serve: the members the app calls, handed on to
// System.Text.Json.
using System.Text.Json;

namespace System.Json
{
	public class JsonValue
	{
		private JsonElement m_element;

		private JsonValue(JsonElement p_element)
		{
			m_element = p_element;
		}

		public static JsonValue Parse(string p_json)
		{
			return new JsonValue(JsonDocument.Parse(p_json).RootElement);
		}

		public JsonValue this[string p_key]
		{
			get { return new JsonValue(m_element.GetProperty(p_key)); }
		}

		/// <summary>
		/// Only a JSON string converts; anything else throws, as System.Json's cast does.
		/// </summary>
		public static explicit operator string(JsonValue p_value)
		{
			return p_value.m_element.GetString();
		}
	}
}
