/*
 * Drives a full-screen update panel: on init it either shows an update button for a known download
 * address or slides in and asks the server whether a newer version exists. The isCheckUpdate,
 * isDownload and isInstall flags decide what the single button does, and the check and download
 * coroutines set them as results arrive. While a download runs, Update reads wwwDownload to
 * stretch the progress bar and print the percentage. A finished download is written to persistent
 * storage and handed to UnityControl.InstallApp. The back key quits only on a second press within
 * two seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;

public class PanelUpdate : MonoBehaviour {

	public tk2dCameraAnchor up;
	public tk2dCameraAnchor down;
	public GameObject loading;
	public GameObject button;
	public TextMesh nameText;
	public TextMesh infoText;
	public GameObject codename;
	public tk2dSlicedSprite nameSprite;
	public tk2dSlicedSprite infoSprite;
	public tk2dSlicedSprite jinduProgress;
	
	/// <summary>
	/// Set by the first back press and cleared two seconds later by waitExit; a second press while
	/// it is true quits the application.
	/// </summary>
	private bool isExit = false;
	private bool isCheckUpdate = false;
	private bool isDownload = false;
	private string appUrl = null;
	private string appSavePath = null;
	private bool isInstall = false;
	private WWW wwwDownload = null;

	/// <summary>
	/// Countdown for onDebugPress. It equals zero only once, on the tenth press, because later
	/// presses push it below zero, so ShowDeviceToken runs at most once.
	/// </summary>
	private int debugPressMax = 10;
	
	private void Start() {
		//esc按键监听
		setCurrentKeyGO();
		//穿透问题，
		UIAdjustment();
		//获取本地版本号并显示
		getAppVersion();
	}

	private void Update() {
		// isDownload becomes true as soon as a new version is known, before any request exists.
		// The null check keeps this idle until downloadApp assigns wwwDownload, and again after
		// the request is disposed.
		if (isDownload && wwwDownload != null) {
			// Width grows linearly with progress: at progress 0.5 and an x factor of 1 the bar is
			// 290 wide, with its height fixed at 63; at 0.25 the text reads "25.0%".
			jinduProgress.dimensions = new Vector2(wwwDownload.progress * 580 * UIadaptation.getXY().x, 63);
			infoText.text = (wwwDownload.progress * 100).ToString("f1") + "%";
		}
	}

	/**KeyMonitor-------------------------------------------------*/
	void setCurrentKeyGO() {
		keyMonitor.getInstance().CurrentReceiver = gameObject;
	}
	void onKeyCode(KeyCode kc) {
		// A press inside the isExit window quits; otherwise the window opens and waitExit closes
		// it after two seconds.
		if(kc == KeyCode.A || kc == KeyCode.Escape) {
			if(isExit) {
				Application.Quit();
			}else {
				isExit = true;
				StartCoroutine(waitExit());
			}
		}
	}
	/**KeyMonitor-------------------------------------------------*/





	/**--------------------------生命周期------------------------*/
	void UIAdjustment() {						//UI调整，
		// Only when getXY().x does not exceed y are the sprite widths and the progress bar's x
		// position scaled by getOnly(); otherwise only the up and down anchors are moved.
		if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
			nameSprite.dimensions = new Vector2(nameSprite.dimensions.x * UIadaptation.getOnly(), nameSprite.dimensions.y);
			infoSprite.dimensions = new Vector2(infoSprite.dimensions.x * UIadaptation.getOnly(), infoSprite.dimensions.y);
			jinduProgress.dimensions = new Vector2(0, jinduProgress.dimensions.y);
			jinduProgress.gameObject.transform.localPosition = new Vector3(jinduProgress.gameObject.transform.localPosition.x * UIadaptation.getOnly(), 0, 0);
		}else {
			up.gameObject.transform.position = new Vector3(up.gameObject.transform.position.x, 4.8f * UIadaptation.getOnly(), -2);
			down.gameObject.transform.position = new Vector3(down.gameObject.transform.position.x, -4.8f * UIadaptation.getOnly(), -2);
		}
	}
	
	void getAppVersion() {
		StaticValue.appVersion = UnityControl.GetAppVersion();
		codename.GetComponent<TextMesh>().text = "V" + StaticValue.appVersion;
	}
	
	/// <summary>
	/// An empty appUrl means no address is known yet, so the panel enters check mode; a non-empty
	/// one goes straight to download mode. appUrl must not be null, since Equals is called on it.
	/// </summary>
	void init(string appUrl) {
		if (!appUrl.Equals(string.Empty)) {
			//init值为下载地址
			this.appUrl = appUrl;
			// The endless spin tween starts in both branches even though the loading object is
			// hidden here; later steps only toggle its visibility.
			loading.transform.DOLocalRotate(new Vector3(0, 0, -360), 1, RotateMode.LocalAxisAdd).SetLoops(-1);
			loading.SetActive(false);			//loading
			button.SetActive(true);				//点击更新
			button.transform.FindChild("text").GetComponent<TextMesh>().text = "更 新";
			jinduProgress.gameObject.SetActive(false);
			isDownload = true;
			//温馨提示
			nameText.text = "发现新版本，请点击更新";
			infoText.text = string.Empty;
			// The panel starts at x 6.4 and slides to 0 in 0.15 s; unlockAll runs only when the
			// slide ends.
			transform.localPosition = new Vector3(6.4f, 0, -2);
			transform.DOLocalMoveX(0, 0.15f).OnComplete(()=>{
				//panel动画结束
				LockScreen.getInstance().unlockAll();
			});				//UI出现
		}else {
			loading.transform.DOLocalRotate(new Vector3(0, 0, -360), 1, RotateMode.LocalAxisAdd).SetLoops(-1);
			loading.SetActive(false);			//loading
			button.SetActive(false);				//点击更新
			jinduProgress.gameObject.SetActive(false);
			isCheckUpdate = true;
			//温馨提示
			nameText.text = "检查更新中，请稍后";
			infoText.text = string.Empty;
			transform.localPosition = new Vector3(6.4f, 0, -2);
			transform.DOLocalMoveX(0, 0.15f).OnComplete(()=>{
				//panel动画结束
				LockScreen.getInstance().unlockAll();
				// The server check begins only after the slide-in has finished and input is
				// unlocked.
				StartCoroutine(checkUpdate());
			});				//UI出现
		}
	}
	/**--------------------------生命周期------------------------*/
	
	
	
	
	/**--------------------------通信A------------------------*/
	void analysisJsonUpdate(string str, bool isHaveNewApp) {
		// When there is no new version nothing changes, so the flags and texts set before the
		// check stay as they were.
		if (isHaveNewApp) {
			isDownload = true;
			isCheckUpdate = false;
			//温馨提示
			nameText.text = "发现新版本，请点击更新";
			infoText.text = string.Empty;
			loading.SetActive(false);
			button.SetActive(true);
			//点击修改
			button.transform.FindChild("text").GetComponent<TextMesh>().text = "更 新";
			jinduProgress.gameObject.SetActive(false);
			jinduProgress.dimensions = new Vector2(0, 63);
			
			// The reply is wrapped as the value of a data field so that a bare array parses as an
			// object. Only the first element's URL is read, so str must hold at least one object
			// with a URL key.
			string json = "{\"data\":" + str + "}";
			MyJson.JsonNode_Object jrb = MyJson.Parse(json) as MyJson.JsonNode_Object;
			IList<MyJson.IJsonNode> ll = jrb["data"].AsList();
			IDictionary<string, MyJson.IJsonNode> jrb2 = ll[0].asDict();
			appUrl = jrb2["URL"].ToString();
			appUrl = "http://" + appUrl;
			jrb2.Clear();
		}else {
			
		}
	}
	
	void onButton() {
		// The flags are checked in this order: download, then install, then check. downloadApp
		// clears isDownload before setting isInstall, so after a finished download the button
		// installs.
		if (isDownload) {
			loading.SetActive(true);
			//温馨提示
			nameText.text = "正在更新中，请稍后";
			infoText.text = string.Empty;
			button.SetActive(false);
			jinduProgress.gameObject.SetActive(true);
			jinduProgress.dimensions = new Vector2(0, 63);
			StartCoroutine(downloadApp());
		}else if (isInstall) {
			UnityControl.InstallApp(appSavePath);
		}else if (isCheckUpdate) {
			loading.SetActive(true);
			//温馨提示
			nameText.text = "检查更新中，请稍后";
			infoText.text = string.Empty;
			button.SetActive(false);
			jinduProgress.gameObject.SetActive(false);
			jinduProgress.dimensions = new Vector2(0, 63);
			StartCoroutine(checkUpdate());
		}
	}
	
	void onDebugPress() {
		debugPressMax--;
		if (debugPressMax == 0) {
			UnityControl.ShowDeviceToken();
		}
	}

	IEnumerator downloadApp() {
		wwwDownload = new WWW(appUrl);
		yield return wwwDownload;
		// On failure isDownload stays true, so the retry button runs downloadApp again with the
		// same appUrl.
		if (wwwDownload.error != null) {
			GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
			wwwDownload.Dispose();wwwDownload = null;
			//Loading效果
			loading.SetActive(false);
			button.SetActive(true);
			button.transform.FindChild("text").GetComponent<TextMesh>().text = "重 试";
			jinduProgress.dimensions = new Vector2(0, 63);
			jinduProgress.gameObject.SetActive(false);
			nameText.text = string.Empty;
			infoText.text = "请点击重试";
		}else {
			//结束
			isDownload = false;
			//可以安装
			isInstall = true;
			//地址
			appSavePath = Application.persistentDataPath + "/app.apk";
			// The whole body is written to app.apk in persistentDataPath, replacing any earlier
			// file, and installation starts at once; the button stays visible as another way to
			// start it.
			File.WriteAllBytes(appSavePath, wwwDownload.bytes);
			//释放
			wwwDownload.Dispose();wwwDownload = null;
			//结束提示
			nameText.text = "下载完成，请点击安装";
			infoText.text = string.Empty;
			//隐藏进度条
			loading.SetActive(false);
			button.SetActive(true);
			//点击修改
			button.transform.FindChild("text").GetComponent<TextMesh>().text = "安 装";
			jinduProgress.gameObject.SetActive(false);
			//安装
			UnityControl.InstallApp(appSavePath);
		}
	}
	
	IEnumerator checkUpdate() {
		// roleID comes from apkType: ANDROID gives 3, FEN_XIAO_XIAO_ZHANG gives 2, JIAO_LIAN_YUAN
		// gives 4, and anything else gives 1.
		string roleID = "3";
		if (StaticValue.apkType == APK_TYPE.ANDROID) {
			roleID = "3";
		}else if (StaticValue.apkType == APK_TYPE.FEN_XIAO_XIAO_ZHANG) {
			roleID = "2";
		}else if (StaticValue.apkType == APK_TYPE.JIAO_LIAN_YUAN) {
			roleID = "4";
		}else {
			roleID = "1";
		}
		string url = string.Empty;
		// Every platform branch builds the same query, sending the channel, the role and the
		// current version.
		if (Application.platform == RuntimePlatform.Android) {
			url = StaticValue.HttpHead + "MobileWP.asmx/GetAndroidVerisonInfo?sChannel=" + StaticValue.umengChannel + "&sRoleID=" + roleID + "&sVersion=" + StaticValue.appVersion;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			url = StaticValue.HttpHead +"MobileWP.asmx/GetAndroidVerisonInfo?sChannel=" + StaticValue.umengChannel + "&sRoleID=" + roleID + "&sVersion=" + StaticValue.appVersion;
		} else {
			url = StaticValue.HttpHead +"MobileWP.asmx/GetAndroidVerisonInfo?sChannel=" + StaticValue.umengChannel + "&sRoleID=" + roleID + "&sVersion=" + StaticValue.appVersion;
		}
		WWW www = new WWW(url);
		yield return www;
		// On error isCheckUpdate remains true, so the retry button reaches the check branch of
		// onButton.
		if (www.error != null) {
			GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
			//Loading效果
			loading.SetActive(false);
			//检查失败，点击重试
			button.SetActive(true);
			button.transform.FindChild("text").GetComponent<TextMesh>().text = "重 试";
			jinduProgress.dimensions = new Vector2(0, 63);
			jinduProgress.gameObject.SetActive(false);
			nameText.text = string.Empty;
			infoText.text = "请点击重试";
		}else {
			//xml转json
			string json = MyTool.getJsonStringFromXml(www.text);
			// A result of "error" is handled like a connection failure. A result starting with "0"
			// means there is no newer version, and anything else is parsed for the download
			// address.
			if (json.Equals("error")) {
				//Loading效果
				loading.SetActive(false);
				//检查失败，点击重试
				button.SetActive(true);
				button.transform.FindChild("text").GetComponent<TextMesh>().text = "重 试";
				jinduProgress.dimensions = new Vector2(0, 63);
				jinduProgress.gameObject.SetActive(false);
				nameText.text = string.Empty;
						infoText.text = "请点击重试";
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
			}else if (json.StartsWith("0")) {
				//解析数据
				analysisJsonUpdate(json, false);
			}else {
				//解析数据
				analysisJsonUpdate(json, true);
			}
		}
	}
	/**--------------------------通信B------------------------*/
	
	
	
	
	/**--------------------------底层------------------------*/
	IEnumerator waitExit() {
		//提示退出
		GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("再按一次返回键退出", ToastGravity.ToastGravityBottom);
		// These two seconds are the window in which a second back press quits.
		yield return new WaitForSeconds(2);
		isExit = false;
	}
	/**--------------------------底层------------------------*/
}
