// Stand-in for SimpleJSON, a JSON parser: the members the scripts call, the parsing handed to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text) => new JSONNode(JsonDocument.Parse(text).RootElement);
	}

	public class JSONNode
	{
		protected readonly JsonElement element;
		public JSONNode(JsonElement element) { this.element = element; }

		public JSONNode this[string key] => new JSONNode(element.GetProperty(key));
		public JSONNode this[int index] => new JSONNode(element[index]);
		public JSONArray AsArray => new JSONArray(element);
		public static implicit operator string(JSONNode node) => node.element.ToString();
	}

	public class JSONArray : JSONNode
	{
		public JSONArray(JsonElement element) : base(element) { }
		public int Count => element.GetArrayLength();
	}
}
