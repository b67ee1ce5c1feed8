// The answers of the school service stand-in, from data.json and the query.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class Service {
	static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	// A row matches when each of its "_name" fields equals the query's value of name, and each of its
	// "~name" fields holds that value (as typed, in any case).
	static bool matches(JsonObject row, Dictionary<string, string> query) {
		foreach (var field in row)
			if (field.Key.StartsWith("_") || field.Key.StartsWith("~")) {
				string name = field.Key.Substring(1);
				if (!query.TryGetValue(name, out string value)) return false;
				if (field.Key[0] == '_' ? value != field.Value.ToString() : !field.Value.ToString().Contains(value, StringComparison.OrdinalIgnoreCase)) return false;
			}
		return true;
	}

	// The row as the client gets it: without the "_" and "~" fields, {host} pointing back at this server.
	static JsonObject visible(JsonObject row, string host) {
		JsonObject o = new JsonObject();
		foreach (var field in row)
			if (!field.Key.StartsWith("_") && !field.Key.StartsWith("~"))
				o[field.Key] = field.Value is JsonValue v && v.GetValueKind() == JsonValueKind.String
					? JsonValue.Create(v.ToString().Replace("{host}", host)) : field.Value?.DeepClone();
		return o;
	}

	static JsonArray table(JsonObject data, string name) {
		if (data[name] is JsonArray rows) return rows;
		JsonArray created = new JsonArray();
		data[name] = created;
		return created;
	}

	static string rows(IEnumerable<JsonObject> found, string host, string none) {
		JsonArray result = new JsonArray(found.Select(r => (JsonNode)visible(r, host)).ToArray());
		return result.Count == 0 ? none : result.ToJsonString(options);
	}

	public static string answer(JsonObject data, string method, Dictionary<string, string> query, string host) {
		switch (method) {
			case "GetAndroidVerisonInfo": {
				Version current = Version.Parse(query.GetValueOrDefault("sVersion", "0.0.0"));
				var newer = table(data, "versions").OfType<JsonObject>()
					.Where(r => matches(r, query) && Version.Parse(r["Version"].ToString()) > current);
				return rows(newer.Take(1), host, "0");
			}
			case "MobileRegisterByRoleID": {
				bool known = table(data, "GetUserInforDeviceTokenMetion").OfType<JsonObject>().Any(r => matches(r, query))
					|| table(data, "registrations").OfType<JsonObject>().Any(r => matches(r, query));
				if (known) return "1";
				table(data, "registrations").Add(new JsonObject {
					["_sMIME"] = query.GetValueOrDefault("sMIME"), ["_sRoleID"] = query.GetValueOrDefault("sRoleID"),
					["SFZMHM"] = query.GetValueOrDefault("sSFZMHM"), ["XM"] = query.GetValueOrDefault("sXM")
				});
				return "0";
			}
			case "GetMsgInfoForMaster_RoleID":
				return rows(messages(data, query).Where(r => r["ReadTag"].ToString() != "1"), host, "0");
			case "ReloadGetMsgInfoForMaster_RoleID":
				return rows(messages(data, query).TakeLast(30), host, "0");
			case "UpdateReadTagForMaster": {
				string[] ids = query.GetValueOrDefault("IDLIST", "").Split(',', '|');
				foreach (JsonObject r in table(data, "messages").OfType<JsonObject>())
					if (r["_sDBName"]?.ToString() == query.GetValueOrDefault("sDBName") && ids.Contains(r["MsgID"].ToString())) r["ReadTag"] = "1";
				return "0";
			}
			case "Get_ExamInfo_Summary_FOR_School":
			case "Get_ExamInfo_Summary_FOR_GKDW":
			case "Get_ExamInfo_Summary_FOR_JLY":
				return summary(data, query);
			case "ZhongQianSrch": {
				// A filter left empty takes all; ZQC keeps the draws at most that many days before the exam.
				string zqc = query.GetValueOrDefault("ZQC", "");
				var draws = table(data, "ZhongQianSrch").OfType<JsonObject>().Where(r => matches(r, query)
					&& (zqc == "" || int.Parse(r["ZQC"].ToString()) <= int.Parse(zqc))
					&& new[] { "FFID:FSID", "KEMU:KEMU", "PlaceName:ExamPlace", "CX:CX" }.All(f => {
						string value = query.GetValueOrDefault(f.Split(':')[0], "");
						return value == "" || r[f.Split(':')[1]].ToString() == value;
					}));
				draws = query.GetValueOrDefault("Orderby") == "1" ? draws.OrderBy(r => int.Parse(r["ZQC"].ToString())) : draws.OrderBy(r => r["ExamPlace"].ToString());
				return rows(draws, host, "1");
			}
			case "LoginLog":
				table(data, "loginLogs").Add(new JsonObject(query.Select(q => new KeyValuePair<string, JsonNode>(q.Key, q.Value))));
				return "0";
		}
		if (!(data[method] is JsonArray all)) return null;
		List<JsonObject> found = all.OfType<JsonObject>().Where(r => matches(r, query)).ToList();
		// The methods that answer "name:count;..." rather than rows keep that answer in "text".
		if (found.Count > 0 && found[0]["text"] != null) return found[0]["text"].ToString();
		return rows(found, host, none(data, method));
	}

	// The exam results from begin to end ("daysAgo" and "monthsAgo" place each one before today), of
	// the unit (GKDW) when sGKDW asks for one: three totals, then "subject:all:passed:rate%" for each
	// subject; "0" when there is none.
	static string summary(JsonObject data, Dictionary<string, string> query) {
		DateTime begin = DateTime.Parse(query.GetValueOrDefault("begin")), end = DateTime.Parse(query.GetValueOrDefault("end"));
		var results = table(data, "examResults").OfType<JsonObject>().Where(r => matches(r, query)
			&& (!query.ContainsKey("sGKDW") || r["GKDW"].ToString() == query["sGKDW"])).Where(r => {
			DateTime day = DateTime.Today.AddMonths(-(int)r["monthsAgo"]).AddDays(-(int)r["daysAgo"]);
			return day >= begin && day <= end;
		}).ToList();
		if (results.Count == 0) return "0";
		string[] counts(IEnumerable<JsonObject> rs) {
			int all = rs.Count(), passed = rs.Count(r => r["pass"].ToString() == "2");
			return new[] { all.ToString(), passed.ToString(), passed * 100 / all + "%" };
		}
		string[] total = counts(results);
		return "参考人次:" + total[0] + ";合格人次:" + total[1] + ";合格率:" + total[2]
			+ string.Concat(results.GroupBy(r => r["KEMU"].ToString()).Select(g => ";" + g.Key + ":" + string.Join(":", counts(g))));
	}

	// The operator's messages of that school, oldest first: the app puts each answer, reversed, in
	// front of the list it keeps, newest first.
	static IEnumerable<JsonObject> messages(JsonObject data, Dictionary<string, string> query) {
		return table(data, "messages").OfType<JsonObject>().Where(r => matches(r, query)).OrderBy(r => r["SendTime"].ToString());
	}

	// What a method answers when nothing is found ("1" unless data.json's "none" says otherwise).
	static string none(JsonObject data, string method) {
		return data["none"]?[method]?.ToString() ?? "1";
	}
}
