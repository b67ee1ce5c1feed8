/*
 * Shows a smaller update dialog built from a server JSON record. The intro text fills a scrollable
 * area, the URL becomes the download address, and MstUptFlag decides whether the dialog may be
 * closed. The update button first needs storage permission, then runs downloadApp, whose progress
 * Update draws; once the file is saved, the same button installs. Closing stops the download,
 * tells the login panel when the dialog was opened from there, clears its keyMonitor slot and
 * destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class PanelUpdateMini : MonoBehaviour {

	//进度条
	public tk2dSlicedSprite jinduProgress;
	
	//安装提示
	public GameObject button;
	public GameObject buttonClose;
	
	//描述信息
	public TextMesh info;
	
	//百分比
	public TextMesh percentText;
	
	//Loading效果
	public GameObject loading;
	
	private GameObject panelLogin = null;
	
	private string appUrl = null;			//下载地址
	private string appSavePath = null;		//存储地址
	private WWW wwwDownload = null;
	
	private bool isInstall = false;			//下载完成后开启，点击按钮时安装
	private bool isDownload = false;		//点击更新后开启，平时禁用Update()执行
	private bool isExit = false;			//判断是否退出
	/// <summary>
	/// Counts presses of onButtonSkip; at ten the dialog closes even when isCanClose is false.
	/// </summary>
	private int skip = 0;					//强制更新跳过数
	private bool isCanClose = true;			//判断能否跳出
	private bool isFromLogin = true;		//判断从登录界面出来的，还是从主界面出来的，登录界面出来时：判断是否直接登录vs下载更新
	
	private void Start() {
		//esc按键监听
		setCurrentGO();
		//穿透问题，
		UIAdjustment();
	}

	private void Update() {
		if (isDownload && wwwDownload != null) {
			// The bar starts at a base width of 20 and adds up to 336: progress 0.5 gives 188, and
			// the text shows "50%" with no decimals.
			jinduProgress.dimensions = new Vector2(20 + wwwDownload.progress * 336, 31);
			percentText.text = (wwwDownload.progress * 100).ToString("f0") + "%";
		}
	}

	/**--------------------------生命周期------------------------*/
	void UIAdjustment() {						//UI调整，
		if (UIadaptation.getXY().x >= UIadaptation.getXY().y) {

		}else {
			
		}
	}
	/**KeyMonitor-------------------------------------------------*/
	void setCurrentGO() {
		keyMonitor.getInstance().PanelUpdate = gameObject;
	}
	void onKeyCode(KeyCode kc) {
		if(kc == KeyCode.A || kc == KeyCode.Escape) {
			// A closable dialog closes on back; a forced one uses the two-press, two-second quit
			// window instead.
			if (isCanClose) {
				onButtonClose();
			}else {
				if(isExit) {
					Application.Quit();
				}else {
					isExit = true;
					StartCoroutine(waitExit());
				}
			}
		}
	}
	/**KeyMonitor-------------------------------------------------*/
	
	/**按钮-------------------------------------------------*/
	void onButtonUpdate() {
		// Installing needs read permission and downloading needs write permission; when
		// GetPermissions returns false, nothing else happens.
		if (isInstall) {
			bool isHavePermission = UnityControl.GetPermissions("read", "请在\"设置\">\"应用\">\"权限\"中开存储启权限");
			if (isHavePermission) {
				UnityControl.InstallApp(appSavePath);
			}
		}else {
			bool isHavePermission = UnityControl.GetPermissions("write", "请在\"设置\">\"应用\">\"权限\"中开启存储权限");
			if (isHavePermission) {
				//Loading效果
				button.SetActive(false);
				loading.SetActive(true);
				isDownload = true;
				// Started by name so that onButtonClose can stop it with
				// StopCoroutine("downloadApp").
				StartCoroutine("downloadApp");
			}
		}
	}
	
	void onButtonClose() {
		//停止下载
		StopCoroutine("downloadApp");
		// Stopping the coroutine does not end the request, so the WWW is disposed as well.
		if (wwwDownload != null) {
			wwwDownload.Dispose();wwwDownload = null;
		}
		if (isFromLogin) {
			// panelLogin is set only when init received "login", and only that case sends
			// closeUpdate.
			panelLogin.SendMessage("closeUpdate");
		}else {
			
		}
		//销毁自己
		keyMonitor.getInstance().PanelUpdate = null;
		Destroy(gameObject);
	}
	
	void onButtonSkip() {
		skip++;
		if (skip >= 10) {
			onButtonClose();
		}
	}
	
	/**按钮-------------------------------------------------*/
	
	
	
	
	/**赋值----------------------------------------*/
	void init(object[] obs) {
		//判断从登录界面出来的，还是从主界面出来的，登录界面出来时：判断是否直接登录vs下载更新
		if ((obs[1] as string).Equals("login")) {
			// An obs[1] of "login" marks an opening from the login panel, and obs[2] must then
			// hold that panel's GameObject.
			isFromLogin = true;
			panelLogin = (obs[2] as GameObject);
		}else {
			isFromLogin = false;
		}
		//初始化数据－描述，地址
		string json = obs[0] as string;
		
		// obs[0] is the server reply. It is wrapped under a data field so a bare array parses, and
		// only its first element's Intro, URL and MstUptFlag are used.
		string str3 = "{\"data\":" + json + "}";
        MyJson.JsonNode_Object ddd3 = MyJson.Parse(str3) as MyJson.JsonNode_Object;
        IList<MyJson.IJsonNode> lll3 = ddd3["data"].AsList();
        IDictionary<string, MyJson.IJsonNode> jjj3 = lll3[0].asDict();
        string mesString2 = jjj3["Intro"].ToString();
		info.text = string.Empty;
		
        appUrl = "http://" + jjj3["URL"].ToString();
		// MstUptFlag "0" allows closing; any other value hides the close button and makes back act
		// as quit.
		if (jjj3["MstUptFlag"].ToString().Equals("0")) {
			isCanClose = true;
			buttonClose.SetActive(true);
		}else {
			isCanClose = false;
			buttonClose.SetActive(false);
		}
		// The text is wrapped at width 3.7 first, so the rendered height read next matches the
		// wrapped lines and sets the scroll content length.
		MyTool.getWrapByRegexTextMesh(info, mesString2, 3.7f);
		float size = info.renderer.bounds.size.y;
		GetComponent<tk2dUIScrollableArea>().ContentLength = size;
	}
	/**赋值----------------------------------------*/
	
	
	
	
	
	
	
	/**表现----------------------------------------*/
	IEnumerator downloadApp() {
		wwwDownload = new WWW(appUrl);
		yield return wwwDownload;
		if (wwwDownload.error != null) {
			Debug.Log(wwwDownload.error);
			UnityControl.Toast("连接错误", ToastGravity.ToastGravityBottom);
			// Clearing isDownload stops Update, and because isInstall is still false the button
			// starts a fresh download.
			isDownload = false;
			wwwDownload.Dispose();wwwDownload = null;
			//按钮还原，隐藏进度
			loading.SetActive(false);
			button.SetActive(true);
			jinduProgress.dimensions = new Vector2(20, 31);
			percentText.text = "0%";
		}else {
			//停止Update()刷新
			isDownload = false;
			
			//可以安装
			isInstall = true;
			//地址
			string dir = UnityControl.GetExternalFilesDir();
			// The file is saved as app.apk under the directory from GetExternalFilesDir, replacing
			// any earlier file.
			appSavePath = dir + "/app.apk";
			File.WriteAllBytes(appSavePath, wwwDownload.bytes);
			//释放
			wwwDownload.Dispose();wwwDownload = null;
			//隐藏进度条,安装提示
			loading.SetActive(false);
			button.SetActive(true);
			//安装
			button.transform.FindChild("t").GetComponent<TextMesh>().text = "安装";
			bool isHavePermission = UnityControl.GetPermissions("read", "请在\"设置\">\"应用\">\"权限\"中开启存储权限");
			if (isHavePermission) {
				UnityControl.InstallApp(appSavePath);
			}
		}
	}
	/**表现----------------------------------------*/
	
	
	
	
	
	/**底层----------------------------------------*/
	IEnumerator waitExit() {
		//提示退出
		UnityControl.Toast("再按一次返回键退出", ToastGravity.ToastGravityBottom);
		yield return new WaitForSeconds(2);
		isExit = false;
	}
	/**底层----------------------------------------*/
}
