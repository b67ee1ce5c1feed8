// The login scenes (login, loginFX, loginJLY, loginZX): the login and register panels, the menu,
// the title banner (not in loginZX's 总校模式) and the msg object.
using UnityEngine;

public static partial class Scenes {
	/// <summary>
	/// Builds one login scene from three flags. The menu comes first, since the banner keeps a link
	/// to it. Then come the msg object, the login screen at x 0 with its prefab templates, and the
	/// register screen at x 6.4. fx and jly choose the menu's panels, and zx adds the branch
	/// chooser.
	/// </summary>
	static void login(bool fx, bool jly, bool zx) {
		assets = null;
		GameObject menu = menuPanel(fx, jly, zx);
		// Login takes the 总校模式 (MsgZX, no banner) for ZONG_XIAO_XIAO_ZHANG only.
		bool zxMode = zx && StaticValue.apkType == APK_TYPE.ZONG_XIAO_XIAO_ZHANG;
		// In 总校模式 there is no banner, so Login's panel_title is null.
		GameObject title = zxMode ? null : titleBanner(menu);

		GameObject msg = make("msg");
		// The tag is how other code can find this object, which carries exactly one of Msg or
		// MsgZX.
		msg.tag = "msg";
		if (zxMode) msg.AddComponent<MsgZX>();
		else msg.AddComponent<Msg>();

		GameObject root = screen("login", 0);
		Login login = root.AddComponent<Login>();
		login.panel_menu = menu;
		login.panel_title = title;
		// These templates are built in full here and kept on Login. panel_selectInstantiate stays
		// null unless zx is set.
		login.panel_outdateInstantiate = panelOutdate();
		login.panel_updateMiniInstantiate = panelUpdateMini();
		login.panel_schoolInstantiate = panelSchool();
		login.panel_selectInstantiate = zx ? panelSelectZX() : null;
		login.loading = sliced(root, "loading", "splash").gameObject;
		login.codename = text(root, "codename").gameObject;
		login.nameSprite = sliced(root, "nameBG", "frame_name", 0, 0.5f);
		login.nameText = text(login.nameSprite.gameObject, "name");
		login.infoSprite = sliced(root, "infoBG", "frame_info", 0, 0);
		login.infoText = text(login.infoSprite.gameObject, "info");
		login.progress = sliced(root, "progress", "loading").gameObject;
		login.jinduProgress = sliced(root, "jindu", "jindu", -2.9f, -1);
		// All four main buttons share the spot (0, -2) and overlap, so which one shows is left to
		// Login.
		login.buttonLogin = button(root, "buttonLogin", root, "onButtonLogin", "登 录", 0, -2);
		login.buttonRegister = button(root, "buttonRegister", root, "onButtonRegister", "注 册", 0, -2);
		login.buttonUpdate = button(root, "buttonUpdate", root, "onButtonUpdate", "更 新", 0, -2);
		login.buttonRetry = button(root, "buttonRetry", root, "onButtonRetry", "重 试", 0, -2);
		button(root, "buttonDebug", root, "onDebugPress", null, 0, 4);

		// The register screen starts one screen width (6.4) to the right of the login screen,
		// outside its 6.4-wide area.
		GameObject register = screen("register", 6.4f);
		login.panel_register = register;
		make("up", register, 0, 4.8f);
		// The register controls live on the register screen but name root as their target, so
		// their handlers must be Login's methods.
		login.idBG = button(register, "idBG", root, "onInputTouchID", null, 0, 1);
		login.registerID = text(login.idBG, "id");
		login.xmBG = button(register, "xmBG", root, "onInputTouchXM", null, 0, 0);
		login.registerXM = text(login.xmBG, "xm");
		login.buttonConfirmRegister = button(register, "buttonConfirm", root, "onConfirmRegister", "确认注册", 0, -1.5f);
		login.progressRegister = spinner(register, "progressRegister");
		button(register, "buttonBack", root, "onButtonBack", "返 回", -2.8f, 4.3f);
	}

	// The login and register panels lie in front of the menu and the banner, and take every touch
	// that falls on them.
	static GameObject screen(string name, float x) {
		GameObject go = make(name);
		go.transform.localPosition = new Vector3(x, 0, -1);
		// The 6.4 by 9.6 collider, with zero depth, covers the whole area the panels are laid out
		// in.
		go.AddComponent<BoxCollider>().size = new Vector3(6.4f, 9.6f, 0);
		return go;
	}

