/*
 * Builds a multi-level panel whose layers slide in from the right and show lists fetched from a
 * web service as scrollable tiles made from prefabs. The integer upLvNum records which layer is
 * showing (1, 2, 21, 3 or 31), and the refresh, clear, parse and back actions all branch on it.
 * Tapping a level 1 tile, a level 2 tile or the statistics button slides a layer in with DOTween
 * and sets upLvNum in the tween's completion callback. Except for the timing view, that callback
 * also starts the sendHttp coroutine. sendHttp turns the reply into JSON and clears the old tiles,
 * then analysisJson builds new tiles and sizes the scroll area. The active state of progress
 * doubles as a busy flag that blocks new requests, and each back step cancels the coroutine by
 * name before sliding its layer out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using static MyJson;

/// <summary>
/// Keeps one tile list per layer and the shared layout value titleDownPosY, which is the local y of
/// the first tile's top edge; the tips and clearData move it between 3.278 and 3.778.
/// </summary>
public class PanelButtonL1 : MonoBehaviour {
	/// <summary>
	/// 进度终端 
	/// </summary>
	public GameObject progress;
	/// <summary>
	/// 进度形式1
	/// </summary>
	public GameObject tileInstantiatelv1;
	/// <summary>
	/// 进度形式2
	/// </summary>
	public GameObject tileInstantiatelv2_p2;
	/// <summary>
	/// 进度形式3
	/// </summary>
	public GameObject tileInstantiatelv2;
	/// <summary>
	/// 进度形式4
	/// </summary>
	public GameObject tileInstantiatelv3;
	/// <summary>
	/// 滚动条内容节点1
	/// </summary>
	public GameObject contentlv1;
	/// <summary>
	/// 滚动条内容节点2
	/// </summary>
	public GameObject contentlv2;
	/// <summary>
	/// 滚动条内容节点4
	/// </summary>
	public GameObject contentlv2_p2;
	/// <summary>
	/// 滚动条内容节点4
	/// </summary>
	public GameObject contentlv3;
	/// <summary>
	/// 进度1终端
	/// </summary>
	public GameObject upL1;
	/// <summary>
	/// 进度2终端
	/// </summary>
	public GameObject upL2;
	/// <summary>
	/// 进度2终端
	/// </summary>
	public GameObject upL2_p2;
	/// <summary>
	/// 进度3终端
	/// </summary>
	public GameObject upL3;
	/// <summary>
	/// 进度3终端
	/// </summary>
	public GameObject upL3_p2;
	/// <summary>
	/// 滚动条节点1
	/// </summary>
	public GameObject panel_scorlllv1;
	/// <summary>
	/// 滚动条节点2
	/// </summary>
	public GameObject panel_scorlllv2;
	/// <summary>
	/// 滚动条节点4
	/// </summary>
	public GameObject panel_scorlllv2_p2;
	/// <summary>
	/// 滚动条节点4
	/// </summary>
	public GameObject panel_scorlllv3;
	/// <summary>
	/// 提示节点1
	/// </summary>
	public GameObject tip1;
	/// <summary>
	/// 提示节点1
	/// </summary>
	public GameObject tip2;
	/// <summary>
	/// 刷新按钮
	/// </summary>
	public GameObject buttonReflesh;
	/// <summary>
	/// 统计按钮
	/// </summary>
	public GameObject buttonStatistics;
	/// <summary>
	/// 进度1统计终端
	/// </summary>
	public TextMesh title;

	/// <summary>
	/// 标题Tile节点1
	/// </summary>
	List<GameObject> tileListlv1 = new List<GameObject>();
	/// <summary>
	/// 标题Tile节点2
	/// </summary>
	List<GameObject> tileListlv2 = new List<GameObject>();
	/// <summary>
	/// 标题Tile节点4
	/// </summary>
	List<GameObject> tileListlv2_p2 = new List<GameObject>();
	/// <summary>
	/// 标题Tile节点3
	/// </summary>
	List<GameObject> tileListlv3 = new List<GameObject>();
	/// <summary>
	/// tile数量1
	/// </summary>
	int tileNumlv1;
	/// <summary>
	/// tile数量2
	/// </summary>
	int tileNumlv2;
	/// <summary>
	/// tile数量2
	/// </summary>
	int tileNumlv2_p2;
	/// <summary>
	/// tile数量3
	/// </summary>
	int tileNumlv3;
	/// <summary>
	/// tile高度1
	/// </summary>
	float tileHeightlv1 = 1.14f;
	/// <summary>
	/// tile高度2
	/// </summary>
	float tileHeightlv2 = 3.2f;
	/// <summary>
	/// tile高度2
	/// </summary>
	float tileHeightlv2_p2 = 0.75f;
	/// <summary>
	/// tile高度3
	/// </summary>
	float tileHeightlv3 = 0.9f;
	/// <summary>
	/// 上一个钥匙接收者
	/// </summary>
	GameObject saveKeyGo;
	/// <summary>
	/// 选中的进度1item
	/// </summary>
	GameObject numGO;
	/// <summary>
	/// 标题终端标准高度
	/// </summary>
	float titleDownPosY = 3.278f;
	/// <summary>
	/// 进度1code
	/// </summary>
	string lv3Code;
	/// <summary>
	/// 进度内层传值
	/// </summary>
	Dictionary<string,string> codeDic = new Dictionary<string, string>();
	/// <summary>
	/// 当前层级数
	/// </summary>
	int upLvNum = 1;
	/// <summary>
	/// 默认code
	/// </summary>
	string lv2Code="1";
	/// <summary>
	/// 总数
	/// </summary>
	string allNum=string.Empty;
	/// <summary>
	/// 标题
	/// </summary>
	string titleName;
	/// <summary>
	/// 是否是滚动事件
	/// </summary>
	bool isScroll;

	/// <summary>
	/// 方法体：游戏开始
	/// </summary>
	void Start(){
		// Layout adjustment and taking over key input happen before the slide-in; the first
		// request is issued only from init's completion callback.
		UIAdjustment ();
		//设置钥匙接收者
		setCurrentKeyGO ();
		init();
	}
	/// <summary>
	/// 刷新
	/// </summary>
	void Update(){
	}
	/// <summary>
	/// 界面适配
	/// </summary>
	void UIAdjustment ()
	{
		//适配iPad
		if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
			// This branch runs when the x factor from UIadaptation.getXY is not larger than its y
			// factor. Each header layer is scaled uniformly by getOnly in x and y, while z stays
			// 1.
			upL1.transform.localScale=new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1f);
			// upL1 is anchored to the main camera in both branches; the other header layers are
			// only rescaled.
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera=Camera.main.camera;

			upL2.transform.localScale=new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1f);
			upL2_p2.transform.localScale=new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1f);

			upL3.transform.localScale=new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1f);
			upL3_p2.transform.localScale=new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1f);

		}else{
			//适配iphone
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera=Camera.main.camera;
		}
	}
	/// <summary>
	/// 设置按键接收者
	/// </summary>
	void setCurrentKeyGO(){
		// The previous receiver is kept so that onButtonBack can hand key input back to it before
		// this panel destroys itself.
		saveKeyGo = keyMonitor.getInstance().CurrentReceiver;
		keyMonitor.getInstance ().CurrentReceiver = gameObject;
	}
	/// <summary>
	/// 按键处理
	/// </summary>
	/// <param name="kc">Kc.</param>
	void onKeyCode (KeyCode kc)
	{
		//方法体：返回键接收处理
		if (kc.Equals(KeyCode.A)||kc.Equals(KeyCode.Escape)) {
			// Both A and Escape step back one layer, or close the panel from level 1.
			onButtonBack();
		}
	}

	/// <summary>
	/// 方法体：界面初始效果
	/// </summary>
	void init(){
		// Slides the panel root to local x 0 over 0.15 s; everything else waits until the tween
		// finishes.
		transform.DOLocalMoveX(0f,0.15f).OnComplete(() => {
			LockScreen.getInstance().unlockAll();
			// The deeper layers are parked off to the right at x 6.4 and share upL1's y. Level 2
			// layers sit at z -2 and level 3 layers at z -3, so each level has its own depth.
			upL2.transform.localPosition=new Vector3(6.4f,upL1.transform.localPosition.y,-2f);
			upL2_p2.transform.localPosition=new Vector3(6.4f,upL1.transform.localPosition.y,-2f);
			upL3.transform.localPosition=new Vector3(6.4f,upL1.transform.localPosition.y,-3f);
			upL3_p2.transform.localPosition=new Vector3(6.4f,upL1.transform.localPosition.y,-3f);
			// upLvNum is still 1 here, so this issues the level 1 request; progress stays on until
			// the reply is handled.
			onButtonRefleshlv1();
			progress.SetActive(true);
			// SetLoops(-1) repeats the spin without end, one full turn per second; FastBeyond360
			// makes the -360 rotation an actual turn instead of no change.
			progress.transform.FindChild("progress").DOLocalRotate(new Vector3(0f,0f,-360f),1f,RotateMode.FastBeyond360).SetLoops(-1);
		});
	}
	/// <summary>
	/// 刷新
	/// </summary>
	void onButtonReflesh(){

		//进度条是否在运作中
		if (progress.activeSelf) {
			// An active progress means a request is outstanding, so repeated taps are dropped
			// instead of starting a second sendHttp.
			return;
		}

		//开启进度条
		progress.SetActive (true);

		//动态请求
		if (upLvNum == 1) {
			// Each branch resends the current layer's request using the codes saved when that
			// layer opened: lv2Code for level 2 and lv3Code for level 3.
			onButtonRefleshlv1();
		}else if (upLvNum == 2) {
			onButtonRefleshlv2();
		}else if (upLvNum == 21) {
			onButtonRefleshlv2_p2();
		}else if (upLvNum == 3) {
			onButtonRefleshlv3();
		}
	}
	/// <summary>
	/// 刷新进度1
	/// </summary>
	void onButtonRefleshlv1(){

		//请求链接头部
		string gKDWID=Role.GetInstance.Info[Role.GKDWID];
		// The query is built from the GKDWID and DBName entries in Role's Info, appended as
		// stored; all three platform branches produce the same string.
		string dBName=Role.GetInstance.Info[Role.DBName];
		string url=string.Empty;
		
		//初始请求地点
		//android
		if (Application.platform == RuntimePlatform.Android) {
			url=StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal_By_GW_GKDW_NewOldCnt?sGKDWID=" + gKDWID + "&sDBName=" + dBName;
		//iphone	
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			url=StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal_By_GW_GKDW_NewOldCnt?sGKDWID=" + gKDWID + "&sDBName=" + dBName;	
		//pc	
		}else{
			url=StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal_By_GW_GKDW_NewOldCnt?sGKDWID=" + gKDWID + "&sDBName=" + dBName;
		}
		// The coroutine is started by method name so that StopCoroutine("sendHttp") in
		// onButtonBack and onButtonStatistics can cancel it.
		StartCoroutine ("sendHttp", url);

	}
	/// <summary>
	/// 刷新进度2
	/// </summary>
	void onButtonRefleshlv2(){

		//请求链接头部
		string gKDWID=Role.GetInstance.Info[Role.GKDWID];
		string dBName=Role.GetInstance.Info[Role.DBName];
		string url=string.Empty;
		
		//初始请求地点
		//android
		if (Application.platform == RuntimePlatform.Android) {
			// lv2Code is the name of the tapped level 1 tile, that is, its 1-based row number, set
			// in onButtonInfo; it starts as 1.
			url=StaticValue.HttpHead + "MobileWP.asmx/Get_StudentDetail_NewOldCnt3years?sGKDWID=" + gKDWID + "&sDBName=" + dBName+"&sJDCode="+lv2Code;
			//iphone	
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			url=StaticValue.HttpHead + "MobileWP.asmx/Get_StudentDetail_NewOldCnt3years?sGKDWID=" + gKDWID + "&sDBName=" + dBName+"&sJDCode="+lv2Code;	
			//pc	
		}else{
			url=StaticValue.HttpHead + "MobileWP.asmx/Get_StudentDetail_NewOldCnt3years?sGKDWID=" + gKDWID + "&sDBName=" + dBName+"&sJDCode="+lv2Code;
		}
		StartCoroutine ("sendHttp", url);
		
	}
	/// <summary>
	/// 刷新进度2
	/// </summary>
	void onButtonRefleshlv2_p2(){
		
		//请求链接头部
		string gKDWID=Role.GetInstance.Info[Role.GKDWID];
		string dBName=Role.GetInstance.Info[Role.DBName];
		// Level 21 also sends the JLYID entry from Role and puts sDBName first in the query.
		string jLY=Role.GetInstance.Info[Role.JLYID];
		string url=string.Empty;
		
		//初始请求地点
		//android
		if (Application.platform == RuntimePlatform.Android) {
			url=StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal3years?sDBName="+ dBName+"&sGKDWID="+ gKDWID+"&sJLY=" +jLY;
			//iphone	
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			url=StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal3years?sDBName="+ dBName+"&sGKDWID="+ gKDWID+"&sJLY=" +jLY;
			//pc	
		}else{
			url=StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal3years?sDBName="+ dBName+"&sGKDWID="+ gKDWID+"&sJLY=" +jLY;
		}
		StartCoroutine ("sendHttp", url);
		
	}
	/// <summary>
	/// 刷新进度3
	/// </summary>
	void onButtonRefleshlv3(){
		
		//请求链接头部
		string dBName=Role.GetInstance.Info[Role.DBName];
		string url=string.Empty;
		
		//初始请求地点
		//android
		if (Application.platform == RuntimePlatform.Android) {
			// lv3Code is the SFZMHM text copied from the tapped level 2 tile in onButtonPerson.
			url=StaticValue.HttpHead + "MobileWP.asmx/Get_StudentFlow?sSFZMHM=" + lv3Code + "&sDBName=" + dBName;
			//iphone	
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			url=StaticValue.HttpHead + "MobileWP.asmx/Get_StudentFlow?sSFZMHM=" + lv3Code + "&sDBName=" + dBName;	
			//pc	
		}else{
			url=StaticValue.HttpHead + "MobileWP.asmx/Get_StudentFlow?sSFZMHM=" + lv3Code + "&sDBName=" + dBName;
		}
		StartCoroutine ("sendHttp", url);
		
	}
	/// <summary>
	/// 请求链接
	/// </summary>
	/// <param name="url">URL.</param>
	IEnumerator sendHttp(string url){

		WWW www = new WWW(url);

		while(!www.isDone){
			// Yielding the WWW object suspends the coroutine until the download ends; the loop
			// re-checks isDone in case it resumes early.
			yield return www;
		}
		// A transport error skips clearData, so the tiles already on screen stay in place.
		if (www.error != null) {
			
			//错误返回
			onError(www.error);
			
		} else {

			// The current layer's old tiles are removed before parsing; this also resets
			// titleDownPosY, which the new tiles are laid out from.
			clearData();

			//xml转化为json
			string json = MyTool.getJsonStringFromXml(www.text);

			// A converted string equal to error, or one starting with 1, gets a toast and no
			// tiles. progress is turned off here because analysisJson, which normally does that,
			// is not called.
			if(json.Equals("error")){
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag ("android").GetComponent<AndroidUnityInteraction> ().sendToast("连接错误",ToastGravity.ToastGravityBottom);
			}

			//如果json是1
			else if (json.StartsWith("1")) {
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag ("android").GetComponent<AndroidUnityInteraction> ().sendToast("无信息",ToastGravity.ToastGravityBottom);
			}else{
				analysisJson(json);
			}
			
		}
	}
	/// <summary>
	/// 连接错误
	/// </summary>
	void onError(string error){
		// Shows a toast through AndroidUnityInteraction on the object tagged android, and logs the
		// raw error text.
		GameObject.FindGameObjectWithTag ("android").GetComponent<AndroidUnityInteraction> ().sendToast("连接错误",ToastGravity.ToastGravityBottom);
		Debug.Log (error);

		//动态请求
		if (upLvNum == 1) {
			// Each listed layer only hides progress, which frees the busy check in onButtonReflesh
			// and the tap handlers.
			progress.SetActive(false);
		}else if (upLvNum == 2) {
			progress.SetActive(false);
		}else if (upLvNum == 21) {
			progress.SetActive(false);
		}else if (upLvNum == 3) {
			progress.SetActive(false);
		}
	}
	/// <summary>
	/// 清除tile
	/// </summary>
	void clearData(){
		if (upLvNum == 1) {
			for (int i = 0 ; i<= tileListlv1.Count-1; i++) {
				// Handlers are detached before Destroy, and analysisJson subscribes fresh ones on
				// each rebuild.
				tileListlv1[i].GetComponent<tk2dUIItem>().OnClickUIItem-=onButtonInfo;
				Destroy(tileListlv1[i]);
			}
			tileListlv1.Clear();
			// codeDic is emptied because analysisJson re-adds the keys 1..n, and Dictionary.Add
			// throws on a duplicate key.
			codeDic.Clear();
			
		} else if (upLvNum == 2) {

			// tip2 compares equal to null once onButtonClose has destroyed it, through Unity's
			// overloaded null check. While the tip exists, it is hidden and the list starts at
			// 3.278. Once it is gone, the scroll panel is pinned at y -4.8 and the list starts 0.5
			// higher, at 3.778.
			if (tip2!=null) {
				tip2.SetActive(false);
				titleDownPosY=3.278f;
			}else{
				panel_scorlllv2.transform.localPosition=new Vector3(0f,-4.8f,0f);
				titleDownPosY=3.778f;
			}
			
			// Each level 2 tile carries five subscriptions, all removed here to match
			// analysisJson: click and press on buttonPerson, click on buttonCall, and click and
			// press on the tile itself.
			for (int i = 0 ; i<= tileListlv2.Count-1; i++) {
				tileListlv2[i].transform.FindChild("buttonCall").GetComponent<tk2dUIItem>().OnClickUIItem-=onButtonCall;
				tileListlv2[i].transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnClickUIItem-=onButtonTime;
				tileListlv2[i].transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnDownUIItem-=onButtonItemDown;
				tileListlv2[i].GetComponent<tk2dUIItem>().OnClickUIItem-=onButtonPerson;
				tileListlv2[i].GetComponent<tk2dUIItem>().OnDownUIItem-=onButtonItemDown;
				Destroy(tileListlv2[i]);
			}
			tileListlv2.Clear();
			
		}else if (upLvNum == 21) {
			// Level 21 and level 3 tiles carry no handlers, so they are only destroyed.
			titleDownPosY=3.778f;
			for (int i = 0 ; i<= tileListlv2_p2.Count-1; i++) {
				Destroy(tileListlv2_p2[i]);
			}
			tileListlv2_p2.Clear();
			
		}else if (upLvNum == 3) {
			titleDownPosY=3.778f;
			for (int i = 0 ; i<= tileListlv3.Count-1; i++) {
				
				Destroy(tileListlv3[i]);
			}
			tileListlv3.Clear();
			
		}else if (upLvNum == 31) {
			// Level 31 builds no tiles; only the layout start is reset.
			titleDownPosY=3.778f;
		}
	}
	/// <summary>
	/// json解析
	/// </summary>
	/// <param name="str">String.</param>
	void analysisJson(string str){

		//动态请求
		if (upLvNum == 1) {

			// Drops the reply's last character before splitting on ';'.
			str=str.Substring(0,str.Length-1);
			
			string[] temp=str.Split(';');
			
			// Every segment except the last three becomes a row of the form name:count,a,b.
			// Example: A:5,3,2;B:0,0,0;T:5;x;y; splits into five segments, so tileNumlv1 is 2, and
			// T:5 supplies the total; x and y are not read.
			tileNumlv1=temp.Length-3;
			
			for (int i = 1; i<=tileNumlv1; i++) {
				
				string[] text=temp[i-1].Split(':');
				
				//复制tile进入Content中，并且设置UIItem的OnClick
				GameObject tile=(GameObject)Instantiate(tileInstantiatelv1);
				tileListlv1.Add(tile);
				tile.transform.parent=contentlv1.transform;
				// The tile is named by its 1-based row number. onButtonInfo reads this name back
				// as the codeDic key and as lv2Code.
				tile.name=i+"";
				// Tiles stack downward from titleDownPosY. With 3.278 and a height of 1.14, tile 1
				// is centred at 2.708 and tile 2 at 1.568.
				tile.transform.localPosition=new Vector3(0f,titleDownPosY-tileHeightlv1/2-(i-1)*tileHeightlv1,0);
				tile.transform.localScale=new Vector3(1f,1f,1f);
				tile.GetComponent<tk2dUIItem>().OnClickUIItem+= onButtonInfo;
				
				string ele="name";
				string content=text[0];
				setElement(tile,ele,content);
				
				ele="nameState";
				setElement(tile,ele,text[0]);
				
				string[] text1=text[1].Split(',');
				
				// The row's first number is stored under the tile's name; onButtonInfo ignores
				// taps on tiles whose stored value is 0.
				codeDic.Add(i+"",text1[0]);
				
				ele="info1";
				setElement(tile,ele,text1[0]+"人");
				
				ele="info2";
				// Shows the third and second numbers as ( b / a ); for A:5,3,2 that is ( 2 / 3 ).
				setElement(tile,ele,"( "+text1[2]+" / "+text1[1]+" )");
				
				text=null;
				text1=null;
			}
			
			// The segment third from the end carries the total after its colon. It is kept in
			// allNum so the title can be rebuilt when returning from level 2 or 21.
			string[] temp1=temp[temp.Length-3].Split(':');

			allNum=temp1[1];
			title.text="进度统计-在学"+temp1[1];
			
			// The content is reset to its origin before measuring, so TransformPoint of
			// titleDownPosY gives the list top's world y.
			contentlv1.transform.localPosition=Vector3.zero;
			float visibleAreaLength=0f;
			//适配iPad
			if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
				// Visible length is the distance from that top down to world y -4.8, divided by
				// getXY().x in this branch; a top at world 3.278 with a factor of 1 gives 8.078.
				visibleAreaLength=contentlv1.transform.TransformPoint(new Vector3(0,titleDownPosY,0f)).y-(-4.8f);
				visibleAreaLength=visibleAreaLength/UIadaptation.getXY().x;
			}else{
				// Otherwise the bottom is -4.8 times getXY().y and the length is not divided; with
				// a y factor of 1, the bottom is again -4.8.
				visibleAreaLength=contentlv1.transform.TransformPoint(new Vector3(0,titleDownPosY,0f)).y-(-9.6f*UIadaptation.getXY().y/2);
			}
			//设置滚动条显示区域
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength=visibleAreaLength;
			// Content length is rows times row height; 10 rows at 1.14 give 11.4.
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().ContentLength=tileNumlv1*tileHeightlv1;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength=visibleAreaLength;
			// Returns the scroll position to 0 without raising the scroll event.
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0f);

			//设置提示框
			tip1.SetActive(true);

		} else if (upLvNum == 2) {

			// The reply is wrapped as {"data": reply} so that MyJson.Parse yields an object whose
			// data entry can be read as a list.
			string json="{\"data\":"+str+"}";
			
			JsonNode_Object jsonObj = MyJson.Parse(json) as JsonNode_Object;
			
			IList<IJsonNode> rows=jsonObj["data"].AsList();
			
			tileNumlv2 =rows.Count;
			
			for (int i = 1; i<=tileNumlv2; i++) {
				
				//复制tile进入Content中，并且设置UIItem的OnClick
				GameObject tile=(GameObject)Instantiate(tileInstantiatelv2);
				tileListlv2.Add(tile);
				tile.transform.parent=contentlv2.transform;
				tile.transform.localPosition=new Vector3(0f,titleDownPosY-tileHeightlv2/2-(i-1)*tileHeightlv2,0);
				tile.transform.localScale=new Vector3(1f,1f,1f);
				tile.transform.FindChild("buttonCall").GetComponent<tk2dUIItem>().OnClickUIItem+=onButtonCall;
				tile.transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnClickUIItem+=onButtonTime;
				tile.transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnDownUIItem+=onButtonItemDown;
				tile.GetComponent<tk2dUIItem>().OnClickUIItem+=onButtonPerson;
				tile.GetComponent<tk2dUIItem>().OnDownUIItem+=onButtonItemDown;
				
				//json解析
				IDictionary<string,IJsonNode> dict=rows[i-1].asDict();

				// A CurrentYear of 0 shows the tile's renderer as is, and 2 shows it tinted; any
				// other value leaves the renderer as the prefab set it.
				if(dict["CurrentYear"].ToString().Equals("0"))
				{
					tile.GetComponent<MeshRenderer>().enabled=true;
				}else if(dict["CurrentYear"].ToString().Equals("2"))
				{
					tile.GetComponent<tk2dSlicedSprite>().color=new Color(1f,234f/255,209f/255);
					tile.GetComponent<MeshRenderer>().enabled=true;
				}
				
				string ele=string.Empty;
				
				ele="XM";
				setElement(tile,ele,dict[ele].ToString());
				
				ele="SFZMHM";
				setElement(tile,ele,dict[ele].ToString());
				
				ele="xygw";
				setElement(tile,ele,dict[ele].ToString());
				
				ele="k1sj";
				setElement(tile,ele,dict[ele].ToString());
				
				ele="MOBILE";
				setElement(tile,ele,dict[ele].ToString());
				
				ele="XCKSSJ";
				setElement(tile,ele,dict[ele].ToString());
				
				ele="DABH";
				setElement(tile,ele,dict[ele].ToString());
				
				//需求改变有改动
				ele="gkdwname";
				// When jlcbh is empty, only gkdwname is shown; otherwise both are joined with " -
				// ". setElement then sizes gkdwnamebg to the resulting text.
				if (dict["jlcbh"].ToString().Equals(string.Empty)) {
					setElement(tile,ele,dict[ele].ToString());
				}else{
					setElement(tile,ele,dict[ele].ToString()+" - "+dict["jlcbh"].ToString());
				}
				
				dict=null;
				
			}

			// The parsed tree is emptied once the tiles hold their own copies of the text.
			rows.Clear();
			rows=null;
			
			jsonObj.Clear();
			jsonObj=null;
			
			contentlv2.transform.localPosition=Vector3.zero;
			float visibleAreaLength=0f;
			//适配iPad
			if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
				visibleAreaLength=contentlv2.transform.TransformPoint(new Vector3(0,titleDownPosY,0f)).y-(-4.8f);
				visibleAreaLength=visibleAreaLength/UIadaptation.getXY().x;
			}else{
				visibleAreaLength=contentlv2.transform.TransformPoint(new Vector3(0,titleDownPosY,0f)).y-(-9.6f*UIadaptation.getXY().y/2);
			}
			//设置滚动条显示区域
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength=visibleAreaLength;
			// Level 2 rows are 3.2 high, so 10 rows give a content length of 32.
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().ContentLength=tileNumlv2*tileHeightlv2;
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength=visibleAreaLength;
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0f);

			//设置提示
			if(tip2!=null){
				// tip2 is shown again after every rebuild until onButtonClose destroys it.
				tip2.SetActive(true);
			}

			
		}else if (upLvNum==21) {
			
			// Split like level 1, but every segment becomes a label:value row and no total is
			// taken; X:3;Y:4; gives two rows.
			str=str.Substring(0,str.Length-1);
			
			string[] temp=str.Split(';');
			
			tileNumlv2_p2=temp.Length;
			
			for (int i = 1; i<=tileNumlv2_p2; i++) {
				
				string[] text=temp[i-1].Split(':');
				
				//复制tile进入Content中，并且设置UIItem的OnClick
				GameObject tile=(GameObject)Instantiate(tileInstantiatelv2_p2);
				tileListlv2_p2.Add(tile);
				tile.transform.parent=contentlv2_p2.transform;
				tile.name=i+"";
				// Rows are 0.75 high, and clearData has set the start to 3.778, so tile 2 is
				// centred at 3.778 - 0.375 - 0.75 = 2.653.
				tile.transform.localPosition=new Vector3(0f,titleDownPosY-tileHeightlv2_p2/2-(i-1)*tileHeightlv2_p2,0);
				tile.transform.localScale=new Vector3(1f,1f,1f);
				
				string ele="info1";
				setElement(tile,ele,text[0]);
				
				ele="info2";
				setElement(tile,ele,text[1]);
				
				text=null;
			}
			
			contentlv2_p2.transform.localPosition=Vector3.zero;
			float visibleAreaLength=0f;
			//适配iPad
			if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
				visibleAreaLength=contentlv2_p2.transform.TransformPoint(new Vector3(0,titleDownPosY,0f)).y-(-4.8f);
				visibleAreaLength=visibleAreaLength/UIadaptation.getXY().x;
			}else{
				visibleAreaLength=contentlv2_p2.transform.TransformPoint(new Vector3(0,titleDownPosY,0f)).y-(-9.6f*UIadaptation.getXY().y/2);
			}
			//设置滚动条显示区域
			panel_scorlllv2_p2.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength=visibleAreaLength;
			panel_scorlllv2_p2.GetComponent<tk2dUIScrollableArea>().ContentLength=tileNumlv2_p2*tileHeightlv2_p2;
			panel_scorlllv2_p2.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength=visibleAreaLength;
			panel_scorlllv2_p2.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0f);
			
			
		}else if (upLvNum == 3) {
			
			// Grey is used for a Result of 0.
			Color color=new Color(0.4f,0.4f,0.4f,1f);
			
			string json="{\"data\":"+str+"}";
			
			JsonNode_Object jsonObj = MyJson.Parse(json) as JsonNode_Object;
			
			IList<IJsonNode> rows=jsonObj["data"].AsList();
			
			tileNumlv3 =rows.Count;
			
			for (int i = 1; i<=tileNumlv3; i++) {
				
				//复制tile进入Content中，并且设置UIItem的OnClick
				GameObject tile=(GameObject)Instantiate(tileInstantiatelv3);
				tileListlv3.Add(tile);
				tile.transform.parent=contentlv3.transform;
				tile.transform.localPosition=new Vector3(0f,titleDownPosY-tileHeightlv3/2-(i-1)*tileHeightlv3,0);
				tile.transform.localScale=new Vector3(1f,1f,1f);
				
				//json解析
				IDictionary<string,IJsonNode> dict=rows[i-1].asDict();
				
				string ele=string.Empty;
				
				// Result decides the colour of all three texts. An empty value and 2 use the
				// prefab colour with no label; 0 uses grey, and 1 and 3 use red, each with its own
				// label. Any other value leaves all three texts as the prefab has them.
				ele="Result";
				string temp=dict[ele].ToString();
				if (temp.Equals(string.Empty)) {
					setElement(tile,"info3",string.Empty);
					ele="Type";
					setElement(tile,"info1",dict[ele].ToString());
					ele="Time";
					setElement(tile,"info2",dict[ele].ToString());
				}else if (temp.Equals("0")) {
					setElement(tile,"info3","待录成绩",color);
					ele="Type";
					setElement(tile,"info1",dict[ele].ToString(),color);
					ele="Time";
					setElement(tile,"info2",dict[ele].ToString(),color);
				}else if (temp.Equals("1")) {
					setElement(tile,"info3","缺考",Color.red);
					ele="Type";
					setElement(tile,"info1",dict[ele].ToString(),Color.red);
					ele="Time";
					setElement(tile,"info2",dict[ele].ToString(),Color.red);
				}else if (temp.Equals("2")) {
					setElement(tile,"info3",string.Empty);
					ele="Type";
					setElement(tile,"info1",dict[ele].ToString());
					ele="Time";
					setElement(tile,"info2",dict[ele].ToString());
				}else if (temp.Equals("3")) {
					setElement(tile,"info3","不及格",Color.red);
					ele="Type";
					setElement(tile,"info1",dict[ele].ToString(),Color.red);
					ele="Time";
					setElement(tile,"info2",dict[ele].ToString(),Color.red);
				}
				
				dict=null;
				
			}
			
			rows.Clear();
			rows=null;
			
			jsonObj.Clear();
			jsonObj=null;
			
			contentlv3.transform.localPosition=Vector3.zero;
			float visibleAreaLength=0f;
			//适配iPad
			if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
				visibleAreaLength=contentlv3.transform.TransformPoint(new Vector3(0,titleDownPosY,0f)).y-(-4.8f);
				visibleAreaLength=visibleAreaLength/UIadaptation.getXY().x;
			}else{
				visibleAreaLength=contentlv3.transform.TransformPoint(new Vector3(0,titleDownPosY,0f)).y-(-9.6f*UIadaptation.getXY().y/2);
			}
			//设置滚动条显示区域
			panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength=visibleAreaLength;
			panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().ContentLength=tileNumlv3*tileHeightlv3;
			panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength=visibleAreaLength;
			panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0f);
			
		}
		//关闭进度
		progress.SetActive(false);
	}
	
	/// <summary>
	/// 设置字符
	/// </summary>
	void setElement(GameObject tile,string eleName,string content,Color c){
		
		// Applies the text and any size rule first, then tints the same child.
		setElement (tile, eleName, content);
		tile.transform.FindChild(eleName).GetComponent<TextMesh>().color=c;
		
	}
	/// <summary>
	/// 设置字符
	/// </summary>
	void setElement(GameObject tile,string eleName,string content){
		
		// Looks up the child named eleName and writes the text in every case; three names get
		// extra sizing.
		tile.transform.FindChild(eleName).GetComponent<TextMesh>().text=content;
		if (eleName.Equals("XM")) {
			Transform bg=tile.transform.FindChild(eleName);
			// XM text of 7 or more characters is shrunk to fit 6; at scale 1 with 8 characters, it
			// becomes 0.75. Both axes are computed from the current x scale.
			if (content.Length>=7) {
				bg.transform.localScale=new Vector3(bg.transform.localScale.x*6/content.Length,
				                                    bg.transform.localScale.x*6/content.Length,1f);
			}
		}else if (eleName.Equals("gkdwname")) {
			Transform bg=tile.transform.FindChild(eleName);
			// Measures the rendered text width, divides it by getXY().x, and widens gkdwnamebg to
			// 60 + width×100 at height 46; a width of 2 with a factor of 1 gives 260.
			float temp=bg.GetComponent<TextMesh>().renderer.bounds.size.x/UIadaptation.getXY().x;
			tile.transform.FindChild("gkdwnamebg").GetComponent<tk2dSlicedSprite>().dimensions=new Vector2(60+temp*100,46);
			
		}else if (eleName.Equals("name")) {
			Transform bg=tile.transform.FindChild(eleName);
			// name text of 5 or more characters is shrunk to fit 4; 5 characters at scale 1 give
			// 0.8.
			if (content.Length>=5) {
				bg.transform.localScale=new Vector3(bg.transform.localScale.x*4/content.Length,
				                                    bg.transform.localScale.x*4/content.Length,1f);
			}
		}
	}

	/// <summary>
	/// 滚动状态
	/// </summary>
	void onScroll(){
		// onButtonTime and onButtonPerson return without acting while this flag is set.
		isScroll = true;
	}
	/// <summary>
	/// 滚动结束状态
	/// </summary>
	void onButtonItemDown(tk2dUIItem source){
		// Subscribed to the press event of level 2 tiles and their buttonPerson, so each new press
		// clears the flag before its click arrives.
		isScroll = false;
	}
	/// <summary>
	/// view层级1
	/// </summary>
	void onButtonInfo(tk2dUIItem source){

		//code判断
		string name=source.gameObject.name;
		// Rows whose first number is 0 do nothing when tapped.
		if (codeDic[name].Equals("0")) {
			
		}else{

			//进度条判断是否在运作中
			if (progress.activeSelf) {
				// Taps are ignored while a request is outstanding.
				return;
			}

			//转转移编号的事件
			// Only one level 1 tile stays highlighted. The previous one is turned off.
			if (numGO!=null) {
				numGO.GetComponent<MeshRenderer>().enabled=false;
			}
			source.GetComponent<MeshRenderer>().enabled=true;
			
			//设置按钮
			buttonStatistics.SetActive(false);
			// At level 2, refresh is shown and statistics is hidden; onButtonBack restores the
			// level 1 pair.
			buttonReflesh.SetActive(true);
			numGO=source.gameObject;

			//设置抬头信息
			string temp1=source.transform.FindChild("nameState").GetComponent<TextMesh>().text;
			title.text=temp1;
			// titleName keeps this header so that returning from level 3 or 31 can restore it.
			titleName=temp1;

			//移动UI运作
			LockScreen.getInstance().lockAll();
			
			//请求场景1
			lv2Code=name;
			//layer移动UI运作
			upL2.transform.DOLocalMoveX(0f,0.15f).OnComplete(()=>{
				// upLvNum switches to 2 only after the layer is in place, so the request's
				// clearData and analysisJson work on level 2 lists.
				LockScreen.getInstance().unlockAll();
				upLvNum=2;
				//设置进度条
				progress.SetActive(true);
				onButtonRefleshlv2();
			});
		}
	}
	/// <summary>
	/// view层级2
	/// </summary>
	void onButtonCall(tk2dUIItem source){

		//调取拨打电话界面
		string mobile=source.transform.parent.FindChild("MOBILE").GetComponent<TextMesh>().text;
		// The number comes from the MOBILE text on the same tile, the button's parent, and is
		// passed to AndroidUnityInteraction.sendPhoneNum.
		GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendPhoneNum(mobile);
	}
	/// <summary>
	/// view层级2
	/// </summary>
	void onButtonTime(tk2dUIItem source){
		//判断并排除滚动事件
		if (isScroll) {
			return;
		}
		//进度条判断是否在运作中
		if (progress.activeSelf) {
			return;
		}
		
		//设置按钮
		buttonStatistics.SetActive(false);
		// Both header buttons are hidden at level 31.
		buttonReflesh.SetActive(false);
		
		//设置抬头信息
		string temp1=source.transform.parent.FindChild("XM").GetComponent<TextMesh>().text;
		title.text="计时数据 - "+temp1;

		//移动UI运作
		LockScreen.getInstance().lockAll();
		
		//layer移动UI运作
		upL3_p2.transform.DOLocalMoveX(0f,0.15f).OnComplete(()=>{
			LockScreen.getInstance().unlockAll();
			// Level 31 only slides in upL3_p2; no request is made, so progress is not touched.
			upLvNum=31;
		});
	}
	/// <summary>
	/// view层级2
	/// </summary>
	void onButtonPerson(tk2dUIItem source){
		//判断并排除滚动事件
		if (isScroll) {
			return;
		}
		//进度条判断是否在运作中
		if (progress.activeSelf) {
			return;
		}
		
		//设置按钮
		buttonStatistics.SetActive(false);
		buttonReflesh.SetActive(false);

		//获取数据
		string temp1=source.transform.FindChild("XM").GetComponent<TextMesh>().text;

		//设置抬头信息
		title.text=temp1;
		
		//移动UI运作
		LockScreen.getInstance().lockAll();
		
		//请求场景1
		lv3Code=source.transform.FindChild("SFZMHM").GetComponent<TextMesh>().text;
		//layer移动UI运作
		upL3.transform.DOLocalMoveX(0f,0.15f).OnComplete(()=>{
			LockScreen.getInstance().unlockAll();
			// upLvNum becomes 3 before the request, so clearData and analysisJson handle level 3
			// lists.
			upLvNum=3;
			//设置进度条
			progress.SetActive(true);
			onButtonRefleshlv3();
		});
	}
	/// <summary>
	/// 上一界面
	/// </summary>
	void onButtonBack(){

		// Input is locked before any branch and unlocked in each tween's callback.
		LockScreen.getInstance().lockAll();

		if (upLvNum == 1) {

			//停止协成
			StopCoroutine("sendHttp");

			// Closing from level 1 slides the whole panel to x 6.4, returns key input to saveKeyGo
			// and destroys this object.
			transform.DOLocalMoveX(6.4f,0.15f).OnComplete(()=>{
				LockScreen.getInstance().unlockAll();
				keyMonitor.getInstance().CurrentReceiver=saveKeyGo;
				Destroy(gameObject);
			});
		} else if (upLvNum == 2) {

			//停止协成
			StopCoroutine("sendHttp");

			// The coroutine is cancelled first so that a late reply cannot rebuild level 2 tiles
			// after they are cleared.
			progress.SetActive(false);
			title.text="进度统计-在学"+allNum;
			//设置按钮
			buttonStatistics.SetActive(true);
			buttonReflesh.SetActive(false);
			upL2.transform.DOLocalMoveX(6.4f,0.15f).OnComplete(()=>{
				if (tip2!=null) {
					tip2.SetActive(false);
				}
				LockScreen.getInstance().unlockAll();
				// clearData runs while upLvNum is still 2, so it removes level 2 tiles; switching
				// to 1 first would clear the level 1 list instead.
				clearData();
				upLvNum=1;
			});
		}else if (upLvNum == 21) {
			
			//停止协成
			StopCoroutine("sendHttp");
			
			progress.SetActive(false);
			// allNum stays empty if the level 1 reply never arrived, so the title falls back to
			// the one without a total.
			if (allNum.Equals(string.Empty)) {
				title.text="进度统计";
			}else{
				title.text="进度统计-在学"+allNum;
			}
			//设置按钮
			buttonStatistics.SetActive(true);
			buttonReflesh.SetActive(false);
			upL2_p2.transform.DOLocalMoveX(6.4f,0.15f).OnComplete(()=>{
				LockScreen.getInstance().unlockAll();
				// Runs before upLvNum changes, so the level 21 rows are the ones removed.
				clearData();
				upLvNum=1;
			});
		}else if (upLvNum == 3) {

			//停止协成
			StopCoroutine("sendHttp");

			progress.SetActive(false);
			// Restores the header saved in onButtonInfo and the level 2 button pair.
			title.text=titleName;
			//设置按钮
			buttonStatistics.SetActive(false);
			buttonReflesh.SetActive(true);
			upL3.transform.DOLocalMoveX(6.4f,0.15f).OnComplete(()=>{
				LockScreen.getInstance().unlockAll();
				clearData();
				upLvNum=2;
			});
		}else if (upLvNum == 31) {

			//停止协成
			StopCoroutine("sendHttp");

			progress.SetActive(false);
			title.text=titleName;
			//设置按钮
			buttonStatistics.SetActive(false);
			buttonReflesh.SetActive(true);
			upL3_p2.transform.DOLocalMoveX(6.4f,0.15f).OnComplete(()=>{
				LockScreen.getInstance().unlockAll();
				// At level 31, clearData only resets titleDownPosY, since no level 31 tiles exist.
				clearData();
				upLvNum=2;
			});
		}
	}
	/// <summary>
	/// 关闭提示框
	/// </summary>
	void onButtonClose(){
		if (upLvNum == 1) {
			// Moves the scroll panel up 0.5 from where it is and destroys the tip once the move
			// ends. The visible area and scrollbar grow by the same 0.5 so the freed space
			// scrolls.
			panel_scorlllv1.transform.DOLocalMoveY(0.5f, 0.1f).SetRelative ().OnComplete(()=>{
				Destroy(tip1);
			});
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength+=0.5f;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength+=0.5f;
		}else if (upLvNum == 2) {
			// Later level 2 rebuilds start at 3.778, 0.5 above the default, matching clearData's
			// branch for a destroyed tip2.
			titleDownPosY=3.778f;
			panel_scorlllv2.transform.DOLocalMoveY(0.5f, 0.1f).SetRelative ().OnComplete(()=>{
				Destroy(tip2);
			});
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength+=0.5f;
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength+=0.5f;
		}
	}
	/// <summary>
	/// 统计
	/// </summary>
	void onButtonStatistics(){
		
		buttonStatistics.SetActive(false);
		buttonReflesh.SetActive(true);

		LockScreen.getInstance().lockAll();

		if (progress.activeSelf) {
			// Works from any layer: an outstanding request is cancelled and progress hidden before
			// the level 21 layer slides in.
			StopCoroutine("sendHttp");
			progress.SetActive(false);
		}

		title.text="统计";

		upL2_p2.transform.DOLocalMoveX(0f,0.15f).OnComplete(()=>{
			LockScreen.getInstance().unlockAll();
			// upLvNum becomes 21 before the request, so the reply is parsed as label:value rows.
			upLvNum=21;
			progress.SetActive(true);
			onButtonRefleshlv2_p2();
		});
	}
}
