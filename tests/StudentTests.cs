/*
 * Walks the students panels level by level for each login variant: stage totals, a stage's
 * students, one student's progress flow and timing data, and the statistics page. Each tap opens
 * one level and each Escape closes one, so the Escape counts follow the depth reached. Empty
 * stages, empty answers, unreadable answers and failed requests must leave no student rows and no
 * spinner.
 */
using Xunit;

// Job 11: the students screens, level by level.
public class StudentTests {
	const string L1 = "PanelButtonL1(Clone)", stage1 = L1 + "/upL1/panel_scorlllv1/contentlv1/1";
	const string students = L1 + "/upL2/panel_scorlllv2/contentlv2/student(Clone)";

	[Fact]
	public void totalsStudentsProgressTimingStatisticsAndBack() {
		using (App app = new App()) {
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonL1");
			// The title counts 3 students in study, and stage 1 shows ( 1 / 1 ).
			Assert.Contains(L1 + "/top/title \"进度统计-在学3\"", screen);
			Assert.Contains(stage1 + "/info2 \"( 1 / 1 )\"", screen);
			screen = app.Do("tap " + stage1, "tap " + students + "/buttonCall", "tap " + students);
			Assert.Contains(L1 + "/top/title \"刘一\"", screen);
			// A failed result is drawn red at full alpha, and the colour is part of the checked
			// text.
			Assert.Contains("contentlv3/flow(Clone)/info3 \"不及格\" RGBA(1.000, 0.000, 0.000, 1.000)", screen);
			screen = app.Do("key Escape", "tap " + students + "/buttonPerson");
			Assert.Contains(L1 + "/top/title \"计时数据 - 刘一\"", screen);
			// Two Escapes close the timing and student levels before the statistics button is
			// tapped.
			screen = app.Do("key Escape", "key Escape", "tap " + L1 + "/top/buttonStatistics");
			Assert.Contains("contentlv2_p2/1/info1 \"2026年\"", screen);
			screen = app.Do("key Escape", "key Escape");
			Assert.DoesNotContain(L1, screen);
			Assert.Contains("key menu", screen);
		}
	}

	[Fact]
	public void fxGoesThroughTheUnitsOfAStage() {
		using (App app = new App("FEN_XIAO_XIAO_ZHANG")) {
			const string fx = "PanelButtonL1FX(Clone)";
			// A drag of the list, then a tap on a stage: the tap opens it.
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonL1", "scroll " + fx + "/upL1/panel_scorlllv1 0", "tap " + fx + "/upL1/panel_scorlllv1/contentlv1/1");
			Assert.Contains(fx + "/upL2/panel_scorlllv2/contentlv2/00040030/GKDWNAME \"城西分校\"", screen);
			screen = app.Do("tap " + fx + "/upL2/panel_scorlllv2/contentlv2/00040020", "tap " + fx + "/upL3/panel_scorlllv3/contentlv3/student(Clone)");
			Assert.Contains("contentlv4/flow(Clone)/info3 \"待录成绩\"", screen);
			// The FEN_XIAO_XIAO_ZHANG panel has a unit level between stage and students, so four
			// Escapes are needed to reach the menu.
			screen = app.Do("key Escape", "key Escape", "key Escape", "key Escape");
			Assert.Contains("key menu", screen);
		}
	}

	[Fact]
	public void jlySeesOnlyTheCoachsStudents() {
		using (App app = new App("JIAO_LIAN_YUAN")) {
			const string jly = "PanelButtonL1JLY(Clone)";
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonL1", "tap " + jly + "/upL1/panel_scorlllv1/contentlv1/1");
			Assert.Contains(jly + "/top/title \"科目一\"", screen);
			Assert.Contains("contentlv2/student(Clone)/XM \"刘一\"", screen);
			Assert.DoesNotContain("陈二", screen);
			screen = app.Do("key Escape", "tap " + jly + "/top/buttonStatistics");
			// Under JIAO_LIAN_YUAN the statistics count only the coach's students, 1 in the
			// checked cell.
			Assert.Contains("contentlv2_p2/1/info2 \"1\"", screen);
		}
	}

	// A closed tip stays closed when the list reloads; an open one comes back with it.
	[Fact]
	public void aClosedTipDoesNotComeBackOnRefresh() {
		using (App app = new App()) {
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonL1", "tap " + stage1, "tap " + L1 + "/top/buttonReflesh");
			Assert.Contains("panel_scorlllv2/tip2", screen);
			screen = app.Do("tap " + L1 + "/upL2/panel_scorlllv2/tip2/buttonClose", "tap " + L1 + "/top/buttonReflesh");
			Assert.DoesNotContain("tip2", screen);
			// The student rows still reload, so only the tip is held back.
			Assert.Contains(students + "/XM \"刘一\"", screen);
		}
	}

	// A stage of nobody opens nothing; an empty answer and a failed request leave an empty level
	// without a spinner.
	[Fact]
	public void emptyStagesAnswersAndFailedRequests() {
		using (App app = new App(data: "students")) {
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonL1", "tap " + L1 + "/upL1/panel_scorlllv1/contentlv1/2");
			// Tapping stage 2, which has nobody, leaves the title on the stage totals.
			Assert.Contains(L1 + "/top/title \"进度统计-在学2\"", screen);
			screen = app.Do("tap " + stage1);
			Assert.Contains(L1 + "/top/title \"科目一\"", screen);
			Assert.DoesNotContain("student(Clone)", screen);
			Assert.DoesNotContain(L1 + "/progress", screen);
			// An answer that can't be read is told as a connection error, not read as students.
			screen = app.Do("key Escape", "tap " + L1 + "/upL1/panel_scorlllv1/contentlv1/3");
			Assert.Contains(L1 + "/top/title \"科目三\"", screen);
			Assert.DoesNotContain("student(Clone)", screen);
			Assert.DoesNotContain(L1 + "/progress", screen);
			Assert.DoesNotContain("exception", app.Errors);
			screen = app.Do("key Escape", "tap " + L1 + "/top/buttonStatistics");
			Assert.Contains(L1 + "/top/title \"统计\"", screen);
			// The failed statistics request shows the 统计 title with no year rows.
			Assert.DoesNotContain("year", screen);
			Assert.DoesNotContain(L1 + "/progress", screen);
		}
	}
}
