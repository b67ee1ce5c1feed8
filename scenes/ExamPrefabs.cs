// The exam screens (PanelButtonL2, PanelButtonL2FX, PanelButtonL2JLY): the exam sessions, (FX: the
// plans of a session,) and a session's students under the pending, failed, absent and passed groups.
using UnityEngine;

public static partial class Scenes {
	static GameObject panelExams<T>(bool fx) where T : MonoBehaviour {
		GameObject root = listPanel<T>("考试信息", out T panel);
		listLevel(root, panel, "lv1", tile("session", false, "KS_DATE", "KS_CX", "KS_KEMU", "kszt", "ckrs", "ckpct", "bjgrs", "ckpct1", "qkrs", "qbckrs"), null);
		if (fx) listLevel(root, panel, "lv2", tile("plan", false, "GKDWNAME", "pass", "total"), null);
		string last = fx ? "lv3" : "lv2";
		GameObject level = listLevel(root, panel, last, tile("examinee", false, "xm", "sfzh"), null);
		GameObject blank = tile("blankTile", false);
		text(blank, "text", "暂无");
		link(panel, "tileInstantiateBlank" + last, blank);
		GameObject content = level.transform.Find("panel_scorll" + last).Find("content" + last).gameObject;
		string[] groups = { "dailuru", "bujige", "quekao", "jige" };
		string[] labels = { "待录成绩", "不及格", "缺考", "及格" };
		for (int i = 0; i < groups.Length; i++) {
			GameObject group = sliced(content, groups[i], "group").gameObject;
			text(group, "text", labels[i]);
			text(sliced(group, "blank", "blankTile", 0, -0.5f).gameObject, "text", "暂无");
		}
		return root;
	}
}
