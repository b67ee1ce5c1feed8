// Stand-in for the school web service MobileWP.asmx: each method the app calls answers from
// data.json and the query, wrapped as ASMX wraps a string. Registrations, read tags and login logs
// change its state while it runs; files/ is served back for downloads and images.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public static class Server {
	static JsonObject data;
	static readonly object gate = new object();

	public static void Main(string[] args) {
		string dataPath = Path.Combine(AppContext.BaseDirectory, "data.json");
		int at = Array.IndexOf(args, "--data");
		if (at >= 0) dataPath = args[at + 1];
		data = JsonNode.Parse(File.ReadAllText(dataPath)).AsObject();

		WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
		WebApplication app = builder.Build();
		if (!args.Contains("--urls")) app.Urls.Add("http://127.0.0.1:5080");
		app.MapGet("/files/{name}", (string name) => {
			string file = Path.Combine(AppContext.BaseDirectory, "files", Path.GetFileName(name));
			return File.Exists(file) ? Results.File(file, "application/octet-stream") : Results.NotFound();
		});
		app.MapMethods("/MobileWP.asmx/{method}", new[] { "GET", "POST" }, async (HttpContext context, string method) => {
			Dictionary<string, string> query = context.Request.Query.ToDictionary(q => q.Key, q => q.Value.ToString());
			if (context.Request.HasFormContentType)
				foreach (var field in await context.Request.ReadFormAsync()) query[field.Key] = field.Value.ToString();
			string host = context.Request.Host.ToString();
			string answer;
			lock (gate) {
				answer = Service.answer(data, method, query, host);
			}
			if (answer == null) return Results.NotFound();
			return Results.Text("<?xml version=\"1.0\" encoding=\"utf-8\"?><string xmlns=\"http://tempuri.org/\">" + answer.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;") + "</string>", "text/xml; charset=utf-8");
		});
		app.Run();
	}
}
