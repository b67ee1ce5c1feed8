/*
 * Searches coach cars and a coach's students by typed text and follows each hit to its detail
 * levels. Each search reads the field, and the screen shows both the filtered field text and the
 * list found, so one screen checks both the text filter and the match.
 */
using Xunit;

// Jobs 13 and 15: coach cars and the coach's students, searched by typed text.
public class SearchTests {
	const string L3 = "PanelButtonL3(Clone)", cars = L3 + "/upL1/panel_scorlllv1/contentlv1/";
	const string R2 = "PanelButtonR2JLY(Clone)", found = R2 + "/upL1/panel_scorlllv1/contentlv1/student(Clone)";

	[Fact]
	public void aCarItsStudentsAndAStudentsProgress() {
		using (App app = new App()) {
			// a1234 finds 京A1234学 although it is typed in lower case, so matching ignores letter
			// case.
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonL3", "tap " + L3 + "/top/inputK/inputField", "type a1234", "tap " + L3 + "/top/buttonSearch");
			Assert.Contains(cars + "京A1234学/JLYXM \"【赵教练】\"", screen);
			Assert.DoesNotContain("京B5678学", screen);
			screen = app.Do("tap " + cars + "京A1234学");
			// The title shows the car number without its first two characters: 京A1234学 becomes
			// 1234学.
			Assert.Contains(L3 + "/top/title \"在学学员明细 - 1234学\"", screen);
			const string student = L3 + "/upL2/panel_scorlllv2/contentlv2/student(Clone)";
			screen = app.Do("tap " + student + "/buttonCall", "tap " + student);
			Assert.Contains("contentlv3/flow(Clone)/info3 \"待录成绩\"", screen);
			screen = app.Do("key Escape", "key Escape", "key Escape");
			Assert.Contains("key menu", screen);
		}
	}

	[Fact]
	public void theCoachFindsAStudentAndItsProgress() {
		using (App app = new App("JIAO_LIAN_YUAN")) {
			// LY is typed without tapping the field first, and it finds 刘一 but not 刘二.
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonR2", "type LY", "tap " + R2 + "/top/buttonReflesh");
			Assert.Contains(found + "/GKDWNAME \"城东分校 - 京A1234学\"", screen);
			Assert.DoesNotContain("刘二", screen);
			screen = app.Do("tap " + found + "/buttonCall", "tap " + found);
			Assert.Contains(R2 + "/top/title \"刘一\"", screen);
			Assert.Contains("contentlv2/flow(Clone)/info3 \"不及格\"", screen);
			screen = app.Do("key Escape", "key Escape");
			Assert.Contains("key menu", screen);
		}
	}

	// The placeholder is not searched; letters and digits, 7 at most, are; no match empties the list.
	[Fact]
	public void carNumbersAreFilteredAndThePlaceholderRefused() {
		using (App app = new App()) {
			// Searching while the placeholder 请输入车号 is still in the field leaves the full list,
			// 京B5678学 included.
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonL3", "tap " + L3 + "/top/buttonSearch");
			Assert.Contains(L3 + "/top/inputK/inputField/inputString \"请输入车号\"", screen);
			Assert.Contains(cars + "京B5678学", screen);
			screen = app.Do("tap " + L3 + "/top/inputK/inputField", "type 京a-12345678", "tap " + L3 + "/top/buttonSearch");
			// 京a-12345678 keeps a123456: 京 and the dash are dropped, and the 7-character limit
			// cuts the 7 and the 8.
			Assert.Contains("inputString \"a123456\"", screen);
			Assert.DoesNotContain("京A1234学", screen);
			Assert.DoesNotContain(L3 + "/progress", screen);
		}
	}

	// XUN_LUO searches its own unit's cars only.
	[Fact]
	public void xunLuoSearchesItsUnitsCars() {
		using (App app = new App("XUN_LUO")) {
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonL3");
			Assert.Contains(cars + "京A1234学", screen);
			Assert.DoesNotContain("京B5678学", screen);
		}
	}

	// Nothing typed is not searched; letters, digits and Chinese, 10 at most, are; no match finds nobody.
	[Fact]
	public void coachSearchTextIsFilteredAndEmptyRefused() {
		using (App app = new App("JIAO_LIAN_YUAN")) {
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonR2", "tap " + R2 + "/top/buttonReflesh");
			Assert.DoesNotContain("student(Clone)", screen);
			screen = app.Do("type 刘-Labcdefghij", "tap " + R2 + "/top/buttonReflesh");
			// 刘-Labcdefghij keeps 刘Labcdefgh: the dash is dropped and 10 characters remain, which
			// cuts i and j.
			Assert.Contains("inputString \"刘Labcdefgh\"", screen);
			Assert.DoesNotContain("student(Clone)", screen);
			screen = app.Do("tap " + R2 + "/top/inputBG/inputField", "type 刘", "tap " + R2 + "/top/buttonReflesh");
			Assert.Contains("刘二", screen);
		}
	}
}