	// The menu: eight buttons (left column 0, 1, 3, 7), the message badge, the branch count.
	static GameObject menuPanel(bool fx, bool jly, bool zx) {
		GameObject root = make("menu");
		PanelMenuZX menu = root.AddComponent<PanelMenuZX>();
		menu.head = sliced(root, "head", "head", 0, 3.75f).gameObject;
		string[] names = { "L1", "L2", "R1", "L3", "R2", "R3", "R4", "L4" };
		// Label 6, on R4, follows zx in the same way as the select panel built below: 分校 goes with
		// PanelSelectZX, and 灯光语音 goes with PanelVoice.
		string[] labels = { "学员", "考试", "约车", "教练车", "考场", "工具", zx ? "分校" : "灯光语音", "考试汇总" };
		menu.buttons = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++) {
			// The left buttons are indices 0, 1, 3 and 7 (L1, L2, L3, L4), and each button's row
			// is its place in its own column list. For example, index 3 (L3) is row 2 on the left,
			// at x -1.6 and y 1.5 - 2 × 1.4 = -1.3. Index 6 (R4) is row 3 on the right, at x 1.6
			// and y -2.7.
			bool left = i == 0 || i == 1 || i == 3 || i == 7;
			int row = left ? System.Array.IndexOf(new[] { 0, 1, 3, 7 }, i) : System.Array.IndexOf(new[] { 2, 4, 5, 6 }, i);
			GameObject b = button(root, "button" + names[i], root, "onButton" + names[i], null, left ? -1.6f : 1.6f, 1.5f - row * 1.4f);
			text(b, "text", labels[i], left ? -1.2f : 0.4f, 0);
			sliced(b, "image", "icon" + names[i]);
			menu.buttons[i] = b;
		}
		// Only L4, 考试汇总, gets a num text.
		text(menu.buttons[7], "num");
		menu.infoTitle = sliced(root, "infoTitle", "msg_badge", 2.8f, 4.4f).gameObject;
		menu.infoNum = text(menu.infoTitle, "num");
		// The message badge starts hidden, and its count goes in infoNum.
		menu.infoTitle.SetActive(false);
		menu.fxNum = text(root, "fxNum", "", 2.4f, 4.4f);
		menu.updateLoading = spinner(root, "updateLoading");
		menu.updateLoading.SetActive(false);
		button(root, "buttonCheckUpdate", root, "checkUpdate", "检查更新", -1.6f, -4.4f);
		button(root, "buttonUpdate", root, "onButtonUpdate", "版本更新", 1.6f, -4.4f);
		menu.panel_updateMiniInstantiate = panelUpdateMini();
		menu.panel_updateInstantiate = panelUpdate();
		menu.panel_htmlInstantiate = panelHtml();
		menu.panel_selectInstantiate = zx ? panelSelectZX() : panelVoice();
		// fx is tested before jly, so the FX variants win when both are set, and the plain
		// variants are used when neither is. R1 and R2 below ignore fx: jly alone picks the JLY or
		// coach-student variants.
		menu.panel_buttonL1Instantiate = fx ? panelStudents<PanelButtonL1FX>(true) : jly ? panelStudents<PanelButtonL1JLY>(false) : panelStudents<PanelButtonL1>(false);
		menu.panel_buttonL3Instantiate = panelCars();
		menu.panel_buttonR2Instantiate = jly ? panelCoachStudents() : panelDraws();
		menu.panel_buttonR1Instantiate = jly ? panelAppointments<PanelButtonL4JLY>() : panelAppointments<PanelButtonL4>();
		menu.panel_buttonR4Instantiate = panelSummary();
		menu.panel_buttonL2Instantiate = fx ? panelExams<PanelButtonL2FX>(true) : jly ? panelExams<PanelButtonL2JLY>(false) : panelExams<PanelButtonL2>(false);
		return root;
	}

	// The title banner: the local head page, the moving strip, the enlarged code page and its mask.
	static GameObject titleBanner(GameObject menu) {
		// The banner sits at y 3.75, the same height as the menu's head sprite, but as a separate
		// root object rather than a child of the menu.
		GameObject root = make("title", null, 0, 3.75f);
		PanelTitle title = root.AddComponent<PanelTitle>();
		title.panelMenu = menu;
		title.localHead = button(root, "localHead", root, "", null);
		title.localHead.name = "1";
		// localHead and head2 use down and up messages instead of a click. Presses go to
		// onDownTitle and onDownBanner, and both releases go into onUpTitle.
		title.localHead.GetComponent<tk2dUIItem>().SendMessageOnDownMethodName = "onDownTitle";
		title.localHead.GetComponent<tk2dUIItem>().SendMessageOnUpMethodName = "onUpTitle";
		title.moveContent = make("moveContent", root);
		title.head1 = sliced(root, "head1", "logo", -2, 0).gameObject;
		title.head2 = button(root, "head2", root, "", null, 2.4f, 0);
		title.head2.GetComponent<tk2dUIItem>().SendMessageOnDownMethodName = "onDownBanner";
		title.head2.GetComponent<tk2dUIItem>().SendMessageOnUpMethodName = "onUpTitle";
		// The mask lies over the whole screen, in front of the enlarged page: any touch shrinks it.
		title.mask = button(null, "mask", root, "onButtonOff");
		title.mask.transform.localPosition = new Vector3(0, 0, -3);
		title.mask.GetComponent<BoxCollider>().size = new Vector3(6.4f, 9.6f, 0);
		// Besides its full-screen collider at z -3, the mask also gets a tk2dButton, and it starts
		// hidden.
		title.mask.AddComponent<tk2dButton>();
		title.mask.SetActive(false);
		// arrayDot starts empty: dots and pages are left to be made from the dot and page
		// templates below.
		title.arrayDot = new GameObject[0];
		title.InstantiateDot = prefab("dot");
		title.InstantiateDot.AddComponent<tk2dSlicedSprite>().spriteName = "whitedot";
		GameObject page = prefab("page");
		page.AddComponent<SpriteRenderer>();
		page.AddComponent<BoxCollider>();
		page.AddComponent<tk2dUIItem>();
		title.InstantiateSp = page;
		// The banner has its own HTML panel template, separate from the menu's.
		title.panel_htmlInstantiate = panelHtml();
		return root;
	}
}
