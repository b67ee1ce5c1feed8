/*
 * Drives a two-level scrolling panel that loads rows from a web service and lays them out as
 * tiles. Start fits the top bars to the screen, takes over key input and slides the panel in, then
 * loads the level-1 list; tapping a level-1 tile slides the second panel in and loads details for
 * that tile's ID. Those details are sorted into four sections by their "pass" code. The field
 * upLvNum records which level is showing and picks the branch in clearData and analysisJson. The
 * progress object being active doubles as a busy flag that blocks new requests and taps.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;


public class PanelButtonL2 : MonoBehaviour {
	public GameObject progress;
	public GameObject tileInstantiatelv1;
	public GameObject tileInstantiatelv2;
	public GameObject tileInstantiateBlanklv2;
	public GameObject contentlv1;
	public GameObject contentlv2;
	public GameObject upL1;
	public GameObject upL2;
	public GameObject panel_scorlllv1;
	public GameObject panel_scorlllv2;
	private List<GameObject> tileListlv1 = new List<GameObject>();
	private List<GameObject> tileListlv2 = new List<GameObject>();
	private int tileNumlv1;
	private int tileNumlv2;
	/// <summary>
	/// Row height of one level-1 tile; it is also the unit for level-1 row placement and scroll
	/// content length.
	/// </summary>
	private float tileHeightlv1 = 2.7f;
	/// <summary>
	/// Row height of one level-2 tile, while colorHeightlv2 is the height of each section's header
	/// band above its rows.
	/// </summary>
	private float tileHeightlv2 = 0.74f;
	private float colorHeightlv2 = 0.5f;
	/// <summary>
	/// Local y of the top edge of both content areas; rows and the first level-2 section hang down
	/// from here.
	/// </summary>
	private float titleDownPosY = 3.778f;
	/// <summary>
	/// Which level is showing, 1 or 2; it is set to 2 only after the second panel has slid in, and
	/// back to 1 only after it has slid out.
	/// </summary>
	private int upLvNum = 1;
	
	/// <summary>
	/// ID sent as sKSJHID for the level-2 request; onButtonInfo replaces it with the tapped tile's
	/// name, which analysisJson set from the row's "ID".
	/// </summary>
	private string lv2Code = "1";
	
	/// <summary>
	/// Key receiver that was active before this panel, kept so onButtonBack can hand input back to
	/// it.
	/// </summary>
	private GameObject saveKeyGo;
	private bool isScroll;
	// Use this for initialization
	void Start () {
		// Order matters: the anchors are set before init starts sliding, and this object becomes
		// the key receiver before any back key can reach onButtonBack.
		UIAdjustment ();
		setCurrentKeyGO ();
		init ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void UIAdjustment(){
		// When getXY().x is not larger than its y, both top bars are scaled uniformly by
		// getOnly(); in the other case only the camera anchor is set.
		if (UIadaptation.getXY ().x <= UIadaptation.getXY ().y) {
			upL1.transform.localScale = new Vector3 (UIadaptation.getOnly (), UIadaptation.getOnly (), 1);
			upL1.GetComponent<tk2dCameraAnchor> ().AnchorCamera = Camera.main.camera;
			
			upL2.transform.localScale = new Vector3 (UIadaptation.getOnly (), UIadaptation.getOnly (), 1);
		} else {
			upL1.GetComponent<tk2dCameraAnchor> ().AnchorCamera = Camera.main.camera;
		}
	}
	void setCurrentKeyGO () {
		// Saves the current receiver before replacing it; onButtonBack restores it just before
		// destroying this object.
		saveKeyGo = keyMonitor.getInstance().CurrentReceiver;
		keyMonitor.getInstance().CurrentReceiver = this.gameObject;
	}
	void onKeyCode(KeyCode kc){
		// a= 97->android back键
		if (kc == KeyCode.A || kc == KeyCode.Escape){
			onButtonBack ();
		}
	}
	void init(){
		// Slides the panel to local x 0 over 0.15 s; the list is fetched only after the slide
		// completes, and upL2 is parked off to the right at x 6.4, ready to slide in.
		transform.DOLocalMoveX(6.4f-6.4f, 0.15f).OnComplete(() => {
			LockScreen.getInstance().unlockAll();
			upL2.transform.localPosition = new Vector3(6.4f, upL1.transform.localPosition.y, -2f);
			onButtonRefleshlv1();
			// Spins the progress child a full turn each second, looping forever; showing or hiding
			// progress is what makes it visible.
			progress.transform.FindChild("progress").DOLocalRotate(new Vector3(0,0,-360), 1f, RotateMode.FastBeyond360).SetLoops(-1);
		});
		// Moves the four level-2 section headers to y 50 so they stay out of view until details
		// arrive.
		contentlv2.transform.FindChild("bujige").transform.localPosition = new Vector3(0f, 50f, 0f);
		contentlv2.transform.FindChild("quekao").transform.localPosition = new Vector3(0f, 50f, 0f);
		contentlv2.transform.FindChild("jige").transform.localPosition = new Vector3(0f, 50f, 0f);
		contentlv2.transform.FindChild("dailuru").transform.localPosition = new Vector3(0f, 50f, 0f);
	}
	
	void onButtonReflesh(){
		// While a request is running, the spinner is active and a second refresh is ignored.
		if (progress.activeSelf) {
			return ;
		}
		progress.SetActive (true);
		if (upLvNum == 1) {
			onButtonRefleshlv1();
		}
		else if (upLvNum == 2){
			onButtonRefleshlv2();
		}
	}
	void onButtonRefleshlv1(){
		progress.SetActive (true);
		String gkdw = Role.GetInstance.Info [Role.GKDWID];
		String dbname = Role.GetInstance.Info [Role.DBName];
		string url = string.Empty;
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_ExamInfo_Test?sGKDW=" + gkdw + "&sDBName=" + dbname;
		} else if (Application.platform == RuntimePlatform.Android) {
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_ExamInfo_Test?sGKDW=" + gkdw + "&sDBName=" + dbname;
		} else {
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_ExamInfo_Test?sGKDW=" + gkdw + "&sDBName=" + dbname;
		}
		// Started by name so that onButtonBack can cancel it with StopCoroutine("sendHttplv1").
		StartCoroutine ("sendHttplv1", url);
	}
	void onButtonRefleshlv2(){
		progress.SetActive (true);
		String gkdw = Role.GetInstance.Info [Role.GKDWID];
		string dbname = Role.GetInstance.Info [Role.DBName];
		string url = string.Empty;
		if (Application.platform == RuntimePlatform.WindowsEditor) {
			// Same request on every platform; lv2Code picks which level-1 row the details belong
			// to.
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_ExamInfo_Detail_Test?sGKDW=" + gkdw + "&sDBName=" + dbname + "&sKSJHID="+lv2Code;
		}
		else if (Application.platform == RuntimePlatform.Android) {
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_ExamInfo_Detail_Test?sGKDW=" + gkdw + "&sDBName=" + dbname + "&sKSJHID="+lv2Code;
		} else {
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_ExamInfo_Detail_Test?sGKDW=" + gkdw + "&sDBName=" + dbname + "&sKSJHID="+lv2Code;
		}
		StartCoroutine ("sendHttplv2", url);
	}
	IEnumerator sendHttplv1(string url){
		WWW www = new WWW(url);
		// Yields the WWW until it finishes; a transport error goes to onError and leaves the
		// current tiles in place.
		while (!www.isDone) {
			yield return www;
		}
		if (www.error != null) {
			// 通讯错误
			onError(www.error);
		}else{
			// Old tiles are removed before the reply is checked, so an "error" reply or one
			// starting with "1" leaves the level empty, with only a toast shown.
			clearData();
			string json = MyTool.getJsonStringFromXml(www.text);
			if (json.Equals("error")) {
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
			}
			else if (json.StartsWith ("1")) {
				progress.SetActive (false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("无考试信息", ToastGravity.ToastGravityBottom);
			}
			else{
				analysisJson(json);
			}
		}
	}
	IEnumerator sendHttplv2(string url){
		WWW www = new WWW(url);
		while (!www.isDone) {
			yield return www;
		}
		if (www.error != null) {
			onError(www.error);
		}else{
			clearData();
			string json = MyTool.getJsonStringFromXml(www.text);
			if (json.Equals("error")) {
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
			}
			else if (json.StartsWith ("1")) {
				progress.SetActive (false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("无学员信息", ToastGravity.ToastGravityBottom);
			}
			else{
				analysisJson(json);
			}
		}
	}
	/// <summary>
	/// Logs the error, shows a toast and hides the spinner, which also clears the busy flag that
	/// onButtonReflesh and onButtonInfo check.
	/// </summary>
	void onError(string error){
		Debug.Log (error);
		GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
		progress.SetActive (false);
	}
	
	/// <summary>
	/// Destroys the tiles of the level named by upLvNum only, so callers must run it before
	/// changing upLvNum.
	/// </summary>
	void clearData(){
		if (upLvNum == 1) {
			for(int i=0;i<=tileListlv1.Count-1;i++){
				// Unhooks the handlers that analysisJson attached before destroying each tile;
				// level-2 tiles get no handlers, so they are only destroyed.
				tileListlv1[i].GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonInfo;
				tileListlv1[i].GetComponent<tk2dUIItem>().OnDownUIItem -= onButtonInfoDown;
				Destroy(tileListlv1[i]);
			}
			tileListlv1.Clear();
		}
		else if (upLvNum == 2) {
			for(int i=0;i<=tileListlv2.Count-1;i++){
				Destroy(tileListlv2[i]);
			}
			tileListlv2.Clear();
			
			Transform bujigeTF = contentlv2.transform.FindChild("bujige").transform;
			Transform quekaoTF = contentlv2.transform.FindChild("quekao").transform;
			Transform jigeTF = contentlv2.transform.FindChild("jige").transform;
			Transform dailuruTF = contentlv2.transform.FindChild("dailuru").transform;
			// Stacks the headers as if each section had one row: y = 3.778, then 3.778 − 0.5 −
			// 0.74 = 2.538, then 1.298, then 0.058, each with its blank row 0.5 below the header.
			dailuruTF.localPosition = new Vector3(0,titleDownPosY, 0);
			bujigeTF.localPosition = new Vector3(0,dailuruTF.localPosition.y - colorHeightlv2 - tileHeightlv2, 0);
			quekaoTF.localPosition = new Vector3(0,bujigeTF.localPosition.y - colorHeightlv2 - tileHeightlv2, 0);
			jigeTF.localPosition = new Vector3(0,quekaoTF.localPosition.y - colorHeightlv2 - tileHeightlv2, 0);
			bujigeTF.FindChild("blank").transform.localPosition = new Vector3(0, -colorHeightlv2, 0);
			quekaoTF.FindChild("blank").transform.localPosition = new Vector3(0, -colorHeightlv2, 0);
			jigeTF.FindChild("blank").transform.localPosition = new Vector3(0, -colorHeightlv2, 0);
			dailuruTF.FindChild("blank").transform.localPosition = new Vector3(0, -colorHeightlv2, 0);
		}
	}
	
	void analysisJson(string str){
		// Wraps the reply, expected to be a JSON array, as the "data" member of an object so
		// MyJson can parse it and the array can be read back with AsList.
		string jsonStr = "{\"data\":"+str+"}";
		var jsonObj = MyJson.Parse (jsonStr) as MyJson.JsonNode_Object;
		IList<MyJson.IJsonNode> jsonList = jsonObj["data"].AsList ();
		if (upLvNum == 1) {
			tileNumlv1 = jsonList.Count;
			for (int i = 1; i <= tileNumlv1; i++) {
				GameObject tile = Instantiate (tileInstantiatelv1) as GameObject;
				tileListlv1.Add(tile);
				tile.transform.parent = contentlv1.transform;
				// Centre of row i is the top minus half a row minus the rows above it: row 1 sits
				// at 3.778 − 1.35 = 2.428, row 2 at −0.272.
				tile.transform.localPosition = new Vector3 (0, titleDownPosY - tileHeightlv1 / 2 - (i - 1) * tileHeightlv1, 0);
				tile.transform.localScale = new Vector3 (1f, 1f, 1f);
				tile.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonInfo;
				tile.GetComponent<tk2dUIItem>().OnDownUIItem += onButtonInfoDown;
				// Each row must hold every key read below plus "ID"; the tile's child objects must
				// carry the same names, because setElement looks them up by name.
				var djTmp = jsonList[i-1].asDict();
				var eleName = string.Empty;
				eleName = "KS_DATE";
				setElement(tile,eleName,djTmp[eleName].ToString());
				eleName = "KS_CX";
				setElement(tile,eleName,djTmp[eleName].ToString());
				eleName = "KS_KEMU";
				setElement(tile,eleName,djTmp[eleName].ToString());
				eleName = "kszt";
				setElement(tile,eleName,djTmp[eleName].ToString());
				eleName = "ckrs";
				setElement(tile,eleName,djTmp[eleName].ToString());
				eleName = "ckpct";
				setElement(tile,eleName,djTmp[eleName].ToString());
				eleName = "bjgrs";
				setElement(tile,eleName,djTmp[eleName].ToString());
				eleName = "ckpct1";
				setElement(tile,eleName,djTmp[eleName].ToString());
				eleName = "qkrs";
				setElement(tile,eleName,djTmp[eleName].ToString());
				eleName = "qbckrs";
				setElement(tile,eleName,djTmp[eleName].ToString());
				
				// The tile's name carries the row ID; onButtonInfo reads it back from the clicked
				// item to build the level-2 request.
				tile.name = djTmp["ID"].ToString();
				djTmp = null;
			}
			jsonList.Clear();
			jsonList = null;
			jsonObj.Clear();
			jsonObj = null;
			//转换content坐标
			contentlv1.transform.localPosition = Vector3.zero;
			//设置滚动条
			float visibleAreaLength = 0;
			if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
				// Visible length is the world y of the content top minus −4.8, divided by
				// getXY().x. In the other case the bottom is −9.6 times getXY().y over 2, with no
				// division.
				visibleAreaLength = contentlv1.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -4.8f;
				visibleAreaLength = visibleAreaLength/UIadaptation.getXY ().x;
			}else{
				visibleAreaLength = contentlv1.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -9.6f*UIadaptation.getXY ().y/2;
			}
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength = visibleAreaLength;
			// Content length is rows times row height, so 5 rows give 13.5.
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea> ().ContentLength = tileNumlv1 * tileHeightlv1;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea> ().scrollBar.scrollBarLength = visibleAreaLength;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea> ().SetScrollPercentWithoutEvent (0);
			progress.SetActive (false);
		}
		else if (upLvNum == 2) {
			
			int bjgjm = 0;//不及格
			int bjkjm = 0;//缺考
			int jgjm = 0;//及格
			int bdrm = 0;
			int dlrm = 0;//待录入
			Transform bujigeTF = contentlv2.transform.FindChild("bujige").transform;
			Transform quekaoTF = contentlv2.transform.FindChild("quekao").transform;
			Transform jigeTF = contentlv2.transform.FindChild("jige").transform;
			Transform dailuruTF = contentlv2.transform.FindChild("dailuru").transform;
			
			// Moves each section's blank placeholder to world y 50, out of view; a placeholder is
			// recreated below only for sections that stay empty.
			bujigeTF.FindChild("blank").transform.position = new Vector3 (0, 50, 0);
			quekaoTF.FindChild("blank").transform.position = new Vector3 (0, 50, 0);
			jigeTF.FindChild("blank").transform.position = new Vector3 (0, 50, 0);
			dailuruTF.FindChild("blank").transform.position = new Vector3 (0, 50, 0);
			
			// The "dailuru" section is always the top one; the rest are stacked under it after the
			// loop, once the row counts are known.
			dailuruTF.localPosition = new Vector3(0,titleDownPosY, 0);
			int blankCount = jsonList.Count;
			tileNumlv2 =jsonList.Count;
			for (int i = 1; i <= tileNumlv2; i++) {
				var djTmp = jsonList[i-1].asDict();
				var eleName = string.Empty;
				eleName = "pass";
				// Code "0" goes to dailuru, "1" to quekao, "2" to jige and "3" to bujige. Any
				// other value creates no tile but is still counted in tileNumlv2.
				var state = djTmp[eleName].ToString();
				if (state.Equals("0")) {
					GameObject tile = Instantiate (tileInstantiatelv2) as GameObject;
					tileListlv2.Add(tile);
					eleName = "xm";
					setElement(tile,eleName,djTmp[eleName].ToString());
					eleName = "sfzh";
					setElement(tile,eleName,djTmp[eleName].ToString());
					dlrm++;
					tile.transform.parent = dailuruTF.transform;
					// Rows hang below their section's header band: with the header at local 0, row
					// n sits at −0.5 − (n−1)·0.74, so row 3 is at −1.98.
					tile.transform.localPosition = new Vector3 (0, -(dlrm - 1) * tileHeightlv2-colorHeightlv2, 0);
					tile.transform.localScale = new Vector3 (1, 1, 1);
				}
				else if (state.Equals("1")) {
					GameObject tile = Instantiate (tileInstantiatelv2) as GameObject;
					tileListlv2.Add(tile);
					eleName = "xm";
					setElement(tile,eleName,djTmp[eleName].ToString());
					eleName = "sfzh";
					setElement(tile,eleName,djTmp[eleName].ToString());
					
					bjkjm++;
					
					tile.transform.parent = quekaoTF.transform;
					tile.transform.localPosition = new Vector3 (0, -(bjkjm - 1) * tileHeightlv2-colorHeightlv2, 0);
					tile.transform.localScale = new Vector3 (1f, 1f, 1f);
				}
				else if (state.Equals("2")) {
					GameObject tile = Instantiate (tileInstantiatelv2) as GameObject;
					tileListlv2.Add(tile);
					eleName = "xm";
					setElement(tile,eleName,djTmp[eleName].ToString());
					eleName = "sfzh";
					setElement(tile,eleName,djTmp[eleName].ToString());
					
					jgjm++;
					
					tile.transform.parent = jigeTF.transform;
					tile.transform.localPosition = new Vector3 (0, -(jgjm - 1) * tileHeightlv2-colorHeightlv2, 0);
					tile.transform.localScale = new Vector3 (1, 1, 1);
				}
				else if (state.Equals("3")) {
					GameObject tile = Instantiate (tileInstantiatelv2) as GameObject;
					tileListlv2.Add(tile);
					eleName = "xm";
					setElement(tile,eleName,djTmp[eleName].ToString());
					eleName = "sfzh";
					setElement(tile,eleName,djTmp[eleName].ToString());
					
					bjgjm++;
					tile.transform.parent = bujigeTF.transform;
					tile.transform.localPosition = new Vector3 (0, -(bjgjm - 1) * tileHeightlv2-colorHeightlv2, 0);
					tile.transform.localScale = new Vector3 (1, 1, 1);
				}
				djTmp = null;
				
			}
			jsonList.Clear();
			jsonList = null;
			jsonObj.Clear();
			jsonObj = null;
			
			// Each section sits one header plus its rows below the previous one. For example, with
			// 3 dailuru rows, bujige goes to 3.778 − 2.22 − 0.5 = 1.058. An empty section reserves
			// one row and gets a blank tile.
			if (dlrm != 0) {
				bujigeTF.localPosition = new Vector3(0f, dailuruTF.localPosition.y - dlrm*tileHeightlv2 - colorHeightlv2, 0f);
			} else {
				bujigeTF.localPosition = new Vector3(0f, dailuruTF.localPosition.y - 1*tileHeightlv2 - colorHeightlv2, 0f);
				GameObject tile = Instantiate (tileInstantiateBlanklv2) as GameObject;
				tileListlv2.Add(tile);
				tile.transform.parent = dailuruTF.transform;
				tile.transform.localPosition = new Vector3 (0f, -colorHeightlv2, 0f);
				tile.transform.localScale = new Vector3 (1, 1, 1);
				tileNumlv2++;
			}
			if (bjgjm != 0) {
				// The order from top to bottom is dailuru, bujige, quekao, jige. This is why the
				// quekao offset uses the bujige count (bjgjm), and the jige offset uses the quekao
				// count (bjkjm).
				quekaoTF.localPosition = new Vector3(0f, bujigeTF.localPosition.y - bjgjm*tileHeightlv2 - colorHeightlv2, 0f);
			} else {
				quekaoTF.localPosition = new Vector3(0f, bujigeTF.localPosition.y - 1*tileHeightlv2 - colorHeightlv2, 0f);
				GameObject tile = Instantiate (tileInstantiateBlanklv2) as GameObject;
				tileListlv2.Add(tile);
				tile.transform.parent = bujigeTF.transform;
				tile.transform.localPosition = new Vector3 (0f, -colorHeightlv2, 0f);
				tile.transform.localScale = new Vector3 (1, 1, 1);
				tileNumlv2++;
			}
			if (bjkjm != 0) {
				jigeTF.localPosition = new Vector3(0f, quekaoTF.localPosition.y - bjkjm*tileHeightlv2 - colorHeightlv2, 0f);
			} else {
				jigeTF.localPosition = new Vector3(0f, quekaoTF.localPosition.y - 1*tileHeightlv2 - colorHeightlv2, 0f);
				GameObject tile = Instantiate (tileInstantiateBlanklv2) as GameObject;
				tileListlv2.Add(tile);
				tile.transform.parent = quekaoTF.transform;
				tile.transform.localPosition = new Vector3 (0f, -colorHeightlv2, 0f);
				tile.transform.localScale = new Vector3 (1, 1, 1);
				tileNumlv2++;
			}
			// The jige section is last, so nothing is positioned below it; it only needs a blank
			// tile when empty.
			if (jgjm != 0) {
				
			} else {
				GameObject tile = Instantiate (tileInstantiateBlanklv2) as GameObject;
				tileListlv2.Add(tile);
				tile.transform.parent = jigeTF.transform;
				tile.transform.localPosition = new Vector3(0f, -colorHeightlv2, 0f);
				tile.transform.localScale = new Vector3(1, 1, 1);
				tileNumlv2++;
			}
			// tileNumlv2 now counts every row plus each added blank, and bdrm is never changed
			// here.
			int tileNum = tileNumlv2 - bdrm;
			//转换content坐标
			contentlv2.transform.localPosition = Vector3.zero;
			//设置滚动条
			float visibleAreaLength = 0;
			if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
				visibleAreaLength = contentlv2.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -4.8f;
				visibleAreaLength = visibleAreaLength/UIadaptation.getXY ().x;
			}else{
				visibleAreaLength = contentlv2.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -9.6f*UIadaptation.getXY ().y/2;
			}
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength = visibleAreaLength;
			// Adds the four header bands to the row heights. For example, 2 rows plus 3 blanks
			// give 5·0.74 + 4·0.5 = 5.7.
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea> ().ContentLength = tileNum * tileHeightlv2+4*colorHeightlv2;
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea> ().scrollBar.scrollBarLength = visibleAreaLength;
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea> ().SetScrollPercentWithoutEvent (0);
			progress.SetActive (false);
			
		}
	}
	void setElement(GameObject tile, string eleName, string content){
		// Sets the text of the child named eleName; a missing child or TextMesh throws here.
		tile.transform.FindChild (eleName).GetComponent<TextMesh> ().text = content;
		if (eleName.Equals ("xm")) {
			Transform xmTransform = tile.transform.FindChild (eleName);
			// Names of five or more characters shrink by 4/length, taken from the current x scale
			// and applied to both x and y. For example, 6 characters give two-thirds of x.
			if (content.Length >= 5) {
				xmTransform.transform.localScale = new Vector3(xmTransform.transform.localScale.x*4/content.Length, xmTransform.transform.localScale.x*4/content.Length, 1);
			}
		}
	}
	void onScroll(){
		isScroll = true;
	}
	/// <summary>
	/// Each press clears the scroll flag, so a release is treated as a tap unless onScroll ran
	/// after the press.
	/// </summary>
	void onButtonInfoDown(tk2dUIItem source){
		isScroll = false;
	}
	void onButtonInfo(tk2dUIItem source){
		if (isScroll) {
			return;
		}
		string str = source.name;
		// Taps are ignored while the level-1 list is still loading, because the spinner doubles as
		// the busy flag.
		if (progress.activeSelf) {
			return ;
		}
		LockScreen.getInstance().lockAll();
		lv2Code = str;
		// Hides the level-2 section headers again so the previous tile's details do not show while
		// the panel slides in.
		contentlv2.transform.FindChild("bujige").transform.localPosition = new Vector3(0f, 50f, 0f);
		contentlv2.transform.FindChild("quekao").transform.localPosition = new Vector3(0f, 50f, 0f);
		contentlv2.transform.FindChild("jige").transform.localPosition = new Vector3(0f, 50f, 0f);
		contentlv2.transform.FindChild("dailuru").transform.localPosition = new Vector3(0f, 50f, 0f);
		
		// The screen stays locked during the 0.15 s slide; only once upL2 is in place does the
		// level switch to 2 and the fetch start.
		upL2.transform.DOLocalMoveX(0f, 0.15f).OnComplete(()=>{
			LockScreen.getInstance().unlockAll();
			upLvNum = 2;
			progress.SetActive(true);
			onButtonRefleshlv2();
		});
	}
	
	void onButtonBack(){
		LockScreen.getInstance().lockAll();
		if (upLvNum == 1) {
			// Cancels a level-1 fetch still in flight, so analysisJson cannot run on a panel that
			// is about to be destroyed.
			StopCoroutine("sendHttplv1");
			// Slides out to x 6.4, gives key input back to the saved receiver and then destroys
			// the whole panel.
			transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(()=>{
				LockScreen.getInstance().unlockAll();
				keyMonitor.getInstance().CurrentReceiver = saveKeyGo;
				Destroy(this.gameObject);
			});
		}else if (upLvNum == 2) {
			StopCoroutine("sendHttplv2");
			progress.SetActive(false);
			upL2.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(()=>{
				LockScreen.getInstance().unlockAll();
				// clearData runs while upLvNum is still 2, so it removes the level-2 tiles. Only
				// after that does the level return to 1, with the level-1 list kept as it was.
				clearData();
				upLvNum = 1;
			});
		}
		
		
	}
}
