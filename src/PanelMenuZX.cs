/*
 * Drives the main menu screen. On Start it fits the layout to the screen and subscribes to message
 * and branch broadcasts. Each button handler locks the whole screen before instantiating its
 * panel; PanelSelectZX, for one, unlocks when its slide-in finishes. The unread badge shows the
 * count of the shared StaticValue.dicInfoIDUnCheck list that the message store fills. Back key
 * presses arrive through keyMonitor as onKeyCode and quit only on a second press within two
 * seconds. checkUpdate queries the server for version info and answers with a toast or an update
 * panel.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;


public class PanelMenuZX : MonoBehaviour {

	/// <summary>
	/// Prefabs used by the button handlers; names and handlers do not pair one to one. For example,
	/// onButtonL4 instantiates panel_buttonR4Instantiate, and onButtonR4 instantiates
	/// panel_selectInstantiate.
	/// </summary>
	public GameObject panel_buttonL1Instantiate;
	public GameObject panel_buttonL2Instantiate;
	public GameObject panel_buttonR2Instantiate;
	public GameObject panel_buttonR1Instantiate;
	public GameObject panel_buttonL3Instantiate;
	public GameObject panel_buttonR4Instantiate;

	public GameObject panel_updateInstantiate;
	public GameObject panel_selectInstantiate;
	public GameObject panel_updateMiniInstantiate;
	public GameObject panel_htmlInstantiate;


	/// <summary>
	/// UIAdjustment indexes this array directly up to 7, so it needs at least eight entries;
	/// indices 0, 1, 3 and 7 form the left column.
	/// </summary>
	public GameObject[] buttons;

	public GameObject head;

	//msg
	public TextMesh infoNum;
	public GameObject infoTitle;

	//fx
	public TextMesh fxNum;

	//app Update
	public GameObject updateLoading;

	/// <summary>
	/// Set by the first back press and reset by waitExit two seconds later.
	/// </summary>
	private bool isExit = false;


	// Use this for initialization
	void Start () {
		//调节坐标
		UIAdjustment ();
		
		//初始化界面
		init ();
	}
	
	// Update is called once per frame
	void Update () {



	
	}

	void init(){

		Messenger.AddListener<string> ("msgReceiveDone", onMsgReceiveDone);
		Messenger.AddListener<string> ("msgReadDone", onMsgReadDone);
		Messenger.AddListener<string> ("msgDeleteDone", onMsgDeleteDone);

		// MsgZX also hears zxChangeDone; here it only relabels fxNum.
		Messenger.AddListener<string> ("zxChangeDone", onZXChangeDone);


	}

	void setCurrentKeyGO(){
		//设置自己为当前按键监听

		keyMonitor.getInstance().CurrentReceiver = gameObject;
	}

	/// <summary>
	/// The first press arms isExit and starts waitExit, which shows the prompt; a second press
	/// before the reset quits the app.
	/// </summary>
	void onKeyCode(KeyCode kc){
		if (kc == KeyCode.Escape || kc == KeyCode.A) {
			if(isExit){
				Application.Quit();
			}else{
				isExit = true;
				StartCoroutine(waitExit());
			}
		}
	}

	/// <summary>
	/// When getXY().x &lt;= y, the screen is no wider than 2:3, so text x positions and the head
	/// width are scaled by getOnly(). Otherwise the head is shortened and every button is raised by
	/// the same difY. An exact 2:3 screen takes the first branch with a factor of 1, which changes
	/// nothing.
	/// </summary>
	void UIAdjustment(){



		//UI高度调节
		if (UIadaptation.getXY ().x <= UIadaptation.getXY ().y) {
			//UI左右调节高度
			Transform textTransform = buttons[0].transform.FindChild("text").transform;
			textTransform.position = new Vector3(textTransform.transform.position.x*UIadaptation.getOnly(),textTransform.transform.position.y,0);

			textTransform = buttons[7].transform.FindChild("text").transform;
			textTransform.position = new Vector3(textTransform.transform.position.x*UIadaptation.getOnly(),textTransform.transform.position.y,0);

			textTransform = buttons[1].transform.FindChild("text").transform;
			textTransform.position = new Vector3(textTransform.transform.position.x*UIadaptation.getOnly(),textTransform.transform.position.y,0);

			textTransform = buttons[3].transform.FindChild("text").transform;
			textTransform.position = new Vector3(textTransform.transform.position.x*UIadaptation.getOnly(),textTransform.transform.position.y,0);

			textTransform = buttons[7].transform.FindChild("num").transform;
			textTransform.position = new Vector3(textTransform.transform.position.x*UIadaptation.getOnly(),textTransform.transform.position.y,0);
			
			head.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(640*UIadaptation.getOnly(),209);

		} else {		
			// Height lost, in units of 100 pixels. With getOnly() at 0.9, 960*0.1/100 = 0.96, so
			// the head becomes 209-96 = 113 pixels tall and each button rises 0.96.
			float difY = (960 * (1 - UIadaptation.getOnly ()))/100;
			head.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(640,209-difY*100);
			
			for(int i = 0; i <= buttons.Length - 1;i++){
				buttons[i].transform.localPosition = new Vector3(buttons[i].transform.localPosition.x,buttons[i].transform.localPosition.y+difY,0);
			}
		}


		// Images are placed a quarter of the 640-pixel design width from the centre in world x.
		// With x at 1, difLeft is -1.6 and difRight is 1.6.
		float difLeft = (-640 * UIadaptation.getXY ().x / 4) / 100;
		float difRight = -difLeft;
		// Fixed at eight buttons, independent of buttons.Length.
		for (int i = 0; i <= 7; i++) {
			if(i==0 || i==3 || i==1 || i==7){
				Transform image = buttons[i].transform.FindChild("image").transform;
				image.position = new Vector3(difLeft,image.position.y,image.position.z);

			}else{
				Transform image = buttons[i].transform.FindChild("image").transform;
				image.position = new Vector3(difRight,image.position.y,image.position.z);
			}
		}

	}
	
	/// <summary>
	/// 按钮处理
	/// </summary>
	void onButtonL1(){

		LockScreen.getInstance ().lockAll ();
		Instantiate (panel_buttonL1Instantiate);

	}
	void onButtonR2(){

		LockScreen.getInstance ().lockAll ();
		Instantiate (panel_buttonR2Instantiate);

	}
	void onButtonR3(){
		
		
		StaticValue.htmlUrl = "https://schoolservice.example/KLres/KLtools/KLZXwebs/";
		LockScreen.getInstance ().lockAll ();
		Instantiate (panel_htmlInstantiate);
		
	}
	void onButtonL2(){
		
		LockScreen.getInstance ().lockAll ();
		Instantiate (panel_buttonL2Instantiate);
		
	}
	void onButtonR1(){

		LockScreen.getInstance ().lockAll ();
		Instantiate (panel_buttonR1Instantiate);

	}
	void onButtonL3(){
		
		LockScreen.getInstance ().lockAll ();
		Instantiate (panel_buttonL3Instantiate);
		
	}
	void onButtonR4(){

		LockScreen.getInstance ().lockAll ();
		Instantiate (panel_selectInstantiate);
	}
	void onButtonL4(){
		
		LockScreen.getInstance ().lockAll ();
		Instantiate (panel_buttonR4Instantiate);

	}

	void onButtonUpdate(){

		LockScreen.getInstance ().lockAll ();
		GameObject go = Instantiate (panel_updateInstantiate) as GameObject;
		// The full update panel gets an empty string through its init message; analysisJsonUpdate
		// instead sends the reply and "menu".
		go.SendMessage ("init", string.Empty);
	}

	void onZXChangeDone(string num){

		// num is the branch suffix broadcast by PanelSelectZX, shown with a fixed label after it.
		fxNum.text = num +" 队";
	}

	/// <summary>
	/// A count of zero clears the number and hides the title; otherwise the badge shows the count.
	/// </summary>
	void onMsgReceiveDone(string state){
		if (StaticValue.dicInfoIDUnCheck.Count > 0) {
			//有短信显示
			infoNum.text = StaticValue.dicInfoIDUnCheck.Count.ToString();
			infoTitle.SetActive(true);
			
		} else {
			//无短信
			infoNum.text = string.Empty;
			infoTitle.SetActive(false);
			
		}
	}

	void onMsgReadDone(string state){
		
		// Any other state leaves the badge unchanged.
		if (state.Equals ("Read_success")) {
			infoNum.text = string.Empty;
			infoTitle.SetActive(false);

		}
	}

	/// <summary>
	/// Same rule as onMsgReceiveDone, applied after a deletion changes the shared list.
	/// </summary>
	void onMsgDeleteDone(string state){
		
		if (StaticValue.dicInfoIDUnCheck.Count > 0) {
			//有短信显示
			infoNum.text = StaticValue.dicInfoIDUnCheck.Count.ToString();
			infoTitle.SetActive(true);
			
		} else {
			//无短信
			infoNum.text = string.Empty;
			infoTitle.SetActive(false);
		}
	}


	//获取更新信息
	void analysisJsonUpdate(string str,bool isHaveNewApp){
		// checkUpdate only calls this with replies other than "error". With a new version, the
		// reply and "menu" are packed into an object array for the mini panel's init message.
		if (isHaveNewApp) {

			GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("有新版本",ToastGravity.ToastGravityBottom);

			GameObject panel_update = (GameObject)(Instantiate (panel_updateMiniInstantiate) as GameObject);
			object[] msgArray = new object[2];
			msgArray[0] = str;
			msgArray[1] = "menu";
			panel_update.SendMessage ("init",msgArray);

		} else {
			GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("当前已是最新版",ToastGravity.ToastGravityBottom);

		}

	}

	IEnumerator checkUpdate(){
		
		//版本更新
		string roleID = "3";
		// The initial 3 is always overwritten: 3 for DAI_GUAN_BAN, 2 for FEN_XIAO_XIAO_ZHANG, 4
		// for JIAO_LIAN_YUAN, 1 for any other type.
		if(StaticValue.apkType == APK_TYPE.DAI_GUAN_BAN){
			roleID = "3";
		}else if(StaticValue.apkType == APK_TYPE.FEN_XIAO_XIAO_ZHANG){
			roleID = "2";
		}else if(StaticValue.apkType == APK_TYPE.JIAO_LIAN_YUAN){
			roleID = "4";
		}else{
			roleID = "1";
		}
		string url = string.Empty;
		
		// All three platform branches build the same query from channel, role and app version.
		if (Application.platform == RuntimePlatform.Android) {
			url = StaticValue.HttpHead+"MobileWP.asmx/GetAndroidVerisonInfo?sChannel="+StaticValue.umengChannel+"&sRoleID="+roleID+"&sVersion="+StaticValue.appVersion;
			
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			url = StaticValue.HttpHead+"MobileWP.asmx/GetAndroidVerisonInfo?sChannel="+StaticValue.umengChannel+"&sRoleID="+roleID+"&sVersion="+StaticValue.appVersion;
			
		} else {
			url = StaticValue.HttpHead+"MobileWP.asmx/GetAndroidVerisonInfo?sChannel="+StaticValue.umengChannel+"&sRoleID="+roleID+"&sVersion="+StaticValue.appVersion;
			
		}

		WWW www = new WWW(url);
		yield return www;
		
		// Every outcome hides updateLoading. A transport error and an "error" result from the XML
		// conversion both show a failure toast.
		if(www.error != null){
			updateLoading.SetActive(false);
			GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("检查更新失败",ToastGravity.ToastGravityBottom);
			
		}else{
			
			string result = www.text;
			
			string json = MyTool.getJsonStringFromXml(result);
			
			if(json.Equals("error")){
				updateLoading.SetActive(false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("检查更新失败",ToastGravity.ToastGravityBottom);
				
			}else if(json.StartsWith("0")){
				updateLoading.SetActive(false);
				analysisJsonUpdate(json,false);
				
			}else{
				updateLoading.SetActive(false);
				analysisJsonUpdate(json,true);
				
				
			}

		}
		
	}

	IEnumerator waitExit()
	{
		GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("再按一次返回键退出",ToastGravity.ToastGravityBottom);
		// Length of the window for the second back press.
		yield return new WaitForSeconds(2);
		isExit = false;
	}
}
