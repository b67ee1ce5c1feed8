/*
 * Starts the app under each login variant and data set and checks the start-up screens. These
 * cover the login scene per variant, the update panels (optional, forced, downloaded), expired and
 * soon-expiring schools, the school list, registration and the way from login to the menu. Each
 * App is disposed at the end of its using block, and a fresh one is built whenever the variant or
 * data changes.
 */
using System.IO;
using Xunit;

// Jobs 1-5: start, update check, login by device, register, enter.
public class LoginTests {
	[Theory]
	[InlineData("JIAO_XUE_BANG", "login", "王教学")]
	[InlineData("FEN_XIAO_XIAO_ZHANG", "loginFX", "李分校")]
	[InlineData("JIAO_LIAN_YUAN", "loginJLY", "赵教练")]
	[InlineData("ZONG_XIAO_XIAO_ZHANG", "loginZX", "张总校")]
	[InlineData("KE_LONG", "loginZX", "王教学")]
	public void startPicksTheVariantsLoginSceneAndLogsIn(string apkType, string scene, string user) {
		using (App app = new App(apkType)) {
			// Do with no commands returns the screen as it stands after start-up.
			string screen = app.Do();
			Assert.Contains("scene " + scene + "\n", screen);
			Assert.Contains("android\n", screen);
			Assert.Contains("audio\n", screen);
			Assert.Contains("login/nameBG/name \"" + user + "\"", screen);
			Assert.Contains("login/buttonLogin", screen);
			// Logged in: the banner's pages and the message badge, but for the 总校模式 (no banner, no
			// branch yet).
			bool zx = apkType == "ZONG_XIAO_XIAO_ZHANG";
			// The banner dot and the badge count must appear together for every variant except
			// ZONG_XIAO_XIAO_ZHANG, and both must be absent there.
			Assert.Equal(!zx, screen.Contains("title/dot(Clone)") && screen.Contains("menu/infoTitle/num"));
			Assert.DoesNotContain("exception", app.Errors);
		}
	}

	[Fact]
	public void updateCanBeClosedOrDownloaded() {
		using (App app = new App(data: "update")) {
			string screen = app.Do();
			Assert.Contains("login/nameBG/name \"发现新版本\"", screen);
			Assert.Contains("PanelUpdateMini(Clone)/info \"新版本说明\"", screen);
			Assert.Contains("key PanelUpdateMini(Clone)", screen);
			screen = app.Do("tap PanelUpdateMini(Clone)/button");
			Assert.Contains("PanelUpdateMini(Clone)/button/t \"安装\"", screen);
			// The download writes app.apk into app.dataFolder, and its content is compared
			// exactly, trailing newline included.
			Assert.Equal("placeholder app file\n", File.ReadAllText(Path.Combine(app.dataFolder, "app.apk")));
			screen = app.Do("tap PanelUpdateMini(Clone)/buttonClose");
			Assert.DoesNotContain("PanelUpdateMini", screen);
			Assert.Contains("login/nameBG/name \"王教学\"", screen);
		}
	}

	[Fact]
	public void aForcedUpdateIsNotClosedButTenSkipsGoOn() {
		using (App app = new App(data: "forced")) {
			// Escape does not close a forced update, and the panel has no close button.
			string screen = app.Do("key Escape");
			Assert.DoesNotContain("PanelUpdateMini(Clone)/buttonClose", screen);
			Assert.Contains("PanelUpdateMini(Clone)/info", screen);
			// The loop taps skip nine times, for i from 1 to 9, and the panel stays; the tenth
			// tap, below, closes it.
			for (int i = 1; i < 10; i++) screen = app.Do("tap PanelUpdateMini(Clone)/skip");
			Assert.Contains("PanelUpdateMini", screen);
			screen = app.Do("tap PanelUpdateMini(Clone)/skip");
			Assert.DoesNotContain("PanelUpdateMini", screen);
			Assert.Contains("login/buttonLogin", screen);
		}
	}

