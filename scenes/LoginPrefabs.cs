// The prefabs that the login scenes instantiate: PanelUpdateMini, PanelOutdate, PanelSchool and
// PanelSelectZX.
using UnityEngine;

public static partial class Scenes {
	/// <summary>
	/// Builds the mini update dialog: an info line, a progress bar with its percent text, a spinner
	/// that starts hidden, and update, close and skip buttons. The whole panel sits at z -2 in its
	/// parent.
	/// </summary>
	static GameObject panelUpdateMini() {
		GameObject root = prefab("PanelUpdateMini");
		root.transform.localPosition = new Vector3(0, 0, -2);
		PanelUpdateMini panel = root.AddComponent<PanelUpdateMini>();
		root.AddComponent<tk2dUIScrollableArea>();
		panel.info = text(root, "info", "", -1.85f, 1);
		panel.jinduProgress = sliced(root, "jindu", "jindu", -1.7f, -1.2f);
		panel.percentText = text(root, "percent", "", 0, -1.2f);
		panel.loading = spinner(root, "loading");
		panel.loading.SetActive(false);
		// The call passes no label, so the update button's 更新 comes from a separate child text
		// named t.
		panel.button = button(root, "button", root, "onButtonUpdate", null, 0, -1.8f);
		text(panel.button, "t", "更新");
		panel.buttonClose = button(root, "buttonClose", root, "onButtonClose", null, 1.9f, 2);
		// Skip is stored in no field, so onButtonSkip is its only link to the panel.
		button(root, "skip", root, "onButtonSkip", null, -1.9f, 2);
		return root;
	}

	/// <summary>
	/// Builds the outdated-version notice, also at z -2: one text and a confirm button.
	/// </summary>
	static GameObject panelOutdate() {
		GameObject root = prefab("PanelOutdate");
		root.transform.localPosition = new Vector3(0, 0, -2);
		PanelOutdate panel = root.AddComponent<PanelOutdate>();
		// text hands back a TextMesh, but this panel keeps only its GameObject.
		panel.text = text(root, "text").gameObject;
		button(root, "buttonSure", root, "onButtonSure", "确 定", 0, -1);
		return root;
	}

	/// <summary>
	/// Builds the school list: a top bar, the contentlv1 holder and a tip. The school tiles
	/// themselves are not made here.
	/// </summary>
	static GameObject panelSchool() {
		GameObject root = prefab("PanelSchool");
		PanelSchool panel = root.AddComponent<PanelSchool>();
		panel.upL1 = topBar(root, "upL1", "选择学校");
		panel.contentlv1 = make("contentlv1", root);
		// tip starts empty at y -4, and PanelSchool writes the expiry notice into it.
		panel.tip = text(root, "tip", "", 0, -4);
		// The tile is its own template rather than a child of root. PanelSchool.init instantiates
		// one per school under contentlv1, looks up its child name for a TextMesh and hooks its
		// tk2dUIItem click, so the template must keep both.
		GameObject tile = prefab("school");
		tile.AddComponent<tk2dSlicedSprite>().spriteName = "tile";
		tile.AddComponent<BoxCollider>();
		tile.AddComponent<tk2dUIItem>();
		text(tile, "name");
		panel.tileInstantiate = tile;
		return root;
	}

	// The branches, tiles named dalvivik1, dalvivik2, ... as Role.getJXID_ZX knows them.
	static GameObject panelSelectZX() {
		GameObject root = prefab("PanelSelectZX");
		PanelSelectZX panel = root.AddComponent<PanelSelectZX>();
		panel.selectColor = new Color(1, 0.8f, 0);
		panel.upL1 = topBar(root, "upL1", "选择分校");
		button(panel.upL1, "buttonBack", root, "onButtonBack", "返 回", -2.8f, -0.4f);
		GameObject scroll = make("scroll", root);
		// The scroll area moves contentlv1, the holder the tiles go into, and takes its bar from
		// the scrollBar child.
		tk2dUIScrollableArea area = scroll.AddComponent<tk2dUIScrollableArea>();
		area.scrollBar = make("scrollBar", scroll).AddComponent<tk2dUIScrollbar>();
		panel.panel_scorlllv1 = scroll;
		panel.contentlv1 = make("contentlv1", scroll);
		area.contentContainer = panel.contentlv1;
		// Branches 3, 7 and 11 are left out, so a tile's index in buttons is not its number. For
		// example, buttons[2] is dalvivik4, labelled 第4分校, and buttons[9] is dalvivik13.
		int[] numbers = { 1, 2, 4, 5, 6, 8, 9, 10, 12, 13 };
		panel.buttons = new GameObject[numbers.Length];
		for (int i = 0; i < numbers.Length; i++) {
			GameObject tile = sliced(panel.contentlv1, "dalvivik" + numbers[i], "tile").gameObject;
			tile.AddComponent<BoxCollider>();
			tile.AddComponent<tk2dUIItem>();
			text(tile, "name", "第" + numbers[i] + "分校");
			panel.buttons[i] = tile;
		}
		return root;
	}

