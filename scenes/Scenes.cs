// What Unity's scene and prefab files would hold, built as GameObjects: the boot scene here, the
// other scenes beside it, each registered under the name Application.LoadLevel uses. Art is a
// sprite name at most.
using UnityEngine;

public static partial class Scenes {
	// Prefabs live under this inactive root: they never run and are never found.
	static GameObject assets;

	public static void register() {
		Engine.scenes["login"] = () => login(false, false, false);
		Engine.scenes["loginFX"] = () => login(true, false, false);
		Engine.scenes["loginJLY"] = () => login(false, true, false);
		Engine.scenes["loginZX"] = () => login(false, false, true);
	}

	public static void boot(APK_TYPE apkType) {
		GameObject android = make("android");
		android.tag = "android";
		android.AddComponent<AndroidUnityInteraction>().apkType = apkType;
		GameObject camera = make("MainCamera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		make("keyMonitor").AddComponent<keyMonitor>();
		make("LockScreen").AddComponent<LockScreen>();
		GameObject audio = make("audio");
		audio.tag = "audio";
		audio.AddComponent<ItselfAudio>().audioSource = audio.AddComponent<AudioSource>();
		make("MessengerHelper").AddComponent<MessengerHelper>();
		foreach (GameObject go in Engine.roots) Object.DontDestroyOnLoad(go);
	}

	static GameObject make(string name, GameObject parent = null, float x = 0, float y = 0) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static GameObject prefab(string name) {
		if (assets == null || assets.destroyed) {
			assets = make("assets");
			assets.SetActive(false);
		}
		return make(name, assets);
	}

	static TextMesh text(GameObject parent, string name, string value = "", float x = 0, float y = 0) {
		TextMesh t = make(name, parent, x, y).AddComponent<TextMesh>();
		t.text = value;
		return t;
	}

	static tk2dSlicedSprite sliced(GameObject parent, string name, string sprite, float x = 0, float y = 0) {
		tk2dSlicedSprite s = make(name, parent, x, y).AddComponent<tk2dSlicedSprite>();
		s.spriteName = sprite;
		return s;
	}

	// A button: a sprite that touches reach, sending method to target on click.
	static GameObject button(GameObject parent, string name, GameObject target, string method, string label = null, float x = 0, float y = 0) {
		GameObject go = sliced(parent, name, name, x, y).gameObject;
		go.AddComponent<BoxCollider>();
		tk2dUIItem item = go.AddComponent<tk2dUIItem>();
		item.sendMessageTarget = target;
		item.SendMessageOnClickMethodName = method;
		if (label != null) text(go, "text", label);
		return go;
	}

	// A spinner with its turning "progress" child.
	static GameObject spinner(GameObject parent, string name) {
		GameObject go = make(name, parent);
		sliced(go, "progress", "loading");
		return go;
	}

	// The top bar of a screen, kept at the screen top by its camera anchor.
	static GameObject topBar(GameObject parent, string name, string title) {
		GameObject up = make(name, parent, 0, 4.8f);
		up.AddComponent<tk2dCameraAnchor>();
		text(up, "title", title);
		return up;
	}

	// Sets the script's field of that name, as a prefab file links it, when the script has one.
	static void link(Component script, string field, object value) {
		System.Reflection.FieldInfo f = script.GetType().GetField(field);
		if (f == null) return;
		if (f.FieldType == typeof(TextMesh) && value is GameObject go) value = go.GetComponent<TextMesh>();
		f.SetValue(script, value);
	}

	// A list screen: parked a screen's width aside, its spinner, and a top bar with the title, back and
	// refresh.
	static GameObject listPanel<T>(string title, out T panel) where T : MonoBehaviour {
		GameObject root = prefab(typeof(T).Name);
		root.transform.localPosition = new Vector3(6.4f, 0, -2);
		panel = root.AddComponent<T>();
		GameObject progress = spinner(root, "progress");
		progress.SetActive(false);
		link(panel, "progress", progress);
		GameObject top = topBar(root, "top", title);
		link(panel, "title", top.transform.Find("title").gameObject);
		link(panel, "buttonBack", button(top, "buttonBack", root, "onButtonBack", "返 回", -2.8f, -0.4f));
		link(panel, "buttonReflesh", button(top, "buttonReflesh", root, "onButtonReflesh", "刷 新", 2.6f, -0.4f));
		return root;
	}

	// One level of a list screen (upL<n>, at the screen top; all but the first parked aside): its
	// scroll area below the top bar (panel_scorll<lv>, content<lv>), its tile prefab and its tip bar,
	// linked into the script under the level's names.
	static GameObject listLevel(GameObject root, Component panel, string lv, GameObject tilePrefab, string tip) {
		GameObject layer = make("upL" + lv.Substring(2), root, lv == "lv1" ? 0 : 6.4f, 4.8f);
		layer.AddComponent<tk2dCameraAnchor>();
		sliced(layer, "bg", "bg", 0, -4.8f);
		if (panel == null) return layer;
		link(panel, layer.name, layer);
		GameObject scroll = make("panel_scorll" + lv, layer, 0, -4.8f);
		tk2dUIScrollableArea area = scroll.AddComponent<tk2dUIScrollableArea>();
		area.contentContainer = make("content" + lv, scroll);
		area.scrollBar = make("scrollBar", scroll, 3, 0).AddComponent<tk2dUIScrollbar>();
		area.SendMessageTarget = root;
		area.SendMessageOnScrollMethodName = "onScroll";
		link(panel, scroll.name, scroll);
		link(panel, area.contentContainer.name, area.contentContainer);
		link(panel, "tileInstantiate" + lv, tilePrefab);
		if (tip != null) {
			GameObject bar = sliced(scroll, tip, "tip", 0, 3.528f).gameObject;
			text(bar, "text", "点击查看详情");
			button(bar, "buttonClose", root, "onButtonClose", "×", 2.9f, 0);
			bar.SetActive(false);
			link(panel, tip, bar);
		}
		return layer;
	}

	// A list tile: a touchable background (a hidden highlight where the script shows it) with a
	// text child for each field.
	static GameObject tile(string name, bool highlight, params string[] fields) {
		GameObject go = prefab(name);
		go.AddComponent<tk2dSlicedSprite>().spriteName = name;
		if (highlight) go.AddComponent<MeshRenderer>().enabled = false;
		go.AddComponent<BoxCollider>();
		go.AddComponent<tk2dUIItem>();
		for (int i = 0; i < fields.Length; i++) text(go, fields[i], "", i % 2 * 2.4f - 2.4f, 0.3f - i / 2 * 0.3f);
		return go;
	}
}
