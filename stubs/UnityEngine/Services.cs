// Stand-in for Unity's services (UnityEngine): Application, Time, Screen, Input, Debug, PlayerPrefs,
// Resources, TouchScreenKeyboard, WWW and WWWForm (real HTTP), and AndroidJavaObject (never reached
// off the phone).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine {
	public static class Application {
		/// <summary>
		/// Always LinuxPlayer, where Unity reports the platform the game actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate;

		public static string persistentDataPath {
			get {
				// Comes from PERSISTENT_DATA, or a data folder in the working directory, and is
				// created on each read, where Unity uses a fixed folder per platform.
				string path = Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA") ?? "data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string loadedLevelName { get { return Engine.loadedLevel; } }
		public static void LoadLevel(string name) { Engine.loadLevel(name); }
		public static void Quit() { Engine.quit = true; }
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Screen {
		/// <summary>
		/// Fixed values, and SetResolution does nothing, where Unity reports and changes the real
		/// screen.
		/// </summary>
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static void SetResolution(int width, int height, bool fullscreen) { }
	}

	public static class Input {
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static void pressKey(KeyCode key) { down.Add(key); }
		internal static void endFrame() { down.Clear(); }
	}

	public static class Debug {
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
		public static void LogException(Exception e) { Console.Error.WriteLine("exception: " + e); }
	}

	// Kept in one JSON file under persistentDataPath.
	public static class PlayerPrefs {
		static Dictionary<string, string> values;
		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> all {
			get {
				if (values == null)
					values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				return values;
			}
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return all.TryGetValue(key, out string v) ? v : defaultValue; }
		public static bool HasKey(string key) { return all.ContainsKey(key); }

		/// <summary>
		/// Every set rewrites the whole file at once, where Unity keeps changes in memory until
		/// Save or quit.
		/// </summary>
		public static void SetString(string key, string value) {
			all[key] = value;
			Save();
		}

		public static void DeleteAll() {
			all.Clear();
			Save();
		}

		public static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(all)); }

		// Forgets what was read, so the next call reads the file again (a fresh start).
		public static void reload() { values = null; }
	}

	public static class Resources {
		// An AudioClip from Resources/<path>.wav, its length from the WAV header.
		public static Object Load(string path) {
			// Only .wav files load, always as an AudioClip, where Unity's Resources.Load returns
			// any asset type.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".wav");
			if (!File.Exists(file)) return null;
			byte[] b = File.ReadAllBytes(file);
			int byteRate = BitConverter.ToInt32(b, 28);
			int dataSize = 0;
			for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
				if (Encoding.ASCII.GetString(b, i, 4) == "data") {
					dataSize = BitConverter.ToInt32(b, i + 4);
					break;
				}
			return new AudioClip { name = Path.GetFileName(path), length = byteRate == 0 ? 0 : (float)dataSize / byteRate };
		}
	}

	public class TouchScreenKeyboard {
		public static TouchScreenKeyboard current;
		public string text;
		public bool wasCanceled;
		public bool done;
		bool open = true;

		public static bool visible { get { return current != null && current.open; } }

		public bool active {
			get { return open; }
			set {
				open = value;
				if (!value && current == this) current = null;
			}
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "") {
			// The keyboard type and every other option are ignored here.
			current = new TouchScreenKeyboard { text = text };
			return current;
		}
	}

	public class AndroidJavaObject : IDisposable {
		public AndroidJavaObject(string className, params object[] args) {
			throw new PlatformNotSupportedException("AndroidJavaObject " + className + " exists on the phone only");
		}
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public void Dispose() { }
	}

	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	// Real HTTP run in the background; the frame loop reads isDone.
	public class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		static int running;
		public static int pending { get { return running; } }

		volatile bool done;
		int createdFrame;
		float received;
		byte[] data;
		public string url { get; private set; }
		public string error { get; private set; }

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form) {
			this.url = url;
			createdFrame = Engine.frame;
			Interlocked.Increment(ref running);
			Task.Run(() => fetch(form));
		}

		async Task fetch(WWWForm form) {
			try {
				HttpResponseMessage response = form == null
					? await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead)
					: await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				if ((int)response.StatusCode >= 400) {
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
					return;
				}
				long total = response.Content.Headers.ContentLength ?? 0;
				MemoryStream ms = new MemoryStream();
				using (Stream s = await response.Content.ReadAsStreamAsync()) {
					byte[] buffer = new byte[16384];
					int n;
					while ((n = await s.ReadAsync(buffer, 0, buffer.Length)) > 0) {
						ms.Write(buffer, 0, n);
						if (total > 0) received = (float)ms.Length / total;
					}
				}
				data = ms.ToArray();
			} catch (Exception e) {
				error = e.InnerException?.Message ?? e.Message;
			} finally {
				done = true;
				Interlocked.Decrement(ref running);
			}
		}

		// As in Unity, a request is never done within the frame that made it.
		public bool isDone { get { return done && Engine.frame > createdFrame; } }
		public float progress { get { return isDone ? 1 : received; } }
		public byte[] bytes { get { return data ?? new byte[0]; } }
		public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
		public Texture2D texture { get { return Texture2D.fromPng(data) ?? new Texture2D(8, 8); } }
		public void Dispose() { }

		public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s, Encoding.UTF8); }
		public static string UnEscapeURL(string s) { return HttpUtility.UrlDecode(s, Encoding.UTF8); }
	}
}