	/// <summary>
	/// Builds the full version-update page. It has a top bar anchored through its tk2dCameraAnchor
	/// and a bottom anchor at y -4.8, half of the 9.6 screen height down. It also holds name and
	/// info frames with their texts, a progress bar, a spinner sprite, and the update and debug
	/// buttons.
	/// </summary>
	static GameObject panelUpdate() {
		GameObject root = prefab("PanelUpdate");
		PanelUpdate panel = root.AddComponent<PanelUpdate>();
		panel.up = topBar(root, "up", "版本更新").GetComponent<tk2dCameraAnchor>();
		panel.down = make("down", root, 0, -4.8f).AddComponent<tk2dCameraAnchor>();
		panel.codename = text(root, "codename").gameObject;
		panel.nameSprite = sliced(root, "nameBG", "frame_name", 0, 0.5f);
		panel.nameText = text(panel.nameSprite.gameObject, "name");
		panel.infoSprite = sliced(root, "infoBG", "frame_info");
		panel.infoText = text(panel.infoSprite.gameObject, "info");
		panel.jinduProgress = sliced(root, "jindu", "jindu", -2.9f, -1);
		panel.loading = sliced(root, "loading", "loading").gameObject;
		panel.button = button(root, "button", root, "onButton", "更 新", 0, -2);
		button(root, "buttonDebug", root, "onDebugPress", null, 0, 4);
		return root;
	}

	/// <summary>
	/// The HTML page starts at x 6.4, one screen width to the right, and at z -3. It has a back
	/// button on its top bar and a bare BoxCollider child named htmlBox.
	/// </summary>
	static GameObject panelHtml() {
		GameObject root = prefab("PanelHtml");
		PanelHtml panel = root.AddComponent<PanelHtml>();
		root.transform.localPosition = new Vector3(6.4f, 0, -3);
		panel.upL1 = topBar(root, "upL1", "");
		panel.pTop = make("pTop", panel.upL1, 0, -0.9f);
		button(panel.upL1, "buttonBack", root, "onButtonBack", "返 回", -2.8f, -0.4f);
		panel.htmlBox = make("htmlBox", root).AddComponent<BoxCollider>();
		return root;
	}

	// The light and voice exam sounds: two tabs, each clip button named as its Resources/sound clip.
	static GameObject panelVoice() {
		GameObject root = prefab("PanelVoice");
		PanelVoice panel = root.AddComponent<PanelVoice>();
		panel.buttonPress = new Color(0.8f, 0.8f, 0.8f);
		panel.pTop = make("pTop", root, 0, -1);
		panel.buttonLight = tab(root, "buttonLight", "onButtonLight", "title1", -1.2f);
		panel.buttonVoice = tab(root, "buttonVoice", "onButtonVoice", "title2", 1.2f);
		button(root, "buttonBack", root, "onBack", "返 回", -2.8f, -0.3f);
		panel.panelLight = make("panelLight", root);
		panel.panelVoice = make("panelVoice", root);
		// Only the voice tab scrolls: its clips go into the area's content child, while the light
		// clips sit directly on panelLight.
		tk2dUIScrollableArea area = panel.panelVoice.AddComponent<tk2dUIScrollableArea>();
		area.contentContainer = make("content", panel.panelVoice);
		panel.buttonLights = clips(panel.panelLight, "light");
		panel.buttonVoices = clips(area.contentContainer, "voice");
		// playVoice, a sprite with an animator, is kept on the panel only as a template.
		GameObject play = prefab("playVoice");
		play.AddComponent<tk2dSprite>().spriteName = "playVoice";
		play.AddComponent<tk2dSpriteAnimator>();
		panel.playVoiceInstantiate = play;
		return root;
	}

	/// <summary>
	/// A tab is a sprite with a collider and a tk2dUIItem that sends the given click method to
	/// root, so that method must exist on a component there. Every tab sits at y -0.5; only x
	/// differs.
	/// </summary>
	static GameObject tab(GameObject root, string name, string method, string sprite, float x) {
		GameObject go = make(name, root, x, -0.5f);
		go.AddComponent<tk2dSprite>().spriteName = sprite;
		go.AddComponent<BoxCollider>();
		tk2dUIItem item = go.AddComponent<tk2dUIItem>();
		item.sendMessageTarget = root;
		item.SendMessageOnClickMethodName = method;
		return go;
	}

	/// <summary>
	/// Always makes three buttons per tab, named name1 to name3 and stacked 1.2 apart from y -2, at
	/// -2, -3.2 and -4.4. They get no message target and an empty method name, and the caller keeps
	/// the returned array.
	/// </summary>
	static GameObject[] clips(GameObject parent, string name) {
		GameObject[] buttons = new GameObject[3];
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i] = button(parent, name + (i + 1), null, "", null, 0, -2 - i * 1.2f);
			sliced(buttons[i], "button", "speaker").gameObject.AddComponent<MeshRenderer>();
			// Any name other than light is labelled 语音, so voice2 shows 语音2.
			text(buttons[i], "t", (name == "light" ? "灯光" : "语音") + (i + 1));
		}
		return buttons;
	}
}
