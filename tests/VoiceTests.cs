/*
 * Opens the voice panel and checks that a clip's button hides while it plays, that a second clip
 * takes over, that a repeated tap stops it, and that a light clip ends by itself.
 */
using Xunit;

// Job 18: light and voice exam sounds.
public class VoiceTests {
	[Fact]
	public void clipsPlayStopAndSwitchAndBackCloses() {
		using (App app = new App("FEN_XIAO_XIAO_ZHANG")) {
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonR4");
			Assert.Contains("PanelVoice(Clone)/buttonVoice [title2_selected]", screen);
			screen = app.Do("tap PanelVoice(Clone)/panelVoice/content/voice1");
			Assert.Contains("voice1/button [speaker] hidden", screen);
			Assert.Contains("playVoice(Clone) [playVoice] playing", screen);
			screen = app.Do("tap PanelVoice(Clone)/panelVoice/content/voice2");
			Assert.Contains("voice1/button [speaker]\n", screen);
			Assert.Contains("voice2/button [speaker] hidden", screen);
			// Tapping the playing clip again stops it and removes the player.
			screen = app.Do("tap PanelVoice(Clone)/panelVoice/content/voice2");
			Assert.DoesNotContain("hidden", screen);
			Assert.DoesNotContain("playVoice", screen);
			screen = app.Do("tap PanelVoice(Clone)/buttonLight", "tap PanelVoice(Clone)/panelLight/light1");
			Assert.Contains("PanelVoice(Clone)/buttonLight [title1_selected]", screen);
			Assert.Contains("light1/button [speaker] hidden", screen);
			// Two seconds later the light clip has ended, and its button shows again.
			screen = app.Do("wait 2");
			Assert.DoesNotContain("hidden", screen);
			screen = app.Do("key Escape");
			Assert.DoesNotContain("PanelVoice", screen);
			Assert.Contains("key menu", screen);
		}
	}
}
