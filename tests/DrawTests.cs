/*
 * Drives the app through App.Do command strings and checks the returned screen text. The draws
 * panel opens on its filter first, and area and place choices rebuild each other, reach the draw
 * list and survive leaving the panel.
 */
using System.IO;
using Xunit;

// Job 16: exam places and draws under seven filters kept between visits.
public class DrawTests {
	/// <summary>
	/// Both path constants build on R3, so a rename of the panel's root object changes only R3.
	/// </summary>
	const string R3 = "PanelButtonR3(Clone)", draws = R3 + "/upL1/panel_scorlllv1/contentlv1/draw(Clone)/";
	const string filter = R3 + "/upL2_filter/panel_scorlllv2_filter/contentlv2_filter/";

	[Fact]
	public void theFilterOpensFirstThenTheDrawsFollowIt() {
		using (App app = new App()) {
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonR2");
			Assert.Contains(R3 + "/top/title \"条件筛选\"", screen);
			Assert.Contains(filter + "kaochang/3/name \"东丽路考\"", screen);
			screen = app.Do("key Escape");
			Assert.Contains(draws + "ExamPlace \"东丽路考\"", screen);
			Assert.Contains(draws + "PTYYRS \"30\"", screen);
			Assert.DoesNotContain("东丽考场", screen);
			screen = app.Do("key Escape");
			Assert.Contains("key menu", screen);
		}
	}

	// A new area rebuilds the place options; the chosen place is saved escaped and shown unescaped.
	[Fact]
	public void placesFollowTheAreaAndChoicesAreKept() {
		using (App app = new App()) {
			app.Do("tap login/buttonLogin", "tap menu/buttonR2", "tap " + filter + "fensuo/button");
			string screen = app.Do("tap " + filter + "fensuo/2");
			Assert.Contains(filter + "kaochang/2/name \"东丽路考\"", screen);
			Assert.DoesNotContain("西青路考", screen);
			// Place index 2 is tapped after the area change, so it names an entry of the rebuilt
			// list, not of the list seen before.
			screen = app.Do("tap " + filter + "kaochang/button", "tap " + filter + "kaochang/2", "key Escape");
			Assert.Contains(draws + "ZQC \"2天\"", screen);
			Assert.DoesNotContain("5天", screen);
			// The file is read from app.dataFolder after the filter has closed, so the choice is
			// already written by then.
			Assert.Contains("%e4%b8%9c%e4%b8%bd", File.ReadAllText(Path.Combine(app.dataFolder, "PlayerPrefs.json")));
			screen = app.Do("key Escape", "tap menu/buttonR2");
			Assert.Contains(filter + "fensuo/name \"津东分所\"", screen);
			Assert.Contains(filter + "kaochang/name \"东丽路考\"", screen);
			Assert.Contains(filter + "kaochang/2/arrow5", screen);
		}
	}
}
