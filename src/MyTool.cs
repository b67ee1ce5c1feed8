using System.Text;
using System.Text.Encodings.Web;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;

/// <summary>
/// 工具: the web service's replies, urls, and the text rules of the input fields.
/// </summary>
public class MyTool {
	/// <summary>
	/// The text inside the service's &lt;string&gt; reply; "error" when the reply can't be read.
	/// </summary>
	public static string getJsonStringFromXml(string xml) {
		try {
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			return doc.DocumentElement.InnerText;
		} catch (XmlException) {
			return "error";
		}
	}

	/// <summary>
	/// The whole url made safe to request: spaces, Chinese and other unsafe characters are
	/// percent-encoded as UTF-8, the url's own separators stay.
	/// </summary>
	public static string getUrlEncode(string url) {
		StringBuilder sb = new StringBuilder();
		foreach (byte b in Encoding.UTF8.GetBytes(url)) {
			if (b <= 32 || b >= 127 || "\"<>\\^`{|}".IndexOf((char)b) >= 0) {
				sb.Append('%').Append(b.ToString("X2"));
			} else {
				sb.Append((char)b);
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// A value made safe inside a JSON string: quotes, backslashes and control characters escaped.
	/// </summary>
	public static string getDataEncode(string str) {
		return JavaScriptEncoder.UnsafeRelaxedJsonEscaping.Encode(str);
	}

	public static string getLetterAndNumberByRegex(string str) {
		return Regex.Replace(str ?? string.Empty, "[^A-Za-z0-9]", string.Empty);
	}

	public static string getLetterAndNumberAndChineseByRegex(string str) {
		return Regex.Replace(str ?? string.Empty, "[^A-Za-z0-9\u4e00-\u9fa5]", string.Empty);
	}

	/// <summary>
	/// Puts str into the TextMesh, breaking lines so that none is wider than width.
	/// </summary>
	public static void getWrapByRegexTextMesh(TextMesh textMesh, string str, float width) {
		string done = string.Empty;
		string line = string.Empty;
		foreach (Match m in Regex.Matches(str, "\n|.")) {
			if (m.Value == "\n") {
				done += line + "\n";
				line = string.Empty;
				continue;
			}
			textMesh.text = line + m.Value;
			if (line.Length > 0 && textMesh.GetComponent<Renderer>().bounds.size.x > width) {
				done += line + "\n";
				line = m.Value;
			} else {
				line += m.Value;
			}
		}
		textMesh.text = done + line;
	}
}
