// The students screens (PanelButtonL1, PanelButtonL1FX, PanelButtonL1JLY): totals by stage, (FX: the
// units of a stage,) the students, one student's progress, the statistics and the timing view.
using UnityEngine;

public static partial class Scenes {
	static GameObject panelStudents<T>(bool fx) where T : MonoBehaviour {
		GameObject root = listPanel<T>("进度统计", out T panel);
		Transform top = root.transform.Find("top");
		top.Find("buttonReflesh").gameObject.SetActive(false);
		link(panel, "buttonStatistics", button(top.gameObject, "buttonStatistics", root, "onButtonStatistics", "统 计", 2.6f, -0.4f));
		GameObject student = studentTile(true, "gkdwname", "XM", "SFZMHM", "xygw", "k1sj", "MOBILE", "XCKSSJ", "DABH");
		GameObject stage = tile("stage", true, "name", "nameState", "info1", "info2");
		GameObject year = tile("year", false, "info1", "info2");
		GameObject flow = tile("flow", false, "info1", "info2", "info3");
		if (fx) {
			listLevel(root, panel, "lv1", stage, "tip1");
			listLevel(root, panel, "lv2", tile("unit", true, "GKDWNAME", "info1", "info2"), "tip2");
			listLevel(root, panel, "lv2_p2", year, null);
			listLevel(root, panel, "lv3", student, "tip3");
			listLevel(root, panel, "lv4", flow, null);
			link(panel, "upL4_p2", listLevel(root, null, "lv4_p2", null, null));
		} else {
			listLevel(root, panel, "lv1", stage, "tip1");
			listLevel(root, panel, "lv2", student, "tip2");
			listLevel(root, panel, "lv2_p2", year, null);
			listLevel(root, panel, "lv3", flow, null);
			link(panel, "upL3_p2", listLevel(root, null, "lv3_p2", null, null));
		}
		return root;
	}

	// A student tile: its fields, the unit name with its background, the call and timing buttons.
	static GameObject studentTile(bool highlight, string unit, params string[] fields) {
		GameObject student = tile("student", highlight, fields);
		text(student, unit);
		sliced(student, unit + "bg", "frame_unit");
		button(student, "buttonCall", null, "", "电话", 2.4f, 0.6f);
		button(student, "buttonPerson", null, "", "计时", 2.4f, -0.6f);
		return student;
	}
}
