// The screens searched by typed text: the coach cars (PanelButtonL3: a car, its students, a
// student's progress) and the coach's students (PanelButtonR2JLY: a student's progress).
using UnityEngine;

public static partial class Scenes {
	static GameObject panelCars() {
		GameObject root = listPanel<PanelButtonL3>("", out PanelButtonL3 panel);
		GameObject top = root.transform.Find("top").gameObject;
		panel.inputK = make("inputK", top);
		panel.inputString = inputField(panel.inputK, root, "请输入车号");
		panel.buttonSearch = button(top, "buttonSearch", root, "onButtonSearchv1", "搜 索", 2.6f, -0.4f);
		GameObject car = tile("car", true, "CLBH", "GKDWNAME", "TBRS", "shuliang", "JLYXM", "ZXRS");
		listLevel(root, panel, "lv1", car, null);
		listLevel(root, panel, "lv2", studentTile(false, "GKDWNAME", "XM", "SFZMHM", "COD_NAME1", "k1sj", "MOBILE", "DABH", "XCKSSJ"), null);
		listLevel(root, panel, "lv3", tile("flow", false, "info1", "info2", "info3"), null);
		panel.upL3_p2 = listLevel(root, null, "lv3_p2", null, null);
		return root;
	}

	static GameObject panelCoachStudents() {
		GameObject root = listPanel<PanelButtonR2JLY>("", out PanelButtonR2JLY panel);
		GameObject top = root.transform.Find("top").gameObject;
		panel.title.gameObject.SetActive(false);
		panel.buttonReflesh.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = "onButtonSearch";
		panel.buttonReflesh.transform.Find("text").GetComponent<TextMesh>().text = "搜 索";
		panel.inputBG = make("inputBG", top);
		panel.inputString = inputField(panel.inputBG, root, "");
		listLevel(root, panel, "lv1", studentTile(false, "GKDWNAME", "XM", "SFZMHM", "k1sj", "MOBILE", "xygw", "xckksj", "DABH"), null);
		listLevel(root, panel, "lv2", tile("flow", false, "info1", "info2", "info3"), null);
		panel.upL2_p2 = listLevel(root, null, "lv2_p2", null, null);
		return root;
	}

	// A text field in the top bar: a touch on it opens the keyboard (onInputTouch), its text shows
	// what is typed.
	static TextMesh inputField(GameObject parent, GameObject target, string placeholder) {
		GameObject field = button(parent, "inputField", target, "onInputTouch", null, 0.2f, -0.4f);
		return text(field, "inputString", placeholder);
	}
}