	[Fact]
	public void expiredAndOutdatedSchools() {
		using (App app = new App(data: "expired")) {
			string screen = app.Do();
			Assert.Contains("login/infoBG/info \"应用已过期，请联系续费\"", screen);
			// Replace removes login/buttonDebug first, so only that button may remain while every
			// other login button is gone.
			Assert.DoesNotContain("login/button", screen.Replace("login/buttonDebug", ""));
			// What lies under the login panel can't be touched, and the phone calls the login panel never.
			screen = app.Do("tap menu/buttonR4", "send login onButtonLogin");
			Assert.Contains("covered by login", screen);
			Assert.DoesNotContain("PanelVoice", screen);
			Assert.Contains("key login", screen);
		}
		using (App app = new App(data: "outdated")) {
			string screen = app.Do();
			Assert.Contains("PanelOutdate(Clone)/text \"3天后到期\"", screen);
			Assert.Contains("key PanelOutdate(Clone)", screen);
			screen = app.Do("key Escape");
			Assert.DoesNotContain("PanelOutdate", screen);
			Assert.Contains("key login", screen);
			Assert.Contains("login/buttonLogin", screen);
		}
	}

	[Fact]
	public void severalSchoolsAreListedAndTheChosenOneLogsIn() {
		using (App app = new App(data: "schools")) {
			string screen = app.Do();
			Assert.Contains("PanelSchool(Clone)/contentlv1/school1/name \"城北驾校\"", screen);
			// Escape does not close the school list: the next tap on school1 still reaches it and
			// shows the expired tip.
			screen = app.Do("key Escape", "tap PanelSchool(Clone)/contentlv1/school1");
			Assert.Contains("PanelSchool(Clone)/tip \"应用已过期，请联系续费\"", screen);
			Assert.Contains("key PanelSchool(Clone)", screen);
			screen = app.Do("tap PanelSchool(Clone)/contentlv1/school2");
			Assert.DoesNotContain("PanelSchool", screen);
			Assert.Contains("login/infoBG/info \"城南驾校\"", screen);
			// Choosing school2 logs into it directly, and its own expiry notice follows.
			Assert.Contains("PanelOutdate(Clone)/text \"7天后到期\"", screen);
		}
	}

	[Fact]
	public void registerRefusesEmptyFieldsThenRegistersOnce() {
		using (App app = new App(data: "unregistered")) {
			string screen = app.Do();
			Assert.Contains("login/buttonRegister", screen);
			screen = app.Do("tap login/buttonRegister", "tap register/buttonConfirm");
			Assert.Contains("register/buttonConfirm", screen);
			Assert.Contains("key login", screen);
			// The typed text keeps 25 characters: the dash and the space are dropped, leaving 10
			// digits and the letters a to o.
			screen = app.Do("tap register/idBG", "type 1101-0119 80abcdefghijklmnopqrstuvwxyz", "tap register/buttonConfirm");
			Assert.Contains("register/idBG/id \"1101011980abcdefghijklmno\"", screen);
			Assert.Contains("register/buttonConfirm", screen);
			screen = app.Do("tap register/xmBG", "type 张三", "tap register/buttonConfirm");
			Assert.DoesNotContain("register", screen);
			// A second registration stays on the form with no spinner, so a device registers only
			// once.
			screen = app.Do("tap login/buttonRegister", "tap register/buttonConfirm");
			Assert.Contains("register/buttonConfirm", screen);
			Assert.DoesNotContain("progressRegister", screen);
			screen = app.Do("key Escape");
			Assert.DoesNotContain("register", screen);
		}
	}

	[Fact]
	public void loginEntersTheMenuAndBackTwiceQuits() {
		using (App app = new App()) {
			string screen = app.Do("tap login/buttonLogin");
			Assert.DoesNotContain("login/", screen);
			Assert.Contains("key menu", screen);
			app.Do("key Escape");
			// app.Exited is given the second Escape from the menu and must report that the app
			// quit.
			Assert.True(app.Exited("key Escape"));
		}
		using (App app = new App("ZONG_XIAO_XIAO_ZHANG")) {
			string screen = app.Do("tap login/buttonLogin");
			Assert.Contains("PanelSelectZX(Clone)/scroll/contentlv1/dalvivik1/name \"第1分校\"", screen);
			Assert.Contains("key PanelSelectZX(Clone)", screen);
		}
	}
}
