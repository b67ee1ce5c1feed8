/*
 * Logs in and checks the menu's messages, branch choice, update entries, title banner and web
 * page. Messages are read both from the badge on screen and from PlayerPrefs.json, which is parsed
 * with System.Text.Json and searched with a regex for each MsgID. Banner pages are driven by wait,
 * swipe and tap commands.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 6-10: messages, branch choice, menu, title banner, web page.
public class MenuTests {
	[Fact]
	public void messagesCountUnreadOnceAndClearWhenRead() {
		using (App app = new App()) {
			string screen = app.Do("tap login/buttonLogin");
			Assert.Contains("menu/infoTitle/num \"2\"", screen);
			// A push callback after login must not count the same unread messages again, so the
			// badge stays at 2.
			screen = app.Do("send msg UMengPushCallBack x");
			Assert.Contains("menu/infoTitle/num \"2\"", screen);
			// Kept newest first, under the device's MAC.
			string kept = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(app.dataFolder, "PlayerPrefs.json")))["00000000-0000-0000-0000-000000000000"];
			// The regex takes each MsgID in stored order, so 103,102,101 shows the newest is kept
			// first.
			Assert.Equal("103,102,101", string.Join(",", Regex.Matches(kept, "\"MsgID\":\"(\\d+)\"").Select(m => m.Groups[1].Value)));
			// Reporting 102 and 103 as read, with a trailing comma in the list, removes the badge
			// entirely.
			screen = app.Do("send msg sendInfoToServer 102,103,");
			Assert.DoesNotContain("menu/infoTitle", screen);
		}
	}

	[Fact]
	public void aBranchMustBeChosenAndBringsItsMessages() {
		using (App app = new App("ZONG_XIAO_XIAO_ZHANG")) {
			// Escape right after the ZONG_XIAO_XIAO_ZHANG login leaves the branch picker open and
			// holding the key.
			string screen = app.Do("tap login/buttonLogin", "key Escape");
			Assert.Contains("key PanelSelectZX(Clone)", screen);
			screen = app.Do("tap PanelSelectZX(Clone)/scroll/contentlv1/dalvivik2");
			Assert.DoesNotContain("PanelSelectZX", screen);
			Assert.Contains("menu/fxNum \"2 队\"", screen);
			Assert.Contains("menu/infoTitle/num \"1\"", screen);
			Assert.Contains("key menu", screen);
			screen = app.Do("tap menu/buttonR4");
			// Reopening the picker through buttonR4 tints the chosen branch's tile with the colour
			// in the checked text.
			Assert.Contains("PanelSelectZX(Clone)/scroll/contentlv1/dalvivik2 [tile] RGBA(1.000, 0.800, 0.000, 1.000)", screen);
			screen = app.Do("tap PanelSelectZX(Clone)/scroll/contentlv1/dalvivik1");
			Assert.Contains("menu/fxNum \"1 队\"", screen);
			// Switching to dalvivik1 changes the team count and moves the badge to that branch's
			// messages, from 1 to 2.
			Assert.Contains("menu/infoTitle/num \"2\"", screen);
		}
	}

	[Fact]
	public void menuChecksForUpdatesAndOpensTheUpdateScreen() {
		using (App app = new App(data: "update")) {
			// The optional update panel is closed first so that the login button beneath it can be
			// tapped.
			string screen = app.Do("tap PanelUpdateMini(Clone)/buttonClose", "tap login/buttonLogin", "tap menu/buttonCheckUpdate");
			Assert.Contains("PanelUpdateMini(Clone)/info \"新版本说明\"", screen);
			screen = app.Do("tap PanelUpdateMini(Clone)/buttonClose", "tap menu/buttonUpdate");
			Assert.Contains("PanelUpdate(Clone)/nameBG/name \"发现新版本，请点击更新\"", screen);
			screen = app.Do("tap PanelUpdate(Clone)/button");
			Assert.Contains("PanelUpdate(Clone)/button/text \"安 装\"", screen);
			Assert.Contains("key PanelUpdate(Clone)", screen);
		}
	}

	[Fact]
	public void bannerPagesTurnOpenTheirLinkAndEnlarge() {
		using (App app = new App()) {
			string screen = app.Do("tap login/buttonLogin");
			Assert.Contains("title/1 [localHead]", screen);
			// After 7 seconds the banner has turned from page 1 to page 2.
			screen = app.Do("wait 7");
			Assert.Contains("title/2 [texture 640x209]", screen);
			// A swipe of -50 moves forward to page 3, whose texture is twice the size of page 2's;
			// +50 moves back.
			screen = app.Do("swipe title/2 -50");
			Assert.Contains("title/3 [texture 1280x418]", screen);
			screen = app.Do("swipe title/3 50", "tap title/2");
			Assert.Contains("PanelHtml(Clone) <http://127.0.0.1:", screen);
			// Tapping head2 shows a mask and gives the key to title; Escape removes the mask and
			// returns the key to menu.
			screen = app.Do("key Escape", "tap title/head2");
			Assert.Contains("mask", screen);
			Assert.Contains("key title", screen);
			screen = app.Do("key Escape");
			Assert.DoesNotContain("mask", screen);
			Assert.Contains("key menu", screen);
		}
	}

	// With no pages from the service, the local page is the default one: KE_LONG links it to its web page.
	[Theory]
	[InlineData("KE_LONG", true)]
	[InlineData("FEN_XIAO_XIAO_ZHANG", false)]
	public void theDefaultPageLinksOnlyInKeLong(string apkType, bool links) {
		using (App app = new App(apkType, "students")) {
			string screen = app.Do("tap login/buttonLogin", "tap title/1");
			Assert.Equal(links, screen.Contains("PanelHtml(Clone) <https://banners.example/res/banner/banner1/>"));
			Assert.DoesNotContain("exception", app.Errors);
		}
	}

	[Fact]
	public void webPageOpensBelowTheTopBarAndBackClosesIt() {
		using (App app = new App()) {
			string screen = app.Do("tap login/buttonLogin", "tap menu/buttonR3");
			Assert.Contains("PanelHtml(Clone) <https://schoolservice.example/KLres/KLtools/KLZXwebs/>", screen);
			Assert.Contains("key PanelHtml(Clone)", screen);
			screen = app.Do("key Escape");
			Assert.DoesNotContain("PanelHtml", screen);
			Assert.Contains("key menu", screen);
		}
	}

	[Fact]
	public void aFailedOrHiddenImageHasNoPage() {
		using (App app = new App(data: "banner")) {
			string screen = app.Do("tap login/buttonLogin", "swipe title/1 -50");
			Assert.Contains("title/2 [texture 640x209]", screen);
			// Two dots mean that only two pages remain with the banner data.
			Assert.Equal(2, screen.Split("title/dot(Clone)").Length - 1);
			// From page 2 a forward swipe wraps round to local page 1.
			screen = app.Do("swipe title/2 -50");
			Assert.Contains("title/1 [localHead]", screen);
		}
	}

	// FX: the only image fails and two local pages stay; JLY: every page is hidden. Either way the
	// local page stands alone.
	[Theory]
	[InlineData("FEN_XIAO_XIAO_ZHANG")]
	[InlineData("JIAO_LIAN_YUAN")]
	public void withNoImageTheLocalPageStandsAlone(string apkType) {
		using (App app = new App(apkType, "banner")) {
			// wait 7 would turn the page if a second one existed; tapping the lone page must raise
			// no exception.
			string screen = app.Do("tap login/buttonLogin", "wait 7", "tap title/1");
			Assert.Contains("title/1 [localHead]", screen);
			Assert.DoesNotContain("title/dot(Clone)", screen);
			Assert.DoesNotContain("exception", app.Errors);
		}
	}
}
