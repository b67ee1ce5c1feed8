// The prefabs that the login scenes instantiate: PanelUpdateMini, PanelOutdate, PanelSchool and
// PanelSelectZX.
using UnityEngine;

public static partial class Scenes {
	static GameObject panelUpdateMini() {
		GameObject root = prefab("PanelUpdateMini");
		PanelUpdateMini panel = root.AddComponent<PanelUpdateMini>();
		root.AddComponent<tk2dUIScrollableArea>();
		panel.info = text(root, "info", "", -1.85f, 1);
		panel.jinduProgress = sliced(root, "jindu", "jindu", -1.7f, -1.2f);
		panel.percentText = text(root, "percent", "", 0, -1.2f);
		panel.loading = spinner(root, "loading");
		panel.loading.SetActive(false);
		panel.button = button(root, "button", root, "onButtonUpdate", null, 0, -1.8f);
		text(panel.button, "t", "更新");
		panel.buttonClose = button(root, "buttonClose", root, "onButtonClose", null, 1.9f, 2);
		button(root, "skip", root, "onButtonSkip", null, -1.9f, 2);
		return root;
	}

	static GameObject panelOutdate() {
		GameObject root = prefab("PanelOutdate");
		PanelOutdate panel = root.AddComponent<PanelOutdate>();
		panel.text = text(root, "text").gameObject;
		button(root, "buttonSure", root, "onButtonSure", "确 定", 0, -1);
		return root;
	}

	static GameObject panelSchool() {
		GameObject root = prefab("PanelSchool");
		PanelSchool panel = root.AddComponent<PanelSchool>();
		panel.upL1 = topBar(root, "upL1", "选择学校");
		panel.contentlv1 = make("contentlv1", root);
		panel.tip = text(root, "tip", "", 0, -4);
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
		tk2dUIScrollableArea area = scroll.AddComponent<tk2dUIScrollableArea>();
		area.scrollBar = make("scrollBar", scroll).AddComponent<tk2dUIScrollbar>();
		panel.panel_scorlllv1 = scroll;
		panel.contentlv1 = make("contentlv1", scroll);
		area.contentContainer = panel.contentlv1;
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
}
