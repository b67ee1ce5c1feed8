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
}
