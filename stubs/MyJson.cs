// Stand-in for the MyJson plug-in: Parse and the node types the app reads; parsing hands on to
// System.Text.Json. A string node's ToString is its text; an object's or list's is its JSON.
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

public class MyJson {
	public interface IJsonNode {
		IList<IJsonNode> AsList();
		IDictionary<string, IJsonNode> asDict();
	}

	public class JsonNode_ValueString : IJsonNode {
		public string value;
		public IList<IJsonNode> AsList() { return null; }
		public IDictionary<string, IJsonNode> asDict() { return null; }
		public override string ToString() { return value; }
	}

	// Numbers, true, false and null keep their JSON text.
	public class JsonNode_ValueNumber : JsonNode_ValueString { }

	public class JsonNode_Array : List<IJsonNode>, IJsonNode {
		public IList<IJsonNode> AsList() { return this; }
		public IDictionary<string, IJsonNode> asDict() { return null; }
		public override string ToString() { return "[" + string.Join(",", this.Select(json)) + "]"; }
	}

	public class JsonNode_Object : Dictionary<string, IJsonNode>, IJsonNode {
		public IList<IJsonNode> AsList() { return null; }
		public IDictionary<string, IJsonNode> asDict() { return this; }
		public override string ToString() { return "{" + string.Join(",", this.Select(p => quote(p.Key) + ":" + json(p.Value))) + "}"; }
	}

	static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	static string quote(string s) { return JsonSerializer.Serialize(s, options); }

	static string json(IJsonNode node) {
		if (node is JsonNode_ValueNumber) return node.ToString();
		if (node is JsonNode_ValueString s) return quote(s.value);
		return node.ToString();
	}

	public static IJsonNode Parse(string text) {
		using (JsonDocument doc = JsonDocument.Parse(text)) {
			return convert(doc.RootElement);
		}
	}

	static IJsonNode convert(JsonElement e) {
		switch (e.ValueKind) {
			case JsonValueKind.Object:
				JsonNode_Object o = new JsonNode_Object();
				foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = convert(p.Value);
				return o;
			case JsonValueKind.Array:
				JsonNode_Array a = new JsonNode_Array();
				foreach (JsonElement item in e.EnumerateArray()) a.Add(convert(item));
				return a;
			case JsonValueKind.String:
				return new JsonNode_ValueString { value = e.GetString() };
			default:
				return new JsonNode_ValueNumber { value = e.GetRawText() };
		}
	}
}
