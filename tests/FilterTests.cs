/*
 * Checks the appointment panel, with its subject and period filter and each student's attempts,
 * and the exam summary panel with its time-span filter, across login variants. A choice is made by
 * tapping a title's button, then a numbered option, then Escape to close the filter and load the
 * list. On a later visit the arrow marker shows the last choice.
 */
using Xunit;

// Jobs 14 and 17: appointments under a subject and period, and the exam summary under a time span.
public class FilterTests {
	const string L4 = "PanelButtonL4(Clone)", students = L4 + "/upL1/panel_scorlllv1/contentlv1/";
	const string filter = L4 + "/upL2_filter/panel_scorlllv2_filter/contentlv2_filter/";
	const string R4 = "PanelButtonR4(Clone)", subjects = R4 + "/upL1/panel_scorlllv1/contentlv1/subject(Clone)/name ";

	[Fact]
	public void appointmentsThenAStudentsAttempts() {
		using (App app = new App()) {
			// With no choice made yet, the title shows 科目一 over 近7天.
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonR1");
			Assert.Contains(L4 + "/top/title \"科目一 - 近7天\"", screen);
			Assert.Contains(students + "110101200001010011/YKCS \"3次\"", screen);
			// buttonCall is tapped before the row, and the row tap still opens the attempts level,
			// titled with the student's name and attempt count.
			screen = app.Do("tap " + students + "110101200001010011/buttonCall", "tap " + students + "110101200001010011");
			Assert.Contains(L4 + "/top/title \"刘一 - 3次\"", screen);
			Assert.Contains("contentlv2/attempt(Clone)/point \"92分\"", screen);
			screen = app.Do("key Escape", "key Escape");
			Assert.Contains("key menu", screen);
		}
	}

	[Fact]
	public void theCoachSeesOwnAppointments() {
		using (App app = new App("JIAO_LIAN_YUAN")) {
			const string jly = "PanelButtonL4JLY(Clone)/upL1/panel_scorlllv1/contentlv1/";
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonR1", "tap " + jly + "110101200001010011");
			Assert.Contains("contentlv2/attempt(Clone)/point \"85分\"", screen);
			Assert.DoesNotContain("陈二", screen);
		}
	}

	// Each choice goes into the query; the choice is kept for the next visit.
	[Fact]
	public void subjectAndPeriodChoicesAreQueriedAndKept() {
		using (App app = new App()) {
			app.Do("tap login/buttonLogin", "tap menu/buttonR1", "tap " + L4 + "/top/buttonFilter", "tap " + filter + "titleTime/button");
			string screen = app.Do("tap " + filter + "titleTime/4", "key Escape");
			Assert.Contains(students + "110101200001010022/XM \"陈二\"", screen);
			// After period option 4 and then subject option 4, the title reads 科目四 - 近90天, so the
			// period choice survives the later subject choice.
			screen = app.Do("tap " + L4 + "/top/buttonFilter", "tap " + filter + "titleKemu/button", "tap " + filter + "titleKemu/4", "key Escape");
			Assert.Contains(L4 + "/top/title \"科目四 - 近90天\"", screen);
			Assert.Contains("孙三", screen);
			Assert.DoesNotContain("刘一", screen);
			// Leaving to the menu, coming back and reopening the filter shows arrowKemu and
			// arrowTime under option 4, so both choices were restored.
			screen = app.Do("key Escape", "tap menu/buttonR1", "tap " + L4 + "/top/buttonFilter");
			Assert.Contains(filter + "titleKemu/4/arrowKemu", screen);
			Assert.Contains(filter + "titleTime/4/arrowTime", screen);
		}
	}

	[Fact]
	public void summaryOfTheSchoolByTimeSpan() {
		using (App app = new App("FEN_XIAO_XIAO_ZHANG")) {
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonL4");
			Assert.Contains(R4 + "/top/buttonFilter/t \"上周\"", screen);
			Assert.Contains(subjects + "\"科目二\"", screen);
			// A 0% share is drawn red at 0.7 alpha, and the colour is part of the checked text.
			Assert.Contains(R4 + "/upL1/panel_scorlllv1/contentlv1/subject(Clone)/percent \"0%\" RGBA(1.000, 0.000, 0.000, 0.700)", screen);
			screen = app.Do("key Escape");
			Assert.Contains("key menu", screen);
		}
	}

	// DRIVING_TRAINING sums its own unit's results: last week's 科目四 is another unit's.
	[Fact]
	public void summaryOfTheUnit() {
		using (App app = new App("DRIVING_TRAINING")) {
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonL4");
			Assert.Contains(subjects + "\"科目二\"", screen);
			Assert.DoesNotContain("科目四", screen);
		}
	}

	// Results of today, of 7 days ago and of a month ago fall in the spans that always hold them; the
	// chosen span is kept for the next visit.
	[Fact]
	public void eachTimeSpanAsksForItsDates() {
		using (App app = new App("FEN_XIAO_XIAO_ZHANG")) {
			app.Do("tap login/buttonLogin", "tap menu/buttonL4");
			// pick opens the span list, taps the option named by span, closes with Escape and
			// returns the screen after the reload.
			string pick(string span) => app.Do("tap " + R4 + "/top/buttonFilter", "tap " + R4 + "/upL2/panel_scorlllv2/contentlv2/" + span, "key Escape");
			// Spans 2, 3, 4 and 6 are told apart by which subjects appear; each Contains and
			// DoesNotContain pair pins which results fall inside that span's dates.
			string screen = pick("2");
			Assert.Contains(subjects + "\"科目一\"", screen);
			Assert.DoesNotContain("科目二", screen);
			Assert.DoesNotContain("科目三", screen);
			screen = pick("3");
			Assert.Contains(subjects + "\"科目三\"", screen);
			Assert.DoesNotContain("科目一", screen);
			screen = pick("4");
			Assert.Contains(subjects + "\"科目一\"", screen);
			Assert.DoesNotContain("科目三", screen);
			screen = pick("6");
			Assert.Contains(subjects + "\"科目一\"", screen);
			screen = pick("5");
			// Span 5 is checked by the count 5 in up/t1 rather than by subject.
			Assert.Contains(R4 + "/upL1/panel_scorlllv1/contentlv1/up/t1/num \"5\"", screen);
			screen = app.Do("key Escape", "tap menu/buttonL4");
			// Span 5 was the last pick, and on return the label reads 近90天.
			Assert.Contains(R4 + "/top/buttonFilter/t \"近90天\"", screen);
		}
	}
}
