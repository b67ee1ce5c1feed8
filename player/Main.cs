// The start: does Unity's part. It builds the boot scene, runs the frame loop, and takes what a
// person does as commands on standard input, one a line (see README); `show` prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Player {
	const float frameTime = 1f / 60;

	public static int Main(string[] args) {
		Console.OutputEncoding = Encoding.UTF8;
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		APK_TYPE apkType = args.Length > 0 ? Enum.Parse<APK_TYPE>(args[0]) : APK_TYPE.JIAO_XUE_BANG;
		string service = Environment.GetEnvironmentVariable("SCHOOL_SERVICE") ?? "http://127.0.0.1:5080/";
		StaticValue.HttpHead = service.EndsWith("/") ? service : service + "/";
		Scenes.register();
		Scenes.boot(apkType);
		settle(0);
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			try {
				command(line.Trim());
			} catch (Exception e) {
				Console.WriteLine("error: " + e.Message);
			}
			Console.Out.Flush();
		}
		return 0;
	}

	// Runs frames until `seconds` of game time passed, no request is out and input is unlocked (an
	// animation is over; five seconds at most), and one more second did.
	static void settle(float seconds) {
		float elapsed = 0, quiet = 0, locked = 0;
		DateTime giveUp = DateTime.Now.AddSeconds(60 + seconds);
		while (!Engine.quit && (elapsed < seconds || quiet < 1) && DateTime.Now < giveUp) {
			Engine.runFrame(frameTime);
			elapsed += frameTime;
			if (WWW.pending > 0) {
				quiet = 0;
				Thread.Sleep(15);
			} else if (!tk2dUIManager.Instance.InputEnabled && locked < 5) {
				quiet = 0;
				locked += frameTime;
			} else {
				quiet += frameTime;
			}
		}
	}

	static GameObject find(string path) {
		GameObject go = GameObject.Find(path);
		if (go == null) throw new ArgumentException("nothing at " + path);
		return go;
	}

	// A touch goes to the nearest collider under the finger: the item is covered when another active,
	// enabled BoxCollider holding its point lies nearer the camera (a smaller world z).
	static bool covered(tk2dUIItem item) {
		Vector3 p = item.transform.position;
		foreach (GameObject root in Engine.roots.ToArray())
			foreach (BoxCollider box in root.GetComponentsInChildren<BoxCollider>()) {
				if (box.destroyed || !box.enabled || !box.gameObject.activeInHierarchy || box.gameObject == item.gameObject) continue;
				Vector3 c = box.transform.TransformPoint(box.center), size = Vector3.Scale(box.size, box.transform.lossyScale);
				if (c.z < p.z && Math.Abs(p.x - c.x) <= Math.Abs(size.x) / 2 && Math.Abs(p.y - c.y) <= Math.Abs(size.y) / 2) {
					Console.WriteLine("covered by " + path(box.transform));
					return true;
				}
			}
		return false;
	}

	static string path(Transform t) {
		return t.parent == null ? t.name : path(t.parent) + "/" + t.name;
	}

	static void command(string line) {
		string[] words = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		string rest = line.Substring(words[0].Length).Trim();
		switch (words[0]) {
			case "show":
				show();
				return;
			case "tap": {
				tk2dUIItem item = find(rest).GetComponent<tk2dUIItem>();
				if (covered(item)) return;
				if (item.touchDown()) {
					Engine.runFrame(frameTime);
					item.touchUp(true);
				}
				break;
			}
			case "swipe": {
				tk2dUIItem item = find(words[1]).GetComponent<tk2dUIItem>();
				if (covered(item)) return;
				float dx = float.Parse(words[2]);
				Input.mousePosition = Camera.main.WorldToScreenPoint(item.transform.position);
				if (item.touchDown()) {
					for (int i = 1; i <= 10; i++) {
						Input.mousePosition = Input.mousePosition + new Vector3(dx / 10, 0, 0);
						Engine.runFrame(frameTime);
					}
					item.touchUp(false);
				}
				break;
			}
			case "scroll":
				find(words[1]).GetComponent<tk2dUIScrollableArea>().Value = float.Parse(words[2]);
				break;
			case "key":
				Input.pressKey(Enum.Parse<KeyCode>(rest));
				break;
			case "type":
				if (TouchScreenKeyboard.visible) TouchScreenKeyboard.current.text = rest;
				else Console.WriteLine("no keyboard open");
				break;
			case "send": {
				GameObject go = find(words[1]);
				// The phone talks to the msg and android objects only.
				if (go.tag != "msg" && go.tag != "android") {
					Console.WriteLine("the phone sends nothing to " + words[1]);
					return;
				}
				string arg = words.Length > 3 ? words[3] : null;
				if (arg == null) go.SendMessage(words[2]);
				else go.SendMessage(words[2], arg);
				break;
			}
			case "wait":
				settle(float.Parse(rest));
				return;
			case "quit":
				Engine.quit = true;
				return;
			default:
				Console.WriteLine("unknown command " + words[0]);
				return;
		}
		settle(0);
	}

	// What a person sees: each active object, its text, sprite and web page.
	static void show() {
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("scene " + Engine.loadedLevel);
		foreach (GameObject root in Engine.roots.ToArray())
			if (root.activeInHierarchy) showTree(root.transform, root.name, sb);
		if (!tk2dUIManager.Instance.InputEnabled) sb.AppendLine("locked");
		keyMonitor keys = keyMonitor.getInstance();
		GameObject receiver = keys == null ? null : (keys.PanelUpdate != null ? keys.PanelUpdate : keys.CurrentReceiver);
		sb.AppendLine("key " + (receiver == null ? "none" : receiver.name));
		sb.AppendLine("end");
		Console.Write(sb.ToString());
	}

	// A panel moved a screen's width aside (6.4 units), or a screen's height (9.6) away, is out of
	// sight, with all it holds.
	static void showTree(Transform t, string path, StringBuilder sb) {
		if (Math.Abs(t.position.x) >= 5 || Math.Abs(t.position.y) >= 9.6f) return;
		sb.Append(path);
		TextMesh text = t.GetComponent<TextMesh>();
		if (text != null && !string.IsNullOrEmpty(text.text)) sb.Append(" \"" + text.text.Replace("\n", "\\n") + "\"");
		if (text != null && !text.color.Equals(Color.white)) sb.Append(" " + text.color);
		tk2dBaseSprite sprite = t.GetComponent<tk2dBaseSprite>();
		if (sprite != null && sprite.spriteName != "") sb.Append(" [" + sprite.spriteName + "]");
		if (sprite != null && !sprite.color.Equals(Color.white)) sb.Append(" " + sprite.color);
		SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
		if (sr != null && sr.sprite != null) sb.Append(" [" + sr.sprite.name + "]");
		MeshRenderer mesh = t.GetComponent<MeshRenderer>();
		if (mesh != null && !mesh.enabled) sb.Append(" hidden");
		tk2dSpriteAnimator animator = t.GetComponent<tk2dSpriteAnimator>();
		if (animator != null && animator.Playing) sb.Append(" playing");
		WebViewBehavior web = t.GetComponent<WebViewBehavior>();
		if (web != null && web.visible) sb.Append(" <" + web.url + ">");
		sb.AppendLine();
		foreach (Transform child in t.children.ToArray())
			if (child.gameObject.activeSelf && !child.destroyed) showTree(child, path + "/" + child.name, sb);
	}
}
