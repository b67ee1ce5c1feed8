/*
 * Runs the startup screen. After an intro animation, it asks the server whether a newer app build
 * exists. It then gets the device code through the Android bridge and looks up the user bound to
 * it, which leads to login, registration, an expiry notice or a school picker. Each network step
 * is a WWW coroutine that reports back by toggling the same buttons and two text lines. lvNum
 * decides whether the device-code result starts a login lookup or a registration request, and
 * where errors appear. isCheckUpdate, isDownload and isInstall decide what the retry and update
 * buttons do.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using DG.Tweening;
using System.Collections.Generic;
using System;
using System.IO;

public class Login : MonoBehaviour {
	public GameObject panel_outdateInstantiate;
	public GameObject panel_updateMiniInstantiate;
	public GameObject panel_selectInstantiate;
	public GameObject panel_schoolInstantiate;
	public GameObject progress;
	public GameObject progressRegister;
	public GameObject loading;
	public GameObject buttonLogin;
	public GameObject buttonRegister;
	public GameObject buttonUpdate;
	public GameObject buttonConfirmRegister;
	public GameObject buttonRetry;
	public tk2dSlicedSprite jinduProgress;
	public GameObject panel_register;
	public GameObject panel_menu;
	public GameObject panel_title;

	public GameObject codename;

	public GameObject idBG;
	public GameObject xmBG;
	public TextMesh nameText;
	public TextMesh infoText;
	public tk2dSlicedSprite nameSprite;
	public tk2dSlicedSprite infoSprite;

	public TextMesh registerID;
	public TextMesh registerXM;

	/// <summary>
	/// Opened by onInputTouchID or onInputTouchXM and read every OnGUI call while visible;
	/// onButtonBack and onConfirmRegister deactivate it.
	/// </summary>
	private TouchScreenKeyboard keyboard;
			
	/// <summary>
	/// True for two seconds after the first back press on the login level; a second press inside
	/// that window quits the application.
	/// </summary>
	private bool isExit = false;
	private bool isDownload = false;
	private string appUrl;
	private string appSavePath;
	private bool isInstall = false;
	
	/// <summary>
	/// Kept as a field so that Update can read its progress each frame while isDownload is true; it
	/// is disposed and nulled on both outcomes of downloadApp.
	/// </summary>
	private WWW wwwDownload;
	
	private float percent = 0;

	private int lvNum = 1; //1:login 2:register
	private int inputType = 1; //1:touchID 2:touchXM
	/// <summary>
	/// Counts down once per onDebugPress; ShowDeviceToken fires only when it reaches exactly zero,
	/// so only on the tenth press.
	/// </summary>
	private int debugPressMax = 10;
	/// <summary>
	/// Starts true so that the first retry repeats the update check; analysisJsonUpdate and
	/// closeUpdate clear it, after which retry goes on to the download or the device lookup
	/// instead.
	/// </summary>
	private bool isCheckUpdate = true;
	
	// Use this for initialization
	void Start () {
		//初始化当前按键监控
		setCurrentKeyGO();
		//初始化UI效果
		UIAdjustment();
		//初始化登录界面
		init();
		//初始化应用
		getUmengChannel();
		// getUmengChannel and getAppVersion run synchronously here, but initUpdate only starts
		// after the intro tweens finish, so both StaticValue fields are already set when its URL
		// is built.
		getAppVersion();
	}
	
	// Update is called once per frame
	void Update () {
		// Both checks are needed: isDownload can be true before downloadApp has created
		// wwwDownload, and wwwDownload is nulled on completion.
		if(isDownload && wwwDownload != null){
			// The width scales the download fraction to 580 units times the horizontal UI factor,
			// with a fixed height of 63; at progress 0.5 and factor 1 the bar is 290 wide and the
			// text reads 50.0%.
			jinduProgress.dimensions = new Vector2(wwwDownload.progress * 580 * UIadaptation.getXY().x,63);
			infoText.text = (wwwDownload.progress*100).ToString("f1") + "%";
		}
	}
	
	void OnGUI(){
		//限制文本框输入的长度
		if (TouchScreenKeyboard.visible){
			// inputType says which field the one shared keyboard is editing, so the text is copied
			// to the ID field or the name field but never both.
			if(inputType == 1){
				// The ID field keeps only what getLetterAndNumberByRegex returns and is cut to 25
				// characters; a 30-character entry shows its first 25.
				string tempStr = MyTool.getLetterAndNumberByRegex(keyboard.text);
				if(tempStr.Length > 25){
					registerID.text = tempStr.Substring(0,25);
				}else{
					registerID.text = tempStr;
				}
			}else if(inputType == 2){
				// The name field takes the keyboard text unfiltered and caps it at 14 characters.
				string tempStr = keyboard.text;
				if(tempStr.Length > 14){
					registerXM.text = tempStr.Substring(0,14);
				}else{
					registerXM.text = tempStr;
				}
			}
		}
	}
	
	/// <summary>
  	/// 	初始化UI自适应
  	/// </summary>
	void UIAdjustment () {
		// Only screens that are no wider than tall in UIadaptation's factors are adjusted: the two
		// sprites widen by getOnly, the progress bar starts at zero width, and the register
		// panel's "up" child is scaled uniformly. Wider screens are left as they are.
		if(UIadaptation.getXY().x <= UIadaptation.getXY().y){
			//只适应高
			nameSprite.dimensions = new Vector2(nameSprite.dimensions.x * UIadaptation.getOnly(),nameSprite.dimensions.y);
			infoSprite.dimensions = new Vector2(infoSprite.dimensions.x * UIadaptation.getOnly(),infoSprite.dimensions.y);
			jinduProgress.dimensions = new Vector2(0,jinduProgress.dimensions.y);
			jinduProgress.gameObject.transform.localPosition = new Vector3(jinduProgress.gameObject.transform.localPosition.x * UIadaptation.getOnly(),0,0);
			panel_register.transform.FindChild("up").transform.localScale = new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1);
		}else{
			//只适应宽
		}
	}
	private void setCurrentKeyGO () {
		// Makes this object the target of keyMonitor, which is how onKeyCode is reached;
		// onButtonLogin hands the receiver to panel_menu before this object is destroyed.
		keyMonitor.getInstance().CurrentReceiver = gameObject;
	}
	
	private void onKeyCode (KeyCode kc) {
		//点击了返回键
		if (kc == KeyCode.AndroidBack || kc == KeyCode.Escape) {
			// On the login level the first back press only arms isExit and starts waitExit; on the
			// register level back slides the register panel away instead.
			if(lvNum == 1){
				if(isExit){
					Application.Quit();
				}else{
					isExit = true;
					StartCoroutine(waitExit());
				}
			}else if(lvNum == 2){
				onButtonBack();
			}
		}
	}
	
	/// <summary>
  	/// 	初始化相关效果
  	/// </summary>
	void init () {
		// Both spinners turn -360 degrees per second about their local axis and loop forever (-1
		// loops); they are shown and hidden later rather than restarted.
		progress.transform.DOLocalRotate(new Vector3(0,0,-360),1,RotateMode.LocalAxisAdd).SetLoops(-1);
		progressRegister.transform.FindChild("progress").DOLocalRotate(new Vector3(0,0,-360),1,RotateMode.LocalAxisAdd).SetLoops(-1);
		progressRegister.SetActive(false);
		buttonRetry.SetActive(false);
		buttonLogin.SetActive(false);
		buttonRegister.SetActive(false);
		buttonUpdate.SetActive(false);
		jinduProgress.gameObject.SetActive(false);
		nameText.text = string.Empty;
		infoText.text = "连接中";
		
		// The screen stays locked until the chained tweens end: a one-second Z-scale tween, then a
		// 0.15 s move of loading to x 6.4. Only then is loading destroyed and the update check
		// started.
		LockScreen.getInstance().lockAll();
		loading.transform.DOScaleZ(1,1.0f).OnComplete(() => {
			loading.transform.DOLocalMoveX(6.4f,0.15f).OnComplete(() => {
				LockScreen.getInstance().unlockAll();
				Destroy(loading);
				//请求更新
				StartCoroutine(initUpdate());
			});
		});
	}
	/// <summary>
  	/// 	设置友盟消息相关Tag
  	/// </summary>
	void setUmengMessage(){
		UnityControl.SetUMengMessage();
	}
	
	void getPhoneCodePermissions(string rs){
		// Only the exact reply "yes" requests the device code; any other reply leaves the retry
		// button as the way forward.
		if(rs.Equals("yes")){
			GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendGetPhoneCode(gameObject.name,"getPhoneCode");
		}else{
		    progress.SetActive(false);
		    buttonRetry.SetActive(true);
		}
	}
	
	void getPhoneInfo(){
		// When the permission is granted the device code is requested asynchronously and arrives
		// later in getPhoneCode, named by string. When it is refused, the register or login
		// controls are restored according to lvNum.
		bool rs = UnityControl.GetPermissions("imei","请在\"设置\">\"应用\">\"权限\"中开启获取手机信息权限");
		if(rs){
			GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendGetPhoneCode(gameObject.name,"getPhoneCode");
		}else if(lvNum == 2){
			//注册
			progressRegister.SetActive(false);
			buttonConfirmRegister.SetActive(true);
		}else{
		    progress.SetActive(false);
		    buttonRetry.SetActive(true);
		}
	}
	
	/// <summary>
  	/// 	调用原生代码-获取友盟APP更新
  	/// </summary>
	[System.Obsolete("友盟自动更新已经弃用", true)]
	void getUmengUpdate(){
		GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendGetUMengUpdate();
	}
	
	/// <summary>
  	/// 	调用原生代码-获取友盟推广渠道
  	/// </summary>
	void getUmengChannel(){
		string channel = UnityControl.GetUMengChannel();
		StaticValue.umengChannel = channel;
	}
	
	/// <summary>
  	/// 	调用原生代码-获取APP版本号
  	/// </summary>
	void getAppVersion(){
		StaticValue.appVersion = UnityControl.GetAppVersion();
		// Shows the version string with a leading V, for example V2.1 for "2.1".
		codename.GetComponent<TextMesh>().text = "V" + StaticValue.appVersion;
	}
	
	void getAllPermissions(){
	}

	/// <summary>
  	/// 	初始化友盟消息推送
  	/// </summary>
	void setPush () {
		// The push setup takes its callback target from the object tagged "msg" and reads the
		// database name and ID number from Role, so Role.GetInstance.Info must already be filled.
		string gameObjectName = GameObject.FindWithTag("msg").name;
		string callBackName = "UMengPushCallBack";
		string dbName = Role.GetInstance.Info[Role.DBName];
		string sfzh = Role.GetInstance.Info[Role.UserSFZH];
		GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendSetUMengPush(gameObjectName,callBackName,sfzh,dbName);
	}
	
	///<summary>
  	/// 	请求服务器获取更新或启动连接
  	/// </summary>
    IEnumerator initUpdate () {
        
        //设置参数
		string roleID = "3";
		// roleID is chosen from StaticValue.apkType; any type other than the three named ones gets
		// "1". The same mapping appears in initGetCoroutine and registerCoroutine.
		if(StaticValue.apkType == APK_TYPE.ZONG_XIAO_XIAO_ZHANG)
		{
			roleID = "3";
		}else if(StaticValue.apkType == APK_TYPE.FEN_XIAO_XIAO_ZHANG)
		{
			roleID = "2";
		}
		else if (StaticValue.apkType == APK_TYPE.JIAO_LIAN_YUAN)
		{
			roleID = "4";
		}
		else
		{
			roleID = "1"; 
		}
		
		string url = string.Empty;
		// The three platform branches build the same query from channel, role and app version.
		if(Application.platform == RuntimePlatform.Android){
			url = StaticValue.HttpHead + "MobileWP.asmx/GetAndroidVerisonInfo?sChannel=" + StaticValue.umengChannel + "&sRoleID=" + roleID + "&sVersion=" + StaticValue.appVersion;
		}else if(Application.platform == RuntimePlatform.WindowsEditor){
			url = StaticValue.HttpHead + "MobileWP.asmx/GetAndroidVerisonInfo?sChannel=" + StaticValue.umengChannel + "&sRoleID=" + roleID + "&sVersion=" + StaticValue.appVersion;
		}else{
			url = StaticValue.HttpHead + "MobileWP.asmx/GetAndroidVerisonInfo?sChannel=" + StaticValue.umengChannel + "&sRoleID=" + roleID + "&sVersion=" + StaticValue.appVersion;
		}
		
		WWW www = new WWW(url);
		// Yielding the WWW object suspends until the request finishes; the loop re-checks isDone
		// before the response is read.
		while(!www.isDone){
			yield return www;
		}
		if(www.error != null){
			onError(www.error);
		}else{
			// getJsonStringFromXml returns the literal "error" on failure. Otherwise a reply
			// starting with "0" means no newer build and anything else is treated as update data.
			string json = MyTool.getJsonStringFromXml(www.text);
			if (json.Equals("error")) {
				progress.SetActive(false);
			    buttonRetry.SetActive(true);
			    buttonLogin.SetActive(false);
			    buttonRegister.SetActive(false);
			    buttonUpdate.SetActive(false);
			    nameText.text = string.Empty;
			    infoText.text = "请点击重试";
				GameObject.FindGameObjectWithTag ("android").GetComponent<AndroidUnityInteraction> ().sendToast ("连接错误", ToastGravity.ToastGravityBottom);
			} else if (json.StartsWith ("0")) {
				analysisJsonUpdate (json,false);
			} else {
				analysisJsonUpdate (json,true);
			}
		}
	}
	
	IEnumerator downloadApp () {
		wwwDownload = new WWW(appUrl);
		while(!wwwDownload.isDone){
			yield return wwwDownload;
		}
		// On failure isDownload is left as it is and the bar is reset to zero width, so that
		// onButtonRetry, which sees isCheckUpdate false, starts the download again.
		if(wwwDownload.error != null){
			onError(wwwDownload.error);
			wwwDownload.Dispose();
			wwwDownload = null;
			jinduProgress.dimensions = new Vector2(0,63);
		}else{
			isDownload = false;
			isInstall = true;
			// The package is always written to app.apk under persistentDataPath, replacing an
			// earlier file there, and isInstall lets onButtonUpdate reopen the installer with that
			// path.
			appSavePath = Application.persistentDataPath + "/app.apk";
			File.WriteAllBytes(appSavePath,wwwDownload.bytes);
			wwwDownload.Dispose();
			wwwDownload = null;
			nameText.text = "下载完成，请点击安装";
			infoText.text = string.Empty;
			progress.SetActive(false);
			buttonRetry.SetActive(false);
			buttonLogin.SetActive(false);
			buttonRegister.SetActive(false);
			buttonUpdate.SetActive(true);
			buttonUpdate.transform.FindChild("text").GetComponent<TextMesh>().text = "安 装";
			jinduProgress.gameObject.SetActive(false);
			UnityControl.InstallApp(appSavePath);
		}
	}
	
	IEnumerator initGetCoroutine (string phoneID,string deviceToken) {
	    //设置参数
		string roleID = "3";
		if(StaticValue.apkType == APK_TYPE.ZONG_XIAO_XIAO_ZHANG)
		{
			roleID = "3";
		}else if(StaticValue.apkType == APK_TYPE.FEN_XIAO_XIAO_ZHANG)
		{
			roleID = "2";
		}
		else if (StaticValue.apkType == APK_TYPE.JIAO_LIAN_YUAN)
		{
			roleID = "4";
		}
		else
		{
			roleID = "1"; 
		}
		
		string url = string.Empty;
		if(Application.platform == RuntimePlatform.Android){
			// The device code goes in the sMIME parameter together with the role and the push
			// token; unlike registration, this URL is not passed through getUrlEncode.
			url = StaticValue.HttpHead + "MobileWP.asmx/GetUserInforDeviceTokenMetion?sMIME=" + phoneID  + "&sRoleID=" + roleID + "&sDeviceToken=" + deviceToken;
		}else if(Application.platform == RuntimePlatform.WindowsEditor){
			url = StaticValue.HttpHead + "MobileWP.asmx/GetUserInforDeviceTokenMetion?sMIME=" + phoneID  + "&sRoleID=" + roleID + "&sDeviceToken=" + deviceToken;
		}else{
		   url = StaticValue.HttpHead + "MobileWP.asmx/GetUserInforDeviceTokenMetion?sMIME=" + phoneID  + "&sRoleID=" + roleID + "&sDeviceToken=" + deviceToken;
		}
		
		WWW www = new WWW(url);
		while(!www.isDone){
			yield return www;
		}
		if(www.error != null){
			onError(www.error);	
		}else{
			string json = MyTool.getJsonStringFromXml(www.text);
			// The order of the checks matters: "error" and a leading "9" both show retry, and a
			// leading "1" means the device is not registered and offers the register button. Only
			// other replies are parsed as JSON in analysisJson.
			if (json.Equals("error")) {
				progress.SetActive(false);
			    buttonRetry.SetActive(true);
			    buttonLogin.SetActive(false);
			    buttonRegister.SetActive(false);
			    buttonUpdate.SetActive(false);
			    nameText.text = string.Empty;
			    infoText.text = "请点击重试";
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误",ToastGravity.ToastGravityBottom);
			} else if(json.StartsWith("9")){
			    progress.SetActive(false);
			    buttonRetry.SetActive(true);
			    buttonLogin.SetActive(false);
			    buttonRegister.SetActive(false);
			    buttonUpdate.SetActive(false);
			    nameText.text = string.Empty;
			    infoText.text = "请点击重试";
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误",ToastGravity.ToastGravityBottom);
			}else if (json.StartsWith("1")) {
			    progress.SetActive(false);
			    nameText.text = string.Empty;
			    infoText.text = "请点击注册";
				buttonRetry.SetActive(false);
				buttonLogin.SetActive(false);
				buttonRegister.SetActive(true);
				buttonUpdate.SetActive(false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("未注册",ToastGravity.ToastGravityBottom);
			} else {
				analysisJson(json);
			}
		}
	}
	
	/// <summary>
	/// Called from getPhoneCode only when lvNum is 2, with the text currently shown in the two
	/// register fields.
	/// </summary>
	IEnumerator registerCoroutine (string id,string xm,string phoneID) {
		//约定rs返回值
		//0表示成功
		//1表示设备已注册
		//2表示链接错误
		
		string url = string.Empty;
		string roleID = string.Empty;
		if(StaticValue.apkType == APK_TYPE.ZONG_XIAO_XIAO_ZHANG)
		{
			roleID = "3";
		}else if(StaticValue.apkType == APK_TYPE.FEN_XIAO_XIAO_ZHANG)
		{
			roleID = "2";
		}
		else if (StaticValue.apkType == APK_TYPE.JIAO_LIAN_YUAN)
		{
			roleID = "4";
		}
		else
		{
			roleID = "1"; 
		}
		if(Application.platform == RuntimePlatform.Android){
			url = StaticValue.HttpHead + "MobileWP.asmx/MobileRegisterByRoleID?sMIME=" + phoneID + "&sSFZMHM=" + id + "&sXM=" + xm + "&sRoleID=" + roleID;
			// The whole URL, including the typed ID and name, goes through getUrlEncode before the
			// request.
			url = MyTool.getUrlEncode(url);
		}else if(Application.platform == RuntimePlatform.WindowsEditor){
			url = StaticValue.HttpHead + "MobileWP.asmx/MobileRegisterByRoleID?sMIME=" + phoneID + "&sSFZMHM=" + id + "&sXM=" + xm + "&sRoleID=" + roleID;
			url = MyTool.getUrlEncode(url);
		}else{
			url = StaticValue.HttpHead + "MobileWP.asmx/MobileRegisterByRoleID?sMIME=" + phoneID + "&sSFZMHM=" + id + "&sXM=" + xm + "&sRoleID=" + roleID;
			url = MyTool.getUrlEncode(url);
		}
		
		WWW www = new WWW(url);
		while(!www.isDone){
			yield return www;
		}
		if(www.error != null){
			onError(www.error);
		}else{
			string json = MyTool.getJsonStringFromXml(www.text);
			// Every outcome hides the register spinner and shows the confirm button again. Only a
			// reply starting with "0" also calls onButtonBack, which slides back to the login
			// level.
			if (json.Equals("error")) {
				progressRegister.SetActive(false);
			    buttonConfirmRegister.SetActive(true);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误",ToastGravity.ToastGravityBottom);
			}else if (json.StartsWith("1")) {
			    progressRegister.SetActive(false);
			    buttonConfirmRegister.SetActive(true);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("该设备已注册，请重新登录或等待审核",ToastGravity.ToastGravityBottom);			    
			} else if (json.StartsWith("0")) {
			    progressRegister.SetActive(false);
			    buttonConfirmRegister.SetActive(true);
			    onButtonBack();
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("注册成功，请等待审核",ToastGravity.ToastGravityBottom);			    
			} else {
			    progressRegister.SetActive(false);
			    buttonConfirmRegister.SetActive(true);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误",ToastGravity.ToastGravityBottom);
			}
		}
	}
	
	IEnumerator loginLog () {
		
		// Every field is read from Role.GetInstance.Info by key, so this must only start after
		// Info holds a full user record, as onGetInfoReady ensures.
		string sSFZMHM = Role.GetInstance.Info[Role.UserSFZH];
		string sXM = Role.GetInstance.Info[Role.UserName];
		string sRoleID = Role.GetInstance.Info[Role.RoleID];
		string sJXID = Role.GetInstance.Info[Role.JXID];
		string sJXName = Role.GetInstance.Info[Role.JXName];
		string sGKDWID = Role.GetInstance.Info[Role.GKDWID];
		string sGKDWNAME = Role.GetInstance.Info[Role.GKDWNAME];
		string sJLYID = Role.GetInstance.Info[Role.JLYID];
		string sJLYNAME = Role.GetInstance.Info[Role.JLYName];
		
		string url = string.Empty;
		if(Application.platform == RuntimePlatform.Android){
			url = StaticValue.HttpHead + "MobileWP.asmx/LoginLog?sSFZMHM=" + sSFZMHM + "&sXM=" + sXM + "&sRoleID=" + sRoleID + "&sJXID=" + sJXID + "&sJXName=" + sJXName  + "&sGKDWID=" + sGKDWID + "&sGKDWNAME=" + sGKDWNAME + "&sJLYID=" + sJLYID + "&sJLYNAME=" + sJLYNAME;
		}else if(Application.platform == RuntimePlatform.WindowsEditor){
			url = StaticValue.HttpHead + "MobileWP.asmx/LoginLog?sSFZMHM=" + sSFZMHM + "&sXM=" + sXM + "&sRoleID=" + sRoleID + "&sJXID=" + sJXID + "&sJXName=" + sJXName  + "&sGKDWID=" + sGKDWID + "&sGKDWNAME=" + sGKDWNAME + "&sJLYID=" + sJLYID + "&sJLYNAME=" + sJLYNAME;
		}else{
			url = StaticValue.HttpHead + "MobileWP.asmx/LoginLog?sSFZMHM=" + sSFZMHM + "&sXM=" + sXM + "&sRoleID=" + sRoleID + "&sJXID=" + sJXID + "&sJXName=" + sJXName  + "&sGKDWID=" + sGKDWID + "&sGKDWNAME=" + sGKDWNAME + "&sJLYID=" + sJLYID + "&sJLYNAME=" + sJLYNAME;
		}
		url = MyTool.getUrlEncode (url);
		WWW www = new WWW(url);
		while(!www.isDone){
			yield return www;
		}
		// The result is not acted on either way; login continues whether or not this request
		// succeeds.
		if(www.error != null){
			
		}
	}
	
	void onDebugPress () {
		debugPressMax--;
		if(debugPressMax == 0){
			UnityControl.ShowDeviceToken();
		}
	}
	
    void onError (string error) {
		GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误",ToastGravity.ToastGravityBottom);
		Debug.Log(error);
		// The same toast is shown on both levels, but only the controls of the level shown by
		// lvNum are reset.
		if(lvNum == 1){
			//登陆
			progress.SetActive(false);
		    buttonUpdate.SetActive(false);
			buttonRetry.SetActive(true);
			buttonLogin.SetActive(false);
			buttonRegister.SetActive(false);
			nameText.text = string.Empty;
			infoText.text = "请点击重试";
			
		}else if(lvNum == 2){
			//注册
			progressRegister.SetActive(false);
			buttonConfirmRegister.SetActive(true);
		}
    }

    void onGetInfoReady () {
		
		//开启统计时间
		PlayerPrefs.SetString("jingyingtongji_time","1");
		
		progress.SetActive(false);
		buttonRetry.SetActive(false);
		buttonLogin.SetActive(true);
		buttonRegister.SetActive(false);
		// Takes the display lines from the chosen record, so Role.GetInstance.Info must be set
		// before this runs; analysisJson and onSchoolCallbackStage1 both set it first.
		nameText.text = Role.GetInstance.Info[Role.UserName];
		infoText.text = Role.GetInstance.Info[Role.JXName];
		// ZONG_XIAO_XIAO_ZHANG uses the MsgZX component on the "msg" object; every other type uses
		// Msg and also sends init to panel_title.
		if(StaticValue.apkType == APK_TYPE.ZONG_XIAO_XIAO_ZHANG){
			//总校模式
			StaticValue.msg = GameObject.FindWithTag("msg").GetComponent<MsgZX>();
			StaticValue.msg.init();
		}else{
			panel_title.SendMessage("init");
			//其余模式
			StaticValue.msg = GameObject.FindWithTag("msg").GetComponent<Msg>();
			StaticValue.msg.init();
		}
		setUmengMessage();
		
		StartCoroutine(loginLog());
    }
	/// <summary>
  	/// 	按下重试按钮
  	/// </summary>
    void onButtonRetry () {
		progress.SetActive(true);
		buttonRetry.SetActive(false);
		buttonLogin.SetActive(false);
		buttonRegister.SetActive(false);
		buttonUpdate.SetActive(false);
		nameText.text = string.Empty;
		infoText.text = "连接中";
		// Retry picks up where the flow stopped: it repeats the update check if that has not yet
		// succeeded, restarts an interrupted download, or otherwise asks for the device code
		// again.
		if(isCheckUpdate){
			StartCoroutine(initUpdate());
		}else{
			if(isDownload){
				nameText.text = "正在更新中，请稍后";
				infoText.text = string.Empty;				
				jinduProgress.gameObject.SetActive(true);
				jinduProgress.dimensions = new Vector2(0,63);
				StartCoroutine(downloadApp());
			}else{
				getPhoneInfo();
			}
		}
    }
	/// <summary>
  	/// 	按下登录按钮
  	/// </summary>
    void onButtonLogin () {
		LockScreen.getInstance().lockAll();
		// In ZONG_XIAO_XIAO_ZHANG mode a stored fxName is required. The default "none" opens the
		// selection panel and hands it this object and panel_register to destroy. A stored name
		// sets the database, broadcasts zxChangeDone with "dalvivik" removed, and then slides out.
		if(StaticValue.apkType == APK_TYPE.ZONG_XIAO_XIAO_ZHANG){
			string fxName = PlayerPrefs.GetString("fxName","none");
			if(fxName.Equals("none")){
				panel_menu.SendMessage("setCurrentKeyGO");
				GameObject go = Instantiate(panel_selectInstantiate) as GameObject;
				go.SendMessage("destroyGO",new object[] { gameObject,panel_register });
			}else{
				Role.GetInstance.setDBName(fxName);
				Messenger.Broadcast<string>("zxChangeDone",fxName.Replace("dalvivik",string.Empty));
				
				// Key focus moves to panel_menu before this object and panel_register are
				// destroyed, once the 0.15 s slide to x 6.4 has finished; the screen stays locked
				// until then.
				transform.DOLocalMoveX(6.4f,0.15f).OnComplete(() => {
					LockScreen.getInstance().unlockAll();
					panel_menu.SendMessage("setCurrentKeyGO");
					Destroy(gameObject);
					Destroy(panel_register);
				});
			}
		}else{
			transform.DOLocalMoveX(6.4f,0.15f).OnComplete(() => {
				LockScreen.getInstance().unlockAll();
				panel_menu.SendMessage("setCurrentKeyGO");
				Destroy(gameObject);
				Destroy(panel_register);
			});
		}
    }
	
	/// <summary>
  	/// 	用户登录取消更新。继续登录
  	/// </summary>
    void closeUpdate() {
		//登录
		progress.SetActive(true);
		nameText.text = string.Empty;
		infoText.text = "连接中";
		isCheckUpdate = false;
		isDownload = false;
		isInstall = false;
		jinduProgress.gameObject.SetActive(false);
		buttonRetry.SetActive(false);
		buttonLogin.SetActive(false);
		buttonRegister.SetActive(false);
		buttonUpdate.SetActive(false);
		getPhoneInfo();
    }
	/// <summary>
  	/// 	按下更新按钮
  	/// </summary>
    void onButtonUpdate () {
		// isInstall is checked first, so after a finished download this button only reopens the
		// installer and never downloads again.
		if(isInstall){
			UnityControl.InstallApp(appSavePath);
		}else if(isDownload){
			progress.SetActive(true);
			nameText.text = "正在更新中，请稍后";
			infoText.text = string.Empty;
			buttonRetry.SetActive(false);
			buttonLogin.SetActive(false);
			buttonRegister.SetActive(false);
			buttonUpdate.SetActive(false);
			jinduProgress.gameObject.SetActive(true);
			jinduProgress.dimensions = new Vector2(0,63);
			StartCoroutine(downloadApp());
		}
    }
    
    void onInputTouchID () {
		//自适应框长
		xmBG.GetComponent<tk2dSlicedSprite>().SetSprite("frame_register_id");
		// The tapped field gets the highlighted frame and the other the plain one, and the
		// keyboard always opens empty; OnGUI then overwrites the field with the new keyboard text.
		idBG.GetComponent<tk2dSlicedSprite>().SetSprite("frame_register_id_click");
		inputType = 1;
		keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default);
    }
    
    void onInputTouchXM () {
		idBG.GetComponent<tk2dSlicedSprite>().SetSprite("frame_register_id");
		xmBG.GetComponent<tk2dSlicedSprite>().SetSprite("frame_register_id_click");
		inputType = 2;
		keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default);
    }
    
    void onButtonRegister () {
		LockScreen.getInstance().lockAll();
		panel_register.transform.DOLocalMoveX(0,0.15f).OnComplete(() => {
			//动画完成-解除锁定
			LockScreen.getInstance().unlockAll();
			// lvNum becomes 2 only after the slide completes, so a back press during the 0.15 s
			// animation is still handled as the login level.
			lvNum = 2;
		});
    }
    
    void onButtonBack () {
		// Ignored on the login level. Otherwise the panel slides back to x 6.4 and lvNum returns
		// to 1 only when the slide completes.
		if(lvNum == 2){
			LockScreen.getInstance().lockAll();
			panel_register.transform.DOLocalMoveX(6.4f,0.15f).OnComplete(() => {
				//动画完成-解除锁定
				LockScreen.getInstance().unlockAll();
				lvNum = 1;
			});
			if (TouchScreenKeyboard.visible){
				keyboard.active = false;
			}
		}
    }
    
    void onConfirmRegister () {
		// An empty ID is reported before an empty name. The toast is placed at the centre while
		// the keyboard is visible and at the bottom otherwise.
		if(registerID.text.Equals(string.Empty)){
			if (TouchScreenKeyboard.visible){
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("身份证不能为空",ToastGravity.ToastGravityCenter);
			}else{
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("身份证不能为空",ToastGravity.ToastGravityBottom);
			}
		}else if(registerXM.text.Equals(string.Empty)){
			if (TouchScreenKeyboard.visible){
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("姓名不能为空",ToastGravity.ToastGravityCenter);
			}else{
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("姓名不能为空",ToastGravity.ToastGravityBottom);
			}
		}else{
			progressRegister.SetActive(true);
			buttonConfirmRegister.SetActive(false);			
			// With lvNum at 2, the device code from getPhoneInfo arrives in getPhoneCode, which
			// starts registerCoroutine with both field texts.
			getPhoneInfo();
			if (TouchScreenKeyboard.visible){
				keyboard.active = false;
			}
		}
    }
	
	/// <summary>
  	/// 	分析Json数据
  	/// </summary>
	void analysisJson (string str) {
		// The reply is a JSON array; wrapping it as {"data": ...} lets MyJson parse it as an
		// object whose "data" entry is the list.
		string jsonstr = "{\"data\":" + str + "}";
		MyJson.JsonNode_Object json = MyJson.Parse(jsonstr) as MyJson.JsonNode_Object;
		IList<MyJson.IJsonNode> list = json["data"].AsList();
		//存储行政
		for(int i=1;i<=list.Count;i++){
		    IDictionary<string , MyJson.IJsonNode> dt = list[i-1].asDict();
		    if(dt["MultiSchool"].ToString().Equals("0")){
				Dictionary<string , string> pDI = new Dictionary<string , string> ();
				foreach(KeyValuePair<string,MyJson.IJsonNode> item in dt){
					pDI.Add(item.Key,item.Value.ToString());
				}
				Role.GetInstance.OriginInfo = pDI;
				break;
			}
		}
		//判断
		if(list.Count == 1){
			IDictionary<string , MyJson.IJsonNode> dt = list[0].asDict();
			if(dt["CloseFlag"].ToString().Equals("在用")){
				Dictionary<string,string> pDI = new Dictionary<string,string>();
				foreach(KeyValuePair<string,MyJson.IJsonNode> item in dt){
					pDI.Add(item.Key,item.Value.ToString());
				}
				Role.GetInstance.Info = pDI;
				onGetInfoReady();
				progress.SetActive(false);
			}else if(dt["CloseFlag"].ToString().Equals("过期")){
				progress.SetActive(false);
				buttonRetry.SetActive(false);
				buttonLogin.SetActive(false);
				buttonRegister.SetActive(false);
				buttonUpdate.SetActive(false);
				nameText.text = string.Empty;
				infoText.text = "应用已过期，请联系续费";
			}else{
				Dictionary<string,string> pDI = new Dictionary<string,string>();
				foreach(KeyValuePair<string,MyJson.IJsonNode> item in dt){
					pDI.Add(item.Key,item.Value.ToString());
				}
				Role.GetInstance.Info = pDI;
				onGetInfoReady();
				progress.SetActive(false);
				GameObject go = Instantiate(panel_outdateInstantiate) as GameObject;
				go.SendMessage("init",dt["CloseFlag"].ToString());
			}
		}else{
			//多分校
			GameObject go = Instantiate(panel_schoolInstantiate) as GameObject;
			// The school panel receives the unwrapped reply, and its results come back through
			// onSchoolCallbackStage1 and onSchoolCallbackStage2.
			go.SendMessage("init",str);
		}
	}
	
	/// <summary>
  	/// 	分析检测更新Json数据
  	/// </summary>
	void analysisJsonUpdate (string str,bool isHaveNewApp) {
		if(isHaveNewApp){
			// Clearing isCheckUpdate here means a later retry does not repeat the update check.
			// The update panel gets the reply text, "login" and this object.
			isCheckUpdate = false;
			nameText.text = "发现新版本";
			infoText.text = string.Empty;
			progress.SetActive(false);
			buttonRetry.SetActive(false);
			buttonLogin.SetActive(false);
			buttonRegister.SetActive(false);
			buttonUpdate.SetActive(false);
			jinduProgress.gameObject.SetActive(false);
			jinduProgress.dimensions = new Vector2(0,63);
			GameObject go = Instantiate(panel_updateMiniInstantiate) as GameObject;
			go.SendMessage("init", new object[]{str,"login",gameObject});
		}else{
			progress.SetActive(true);
			nameText.text = string.Empty;
			infoText.text = "连接中";
			isCheckUpdate = false;
			isDownload = false;
			isInstall = false;
			jinduProgress.gameObject.SetActive(false);
			buttonRetry.SetActive(false);
			buttonLogin.SetActive(false);
			buttonRegister.SetActive(false);
			buttonUpdate.SetActive(false);
			getPhoneInfo();
		}
	}
	
	void getPhoneCode (string str) {
		// The native callback sends the device code and push token joined by '|', and the literal
		// "null" in the first part means the code could not be read.
		string[] array = str.Split('|');
		string phoneID = array[0];
		string deviceToken = array[1];
		if(phoneID.Equals("null")){
			if(lvNum == 2){
				//注册
				progressRegister.SetActive(false);
				buttonConfirmRegister.SetActive(true);
			}else{
				nameText.text = string.Empty;
				infoText.text = "请点击重试";
				progress.SetActive(false);
				buttonRetry.SetActive(true);
			}
			GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("请在\"设置\">\"应用\">\"权限\"中开启获取手机信息权限",ToastGravity.ToastGravityBottom);
		}else{
			// lvNum chooses the request: a login lookup on level 1 or registration on level 2.
			if(lvNum == 1){
				//登陆
				StartCoroutine(initGetCoroutine(phoneID,deviceToken));	
			}else if(lvNum == 2){
				//注册
				StartCoroutine(registerCoroutine(registerID.text, registerXM.text, phoneID));
			}
		}
	}
	/// <summary>
  	/// 	返回后，多学校接口调用
  	/// </summary>
	void onSchoolCallbackStage1 (Dictionary<string,string> info) {
		// Used when the school panel has chosen a record; it replaces Role's info before
		// onGetInfoReady reads it.
		Role.GetInstance.Info = info;
		onGetInfoReady();
		progress.SetActive(false);
	}
	
	void onSchoolCallbackStage2 (string closeFlag) {
		GameObject go = Instantiate(panel_outdateInstantiate) as GameObject;
		go.SendMessage("init",closeFlag);		
	}
	
	IEnumerator waitExit () {
		GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("再按一次返回键退出",ToastGravity.ToastGravityBottom);
		// After two seconds isExit is cleared, so the next back press starts a new exit window
		// instead of quitting.
		yield return new WaitForSeconds(2);
		isExit = false;
	}
}
