/*
 * Walks the exam panels of each login variant: the session list, an optional plan level, and the
 * students sorted into result groups. It also checks blank tiles, empty answers and a failed
 * request. Paths share the L2 prefix, and each Escape climbs one level, so the number of Escapes
 * matches the depth opened.
 */
using Xunit;

// Job 12: the exam screens, a session's students grouped by result.
public class ExamTests {
	const string L2 = "PanelButtonL2(Clone)", sessions = L2 + "/upL1/panel_scorlllv1/contentlv1/", groups = L2 + "/upL2/panel_scorlllv2/contentlv2/";

	// Each pass code to its group (0 pending, 3 failed, 1 absent, 2 passed), an unknown one nowhere.
	[Fact]
	public void sessionsThenTheirStudentsByResultAndBack() {
		using (App app = new App()) {
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonL2");
			Assert.Contains(sessions + "K1/KS_KEMU \"科目二\"", screen);
			// Session K1 fills all four groups: 刘一, 陈二, 孙三 and 李四 each land in one group, 周五
			// appears in none, and no group shows the blank 暂无 tile.
			screen = app.Do("tap " + sessions + "K1");
			Assert.Contains(groups + "dailuru/examinee(Clone)/xm \"刘一\"", screen);
			Assert.Contains(groups + "quekao/examinee(Clone)/xm \"陈二\"", screen);
			Assert.Contains(groups + "jige/examinee(Clone)/xm \"孙三\"", screen);
			Assert.Contains(groups + "bujige/examinee(Clone)/xm \"李四\"", screen);
			Assert.DoesNotContain("周五", screen);
			Assert.DoesNotContain("暂无", screen);
			screen = app.Do("key Escape", "key Escape");
			Assert.DoesNotContain(L2, screen);
			Assert.Contains("key menu", screen);
		}
	}

	[Fact]
	public void fxOpensAPlanBetweenSessionAndStudents() {
		// FEN_XIAO_XIAO_ZHANG adds a plan level, so three Escapes are needed here where the plain
		// panel needs two.
		using (App app = new App("FEN_XIAO_XIAO_ZHANG")) {
			const string fx = "PanelButtonL2FX(Clone)";
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonL2", "tap " + fx + "/upL1/panel_scorlllv1/contentlv1/K1");
			Assert.Contains(fx + "/upL2/panel_scorlllv2/contentlv2/00040020/total \"5\"", screen);
			screen = app.Do("tap " + fx + "/upL2/panel_scorlllv2/contentlv2/00040020");
			Assert.Contains(fx + "/upL3/panel_scorlllv3/contentlv3/bujige/examinee(Clone)/xm \"李四\"", screen);
			screen = app.Do("key Escape", "key Escape", "key Escape");
			Assert.Contains("key menu", screen);
		}
	}

	[Fact]
	public void jlySeesTheCoachsExaminees() {
		using (App app = new App("JIAO_LIAN_YUAN")) {
			const string jly = "PanelButtonL2JLY(Clone)";
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonL2", "tap " + jly + "/upL1/panel_scorlllv1/contentlv1/K1");
			Assert.Contains(jly + "/upL2/panel_scorlllv2/contentlv2/jige/examinee(Clone)/xm \"刘一\"", screen);
			Assert.DoesNotContain("李四", screen);
		}
	}

	// An empty group keeps a blank tile: after a refresh, and when the answer is empty.
	[Fact]
	public void emptyGroupsKeepABlankTile() {
		using (App app = new App()) {
			// The refresh reloads session K2. 吴六 fills only jige, so the other three groups each
			// get one blank tile and jige gets none.
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonL2", "tap " + sessions + "K2", "tap " + L2 + "/top/buttonReflesh");
			Assert.Contains(groups + "jige/examinee(Clone)/xm \"吴六\"", screen);
			foreach (string empty in new[] { "dailuru", "bujige", "quekao" })
				Assert.Contains(groups + empty + "/blankTile(Clone)/text \"暂无\"", screen);
			Assert.DoesNotContain(groups + "jige/blankTile", screen);
		}
		using (App app = new App(data: "exams")) {
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonL2", "tap " + sessions + "K1");
			// Splitting on the blank text gives one piece more than it has matches, so 4 means one
			// blank per group when the exams data answers empty.
			Assert.Equal(4, screen.Split("/blank/text \"暂无\"").Length - 1);
			Assert.DoesNotContain(L2 + "/progress", screen);
		}
	}

	// A failed request leaves the list empty and stops the spinner.
	[Fact]
	public void aFailedRequestStopsTheSpinner() {
		using (App app = new App("JIAO_LIAN_YUAN", "exams")) {
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonL2");
			// With the exams data the JIAO_LIAN_YUAN request fails: no K1 session and no spinner,
			// and the screen still lists the JLY panel under key.
			Assert.DoesNotContain("contentlv1/K1", screen);
			Assert.DoesNotContain("/progress", screen);
			Assert.Contains("key PanelButtonL2JLY(Clone)", screen);
		}
	}
}
