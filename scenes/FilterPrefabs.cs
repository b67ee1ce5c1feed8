// The screens listed under a picked filter: the appointments (PanelButtonL4, PanelButtonL4JLY: a
// subject and a period, then one student's appointments), the exam summary (PanelButtonR4: a time
// span) and the exam places' draws (PanelButtonR3: seven filter rows).
using UnityEngine;

public static partial class Scenes {
	static GameObject panelAppointments<T>() where T : MonoBehaviour {
		GameObject root = listPanel<T>("", out T panel);
		filterButton(root, panel, "筛 选");
		GameObject student = tile("appointment", false, "SFZMHM", "XM", "LasUploadTime", "YKCS", "GWNAME", "DABH", "mobile");
		sliced(student, "YKCSbg", "frame_count");
		button(student, "buttonCall", null, "", "电话", 2.4f, 0.6f);
		listLevel(root, panel, "lv1", student, null);
		listLevel(root, panel, "lv2", tile("attempt", false, "LasUploadTime", "point"), null);
		GameObject content = listLevel(root, panel, "lv2_filter", null, null).transform.Find("panel_scorlllv2_filter").Find("contentlv2_filter").gameObject;
		link(panel, "arrowKemu", choices(content, "titleKemu", 3.778f, "arrowKemu", new[] { "科目一", "科目四" }, new[] { "1", "4" }));
		link(panel, "arrowTime", choices(content, "titleTime", 3.038f, "arrowTime", new[] { "近7天", "近15天", "近30天", "近90天" }));
		return root;
	}

	static GameObject panelSummary() {
		GameObject root = listPanel<PanelButtonR4>("", out PanelButtonR4 panel);
		panel.buttonBack.transform.Find("text").gameObject.name = "t";
		filterButton(root, panel, "");
		GameObject subject = tile("subject", false, "name", "all", "pass", "percent");
		make("pic", subject, -2.4f, 0).AddComponent<tk2dSprite>();
		listLevel(root, panel, "lv1", subject, null);
		GameObject up = make("up", panel.contentlv1, 0, 2.7f);
		for (int i = 1; i <= 3; i++) {
			GameObject t = make("t" + i, up, i * 1.8f - 3.6f, 0);
			text(t, "name");
			text(t, "num", "", 0, -0.4f);
		}
		panel.titleUP = text(panel.contentlv1, "titleUP", "科目  参考  合格  合格率", 0, 1.9f).gameObject;
		listLevel(root, panel, "lv2", null, null);
		string[] spans = { "上周", "本周", "上月", "本月", "近90天", "本年度" };
		for (int i = 0; i < spans.Length; i++) text(option(panel.contentlv2, (i + 1).ToString(), 3.378f - i * 0.8f), "text", spans[i]);
		panel.arrowTime = sliced(panel.contentlv2, "arrowTime", "arrow").gameObject;
		return root;
	}

	static GameObject panelDraws() {
		GameObject root = listPanel<PanelButtonR3>("预约中签助手", out PanelButtonR3 panel);
		filterButton(root, panel, "筛 选");
		GameObject draw = tile("draw", true, "ZQC", "ExamPlace", "ExamDate", "ZHSJ", "CC", "CX", "PTYYRS", "PTJHRS");
		sliced(draw, "ZQCbg", "frame_count");
		sliced(draw, "ExamPlacebg", "frame_unit");
		listLevel(root, panel, "lv1", draw, "tip");
		GameObject content = listLevel(root, panel, "lv2_filter", null, null).transform.Find("panel_scorlllv2_filter").Find("contentlv2_filter").gameObject;
		string[][] rows = {
			new[] { "shijianduan", "近7天", "近15天", "近30天", "上周", "本周", "下周", "上月", "本月" },
			new[] { "shijiancha", "全部", "3天", "7天", "15天", "20天", "30天" },
			new[] { "fensuo", "全部", "津东分所", "津南分所", "津西分所", "津北分所", "滨海分所", "市所" },
			new[] { "kemu", "科目一", "科目二", "科目三", "科目四" },
			new[] { "kaochang", "全部" },
			new[] { "chexing", "全部", "A1", "A2", "A3", "B1", "B2", "C1", "C2", "C3" },
			new[] { "paixu", "按中签时间差排序", "按考场排序" }
		};
		panel.array = new GameObject[rows.Length];
		panel.arrows = new GameObject[rows.Length];
		for (int i = 0; i < rows.Length; i++) {
			panel.arrows[i] = choices(content, rows[i][0], 0, "arrow" + (i + 1), rows[i][1..]);
			panel.array[i] = content.transform.Find(rows[i][0]).gameObject;
		}
		panel.xInstantiate = option(null, "place");
		text(panel.xInstantiate, "name");
		return root;
	}

	// The top bar's filter button, its label in "t".
	static void filterButton(GameObject root, Component panel, string label) {
		GameObject filter = button(root.transform.Find("top").gameObject, "buttonFilter", root, "onButtonFilter", null, 1.4f, -0.4f);
		text(filter, "t", label);
		link(panel, "buttonFilter", filter);
	}

	// A touchable option row named by its code (a prefab when it has no parent).
	static GameObject option(GameObject parent, string code, float y = 0) {
		GameObject row = parent == null ? prefab(code) : make(code, parent, 0, y);
		row.AddComponent<tk2dSlicedSprite>().spriteName = "option";
		row.AddComponent<BoxCollider>();
		row.AddComponent<tk2dUIItem>();
		return row;
	}

	// A filter row: the chosen option's "name", the arrow "button" that opens the options, and the
	// option rows named by their codes (1, 2, ... unless given); gives the mark that sits on the
	// chosen one.
	static GameObject choices(GameObject parent, string name, float y, string arrow, string[] labels, string[] codes = null) {
		GameObject title = make(name, parent, 0, y);
		text(title, "name");
		button(title, "button", null, "", null, 2.4f, 0);
		for (int i = 0; i < labels.Length; i++) text(option(title, codes == null ? (i + 1).ToString() : codes[i]), "name", labels[i]);
		return sliced(parent, arrow, "arrow").gameObject;
	}
}
