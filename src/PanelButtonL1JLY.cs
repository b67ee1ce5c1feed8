/*
 * Shows a stack of sliding panels whose lists are filled from HTTP replies. Level 1 lists stages
 * with counts. Tapping a stage slides in level 2, a list of people, and tapping a person slides in
 * level 3, that person's records. A statistics button slides in level 21, and a person's timing
 * button slides in level 31, which sends no request. The field upLvNum names the visible level and
 * decides which URL is built, which list clearData empties and which branch of analysisJson parses
 * the reply, so each slide-in sets it in its tween callback just before its refresh. The progress
 * object doubles as a busy flag, and back steps down one level, finally restoring the previous key
 * receiver and destroying the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class PanelButtonL1JLY : MonoBehaviour {
	/// <summary>
	/// Shown while a request is in flight; its activeSelf is read as a busy flag that makes
	/// refresh, stage, person and timing taps do nothing.
	/// </summary>
	public GameObject progress;	//进度条
	//控件
	public GameObject tileInstantiatelv1;	//实例化控件
	public GameObject tileInstantiatelv2_p2;	//实例化控件
	public GameObject tileInstantiatelv2;	//实例化控件
	public GameObject tileInstantiatelv3;	//实例化控件
	public GameObject contentlv1;	//容器
	public GameObject contentlv2;	//容器
	public GameObject contentlv2_p2;	//容器
	public GameObject contentlv3;	//容器
	public GameObject upL1;	//整体
	public GameObject upL2;	//整体
	public GameObject upL2_p2;	//整体
	public GameObject upL3;	//整体
	public GameObject upL3_p2;	//整体
	public GameObject panel_scorlllv1;	//整体
	public GameObject panel_scorlllv2;	//整体
	public GameObject panel_scorlllv2_p2;	//整体
	public GameObject panel_scorlllv3;	//整体
	public GameObject tip1;	//整体
	public GameObject tip2;	//整体
	public GameObject buttonReflesh;	//buttonReflesh
	public GameObject buttonStatistics;	//buttonStatistics
	public TextMesh title;

	/// <summary>
	/// Tiles built for each level, kept so clearData can detach their handlers and destroy them
	/// before the next fill.
	/// </summary>
	private List<GameObject> tileListlv1 = new List<GameObject>();
	private List<GameObject> tileListlv2 = new List<GameObject>();
	private List<GameObject> tileListlv2_p2 = new List<GameObject>();
	private List<GameObject> tileListlv3 = new List<GameObject>();
	/// <summary>
	/// Tile counts set by analysisJson; each is multiplied by its tile height to give the scroll
	/// area's ContentLength.
	/// </summary>
	private int tileNumlv1 = 0;
	private int tileNumlv2 = 0;
	private int tileNumlv2_p2 = 0;
	private int tileNumlv3 = 0;
	/// <summary>
	/// Tile heights in local units. Tile i (from 1) is centred at titleDownPosY - height/2 -
	/// (i-1)*height, so with 1.14 and 3.278 the first tile sits at 2.708 and the second at 1.568.
	/// </summary>
	private float tileHeightlv1 = 1.14f;
	private float tileHeightlv2 = 3.2f;
	private float tileHeightlv2_p2 = 0.75f;
	private float tileHeightlv3 = 0.9f;
	/// <summary>
	/// Local y of the top edge where the first tile starts; clearData and onButtonClose raise it to
	/// 3.778, 0.5 above this start value, when no tip bar takes the space.
	/// </summary>
	private float titleDownPosY = 3.278f;
	/// <summary>
	/// Restored as the key receiver when back is pressed at level 1, just before the panel is
	/// destroyed.
	/// </summary>
	private GameObject saveKeyGo = null;	//上一个接收key的对象
	/// <summary>
	/// The stage tile currently highlighted in level 1, so the next stage tap can switch its
	/// background off.
	/// </summary>
	private GameObject numGO = null;	//点击对象
	/// <summary>
	/// Keyed by the stage tile's name ("1", "2", ...) with the stage's count as value. Refilling
	/// uses Add, which is why clearData empties it first.
	/// </summary>
	private Dictionary<string, string> codeDic = new Dictionary<string, string>();	//任务和任务长度
	/// <summary>
	/// Visible level: 1, 2, 21, 3 or 31. Refresh, clearData, analysisJson, onError, back and close
	/// all branch on it.
	/// </summary>
	private int upLvNum = 1;	//2级上滑标记
	/// <summary>
	/// The tapped stage tile's name, sent as sJDCode by the level-2 request.
	/// </summary>
	private string lv2Code = "1";	//二级上滑时跳转的参数
	/// <summary>
	/// The SFZMHM text of the tapped person tile, sent as sSFZMHM by the level-3 request.
	/// </summary>
	private string lv3Code;	//三级上滑时跳转的参数
	/// <summary>
	/// Level-2 title saved on a stage tap and restored when returning from level 3 or 31.
	/// </summary>
	private string titleName;	//标题
	/// <summary>
	/// Cleared on every press by onButtonItemDown and set by onScroll; while true, person and
	/// timing taps are ignored.
	/// </summary>
	private bool isScroll = false;
	/// <summary>
	/// Total taken from the level-1 reply for the title. It stays empty until a level-1 parse
	/// succeeds, which the level-21 back branch checks.
	/// </summary>
	private string allNum = string.Empty;

	// Use this for initialization
	void Start () {
		// Layout is adjusted first, then this object takes key input, then the slide-in and first
		// request start.
		UIAdjustment();
		setCurrentKeyGO();
		init();
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// UI适配
	/// </summary>
	private void UIAdjustment() {
		// When getXY's x is not above its y, every panel is scaled by getOnly as well as level 1
		// being anchored; otherwise only the anchor is set.
		if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
			upL1.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1);
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera;
			
			upL2.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1);
			upL2_p2.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1);
			upL3.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1);
			upL3_p2.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1);
		} else {
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera;
		}
	}

	/// <summary>
	/// 设置当前接收key对象
	/// </summary>
	private void setCurrentKeyGO() {
		// The previous receiver is saved before being replaced so that leaving level 1 can hand
		// key input back to it.
		saveKeyGo = keyMonitor.getInstance().CurrentReceiver;
		keyMonitor.getInstance().CurrentReceiver = gameObject;
	}
	
	/// <summary>
	/// 检测当前按键事件
	/// </summary>
	/// <param name="kc">按键</param>
	private void onKeyCode(KeyCode kc) {
		// A and Escape both act as the back button.
		if(kc == KeyCode.A || kc == KeyCode.Escape) {
			onButtonBack();
		}
	}

	/// <summary>
	/// 准备数据
	/// </summary>
	private void init() {
		// The requests wait until this panel has slid to x = 0. Then the sub-panels are parked at
		// x = 6.4, the x that back slides them to, with level 3 at a different depth from level 2.
		transform.DOLocalMoveX(0, 0.15f).OnComplete(delegate() {
			LockScreen.getInstance().unlockAll();
			upL2.transform.localPosition = new Vector3(6.4f, upL1.transform.localPosition.y, -2);
			upL2_p2.transform.localPosition = new Vector3(6.4f, upL1.transform.localPosition.y, -2);
			upL3.transform.localPosition = new Vector3(6.4f, upL1.transform.localPosition.y, -3);
			upL3_p2.transform.localPosition = new Vector3(6.4f, upL1.transform.localPosition.y, -3);
			onButtonRefleshlv1();
			progress.SetActive(true);
			// Spinner child turns -360 degrees each second; SetLoops(-1) repeats it until progress
			// is hidden.
			progress.transform.FindChild("progress").DOLocalRotate(new Vector3(0, 0, -360f), 1f, RotateMode.FastBeyond360).SetLoops(-1);
		});
	}

	/// <summary>
	/// 点击刷新
	/// </summary>
	private void onButtonReflesh() {
		// A second refresh is ignored while a request is still running.
		if(progress.activeSelf) {
			return;
		}
		progress.SetActive(true);
		// Level 31 has no branch, so refresh does nothing there.
		if(upLvNum == 1) {	//刷新左边进度
			onButtonRefleshlv1();
		} else if(upLvNum == 2) {	//刷新右边列表
			onButtonRefleshlv2();
		} else if(upLvNum == 21) {	//刷新右边列表
			onButtonRefleshlv2_p2();
		} else if(upLvNum == 3) {
			onButtonRefleshlv3();
		}
	}
	private void onButtonRefleshlv1() {
		// The level-1 query is built from the JLYID and DBName entries.
		string gkdwGKDWIDStr = Role.GetInstance.Info[Role.GKDWID];
		string searchDBNameStr = Role.GetInstance.Info[Role.DBName];
		string jlySFZMHMStr = Role.GetInstance.Info[Role.JLYID];
		string url = string.Empty;
		if(Application.platform == RuntimePlatform.Android) {
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal_By_GW_JLY_NewOldCnt?sJLYSFZH=" + jlySFZMHMStr + "&sDBName=" + searchDBNameStr;
		} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal_By_GW_JLY_NewOldCnt?sJLYSFZH=" + jlySFZMHMStr + "&sDBName=" + searchDBNameStr;
		} else {
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal_By_GW_JLY_NewOldCnt?sJLYSFZH=" + jlySFZMHMStr + "&sDBName=" + searchDBNameStr;
		}
		// Started by name so that back and statistics can cancel it with
		// StopCoroutine("sendHttp").
		StartCoroutine("sendHttp", url);
	}
	private void onButtonRefleshlv2() {
		string gkdwGKDWIDStr = Role.GetInstance.Info[Role.GKDWID];
		string searchDBNameStr = Role.GetInstance.Info[Role.DBName];
		string jlySFZMHMStr = Role.GetInstance.Info[Role.JLYID];
		string url = string.Empty;
		if(Application.platform == RuntimePlatform.Android) {
			// lv2Code, the tapped stage tile's name, selects the stage for the level-2 list.
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentDetail_For_JLY_NewOldCnt3years?sGKDWID=" + gkdwGKDWIDStr + "&sDBName=" + searchDBNameStr + "&sJLY=" + jlySFZMHMStr + "&sJDCode=" + lv2Code;
		} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentDetail_For_JLY_NewOldCnt3years?sGKDWID=" + gkdwGKDWIDStr + "&sDBName=" + searchDBNameStr + "&sJLY=" + jlySFZMHMStr + "&sJDCode=" + lv2Code;
		} else {
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentDetail_For_JLY_NewOldCnt3years?sGKDWID=" + gkdwGKDWIDStr + "&sDBName=" + searchDBNameStr + "&sJLY=" + jlySFZMHMStr + "&sJDCode=" + lv2Code;
		}
		StartCoroutine("sendHttp", url);
	}
	private void onButtonRefleshlv2_p2() {
		string gkdwGKDWIDStr = Role.GetInstance.Info[Role.GKDWID];
		string searchDBNameStr = Role.GetInstance.Info[Role.DBName];
		string jlySFZMHMStr = Role.GetInstance.Info[Role.JLYID];
		string url = string.Empty;
		if(Application.platform == RuntimePlatform.Android) {
			// The statistics query sends DBName, GKDWID and JLYID, independent of any selection.
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal3years?sDBName=" + searchDBNameStr + "&sGKDWID=" + gkdwGKDWIDStr + "&sJLY=" + jlySFZMHMStr;
		} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal3years?sDBName=" + searchDBNameStr + "&sGKDWID=" + gkdwGKDWIDStr + "&sJLY=" + jlySFZMHMStr;
		} else {
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal3years?sDBName=" + searchDBNameStr + "&sGKDWID=" + gkdwGKDWIDStr + "&sJLY=" + jlySFZMHMStr;
		}
		StartCoroutine("sendHttp", url);
	}
	private void onButtonRefleshlv3() {
		string searchDBNameStr = Role.GetInstance.Info[Role.DBName];
		string url = string.Empty;
		if(Application.platform == RuntimePlatform.Android) {
			// lv3Code, the tapped person's SFZMHM text, selects whose records are fetched.
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentFlow?sSFZMHM=" + lv3Code + "&sDBName=" + searchDBNameStr;
		} else if(Application.platform == RuntimePlatform.IPhonePlayer) {
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentFlow?sSFZMHM=" + lv3Code + "&sDBName=" + searchDBNameStr;
		} else {
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentFlow?sSFZMHM=" + lv3Code + "&sDBName=" + searchDBNameStr;
		}
		StartCoroutine("sendHttp", url);
	}

	/// <summary>
	/// 发送http请求
	/// </summary>
	/// <param name="url">请求url</param>
	private IEnumerator sendHttp(string url) {
		// The WWW object is polled until done; the level that receives the reply is whatever
		// upLvNum is at that moment.
		WWW www = new WWW(url);
		while(!www.isDone) {
			yield return www;
		}
		// A transport error goes to onError; no tiles are cleared in that case.
		if(www.error != null) {
			onError(www.error);
		} else {
			// Old tiles of the current level are removed before the reply is checked, so an
			// "error" or no-data reply leaves the list empty.
			clearData();
			// The reply is converted from XML; "error" and text starting with "1" show a toast and
			// hide progress, and anything else is parsed.
			string json = MyTool.getJsonStringFromXml(www.text);
			if(json.Equals("error")) {
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
			} else if(json.StartsWith("1")) {
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("无信息", ToastGravity.ToastGravityBottom);
			} else {
				analysisJson(json);
			}
		}
	}

	/// <summary>
	/// 错误事件处理
	/// </summary>
	/// <param name="error">错误字符串</param>
	private void onError(string error) {
		// Every level gets the same connection-error toast and has its spinner hidden.
		GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
		Debug.Log(error);
		if(upLvNum == 1) {
			progress.SetActive(false);
		} else if(upLvNum == 2) {
			progress.SetActive(false);
		} else if(upLvNum == 21) {
			progress.SetActive(false);
		} else if(upLvNum == 3) {
			progress.SetActive(false);
		}
	}

	/// <summary>
	/// 清除数据
	/// </summary>
	private void clearData() {
		// Handlers are detached before each Destroy, matching the ones analysisJson attached, so
		// removed tiles can no longer raise callbacks here.
		if(upLvNum == 1) {
			for(int i=0; i<=tileListlv1.Count-1; i++) {
				tileListlv1[i].GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonInfo;
				Destroy(tileListlv1[i]);
			}
			tileListlv1.Clear();
			// codeDic is refilled with Add, so it must be emptied to avoid duplicate keys on
			// refresh.
			codeDic.Clear();
		} else if(upLvNum == 2) {
			// While tip2 still exists the list starts at 3.278 under it. After onButtonClose has
			// destroyed it, the scroll panel is put at y -4.8 and tiles start 0.5 higher at 3.778.
			if(tip2 != null) {
				tip2.SetActive(false);
				titleDownPosY = 3.278f;
			} else {
				panel_scorlllv2.transform.localPosition = new Vector3(0, -4.8f, 0);
				titleDownPosY = 3.778f;
			}
			for(int i=0; i<=tileListlv2.Count-1; i++) {
				tileListlv2[i].transform.FindChild("buttonCall").GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonCall;
				tileListlv2[i].transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonTime;
				tileListlv2[i].transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnDownUIItem -= onButtonItemDown;
				tileListlv2[i].GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonPerson;
				tileListlv2[i].GetComponent<tk2dUIItem>().OnDownUIItem -= onButtonItemDown;
				Destroy(tileListlv2[i]);
			}
			tileListlv2.Clear();
		} else if(upLvNum == 21) {
			// Level 21 tiles get no handlers, so they are only destroyed.
			titleDownPosY = 3.778f;
			for(int i=0; i<=tileListlv2_p2.Count-1; i++) {
				Destroy(tileListlv2_p2[i]);
			}
			tileListlv2_p2.Clear();
		} else if(upLvNum == 3) {
			titleDownPosY = 3.778f;
			for(int i=0; i<=tileListlv3.Count-1; i++) {
				Destroy(tileListlv3[i]);
			}
			tileListlv3.Clear();
		} else if(upLvNum == 31) {
			titleDownPosY = 3.778f;
		}
	}

	/// <summary>
	/// 解析json并更新UI
	/// </summary>
	/// <param name="str">接收到的字符串</param>
	private void analysisJson(string str) {
		if(upLvNum == 1) {
			// The last character is dropped before splitting on ';'. The last three segments are
			// not stages. The first of them holds the total as "name:count". For example, 4 stages
			// plus 3 trailing segments gives 7 parts, so 4 tiles are built and segments[4] supplies the
			// total.
			str = str.Substring(0, str.Length-1);
			string[] segments = str.Split(new char[] { ';' });
			tileNumlv1 = segments.Length-3;
			for(int i=1; i<=tileNumlv1; i++) {
				// Each stage segment reads "name:count,a,b". For "X:5,10,3", info1 shows "5人",
				// info2 shows "( 3 / 10 )" and codeDic gets "5".
				string[] segment = segments[i-1].Split(new char[] { ':' });
				GameObject tile = MonoBehaviour.Instantiate(tileInstantiatelv1) as GameObject;
				tileListlv1.Add(tile);
				tile.transform.parent = contentlv1.transform;
				// The name is the tile's 1-based index, which onButtonInfo uses as the codeDic key
				// and as lv2Code.
				tile.name = i.ToString();
				tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv1/2 - (i-1)*tileHeightlv1, 0);
				tile.transform.localScale = new Vector3(1, 1, 1);
				tile.transform.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonInfo;

				//课程名
				string eleName = "name";
				string content = segment[0];
				setElement(tile, eleName, content);

				//课程名2
				eleName = "nameState";
				setElement(tile, eleName, segment[0]);
				//人数
				string[] split = segment[1].Split(new char[] { ',' });
				codeDic.Add(i.ToString(), split[0]);
				eleName = "info1";
				setElement(tile, eleName, split[0] + "人");
				//比列
				eleName = "info2";
				setElement(tile, eleName, "( " + split[2] + " / " + split[1] + " )");
				segment = null;
				split = null;
			}
			// The first of the three trailing segments holds "label:total"; only the part after
			// ':' is kept.
			string[] splitAll = segments[segments.Length-3].Split(new char[] { ':' });
			allNum = splitAll[1];
			title.text = "进度统计-在学" + allNum;
			// Content is reset to the top before the scroll sizes are recomputed.
			contentlv1.transform.localPosition = Vector3.zero;
			float visibleAreaLengthPanel_scoroll = 0f;
			if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
				// Visible length runs from the list's top in world y down to -4.8 and is divided
				// by getXY().x. For example, a top at world y 3.278 with x = 1 gives 8.078.
				visibleAreaLengthPanel_scoroll = contentlv1.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -4.8f;
				visibleAreaLengthPanel_scoroll = visibleAreaLengthPanel_scoroll / UIadaptation.getXY().x;
			} else {
				// Because of precedence this adds 4.8 * getXY().y to the top's world y; with y = 1
				// and a top of 3.278 it gives 8.078.
				visibleAreaLengthPanel_scoroll = contentlv1.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -9.6f * UIadaptation.getXY().y / 2;
			}
			
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = visibleAreaLengthPanel_scoroll;
			// Content length is tiles times height; 4 stages give 4 * 1.14 = 4.56.
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv1 * tileHeightlv1;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = visibleAreaLengthPanel_scoroll;
			// Jumps back to the top without firing scroll events.
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
			
			tip1.SetActive(true);
		} else if(upLvNum == 2) {
			// The reply is a bare JSON array, wrapped in an object so MyJson can parse it and
			// return it as the "data" list.
			string newJson = "{\"data\":" + str + "}";
			MyJson.JsonNode_Object jsonNode = MyJson.Parse(newJson) as MyJson.JsonNode_Object;
			IList<MyJson.IJsonNode> lists = jsonNode["data"].AsList();
			tileNumlv2 = lists.Count;
			for(int i=1; i<=tileNumlv2; i++) {
				GameObject tile = MonoBehaviour.Instantiate(tileInstantiatelv2) as GameObject;
				tileListlv2.Add(tile);
				tile.transform.parent = contentlv2.transform;
				tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv2/2 - (i-1)*tileHeightlv2, 0);
				tile.transform.localScale = new Vector3(1, 1, 1);
				
				tile.transform.FindChild("buttonCall").GetComponent<tk2dUIItem>().OnClickUIItem += onButtonCall;
				tile.transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnClickUIItem += onButtonTime;
				tile.transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnDownUIItem += onButtonItemDown;

				tile.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonPerson;
				tile.GetComponent<tk2dUIItem>().OnDownUIItem += onButtonItemDown;
				// Each record's keys are also the names of the tile's child text objects filled
				// below.
				IDictionary<string, MyJson.IJsonNode> dict = lists[i-1].asDict();
				// CurrentYear "0" shows the tile background and "2" shows it tinted light orange;
				// any other value leaves the renderer as the prefab sets it.
				if(dict["CurrentYear"].ToString().Equals("0")) {
					tile.GetComponent<MeshRenderer>().enabled = true;
				} else if(dict["CurrentYear"].ToString().Equals("2")) {
					tile.GetComponent<tk2dSlicedSprite>().color = new Color(1, 234/255f, 209/255f);
					tile.GetComponent<MeshRenderer>().enabled = true;
				}
				string eleName = string.Empty;
				eleName = "XM";
				setElement(tile, eleName, dict[eleName].ToString());
				eleName = "SFZMHM";
				setElement(tile, eleName, dict[eleName].ToString());
				eleName = "xygw";
				setElement(tile, eleName, dict[eleName].ToString());
				eleName = "k1sj";
				setElement(tile, eleName, dict[eleName].ToString());
				eleName = "MOBILE";
				setElement(tile, eleName, dict[eleName].ToString());
				eleName = "XCKSSJ";
				setElement(tile, eleName, dict[eleName].ToString());
				eleName = "DABH";
				setElement(tile, eleName, dict[eleName].ToString());
				eleName = "gkdwname";
				// An empty jlcbh shows gkdwname alone; otherwise "gkdwname - jlcbh" is shown, and
				// setElement sizes the background to the text.
				if(dict["jlcbh"].ToString().Equals(string.Empty)) {
					setElement(tile, eleName, dict[eleName].ToString());
				} else {
					setElement(tile, eleName, dict[eleName].ToString() + " - " + dict["jlcbh"].ToString());
				}
				dict = null;
			}
			lists.Clear();
			lists = null;
			jsonNode.Clear();
			jsonNode = null;
			contentlv2.transform.localPosition = Vector3.zero;
			float visibleAreaLengthPanel_scoroll = 0f;
			if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
				visibleAreaLengthPanel_scoroll = contentlv2.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -4.8f;
				visibleAreaLengthPanel_scoroll = visibleAreaLengthPanel_scoroll / UIadaptation.getXY().x;
			} else {
				visibleAreaLengthPanel_scoroll = contentlv2.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -9.6f * UIadaptation.getXY().y / 2;
			}
			
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = visibleAreaLengthPanel_scoroll;
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv2 * tileHeightlv2;
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = visibleAreaLengthPanel_scoroll;
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
			// The tip is shown again only if onButtonClose has not destroyed it.
			if(tip2 != null) {
				tip2.SetActive(true);
			}
		} else if(upLvNum == 21) {
			// Unlike level 1, every segment becomes a tile. For "A:1;B:2;", the final character is
			// dropped, leaving two tiles with info1/info2 pairs A/1 and B/2.
			str = str.Substring(0, str.Length-1);
			string[] segments = str.Split(new char[] { ';' });
			tileNumlv2_p2 = segments.Length;
			for(int i=1; i<=tileNumlv2_p2; i++) {
				string[] segment = segments[i-1].Split(new char[] { ':' });
				GameObject tile = MonoBehaviour.Instantiate(tileInstantiatelv2_p2) as GameObject;
				tileListlv2_p2.Add(tile);
				tile.transform.parent = contentlv2_p2.transform;
				tile.name = i.ToString();
				tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv2_p2/2 - (i-1)*tileHeightlv2_p2, 0);
				tile.transform.localScale = new Vector3(1, 1, 1);

				string eleName = "info1";
				setElement(tile, eleName, segment[0]);
				eleName = "info2";
				setElement(tile, eleName, segment[1]);

				segment = null;
			}
			contentlv2_p2.transform.localPosition = Vector3.zero;
			float visibleAreaLengthPanel_scoroll = 0f;
			if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
				visibleAreaLengthPanel_scoroll = contentlv2_p2.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -4.8f;
				visibleAreaLengthPanel_scoroll = visibleAreaLengthPanel_scoroll / UIadaptation.getXY().x;
			} else {
				visibleAreaLengthPanel_scoroll = contentlv2_p2.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -9.6f * UIadaptation.getXY().y / 2;
			}

			panel_scorlllv2_p2.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = visibleAreaLengthPanel_scoroll;
			panel_scorlllv2_p2.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv2_p2 * tileHeightlv2_p2;
			panel_scorlllv2_p2.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = visibleAreaLengthPanel_scoroll;
			panel_scorlllv2_p2.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
		} else if(upLvNum == 3) {
			// Grey used for records whose result is "0".
			Color color = new Color(0.4f, 0.4f, 0.4f, 1);
			string newJson = "{\"data\":" + str + "}";
			MyJson.JsonNode_Object jsonNode = MyJson.Parse(newJson) as MyJson.JsonNode_Object;
			IList<MyJson.IJsonNode> lists = jsonNode["data"].AsList();
			tileNumlv3 = lists.Count;
			for(int i=1; i<=tileNumlv3; i++) {
				GameObject tile = MonoBehaviour.Instantiate(tileInstantiatelv3) as GameObject;
				tileListlv3.Add(tile);
				tile.transform.parent = contentlv3.transform;
				tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv3/2 - (i-1)*tileHeightlv3, 0);
				tile.transform.localScale = new Vector3(1, 1, 1);

				IDictionary<string, MyJson.IJsonNode> dict = lists[i-1].asDict();
				string eleName = string.Empty;
				eleName = "Result";
				// Result picks the label and colour. Empty and "2" show plain text with no label;
				// "0" is grey; "1" and "3" are red with a label; any other value leaves all three
				// texts as in the prefab.
				string result = dict[eleName].ToString();
				if(result.Equals(string.Empty)) {
					setElement(tile, "info3", string.Empty);
					eleName = "Type";
					setElement(tile, "info1", dict[eleName].ToString());
					eleName = "Time";
					setElement(tile, "info2", dict[eleName].ToString());
				} else if(result.Equals("0")) { //待录成绩
					setElement(tile, "info3", "待录成绩", color);
					eleName = "Type";
					setElement(tile, "info1", dict[eleName].ToString(), color);
					eleName = "Time";
					setElement(tile, "info2", dict[eleName].ToString(), color);
				} else if(result.Equals("1")) { //缺考
					setElement(tile, "info3", "缺考", Color.red);
					eleName = "Type";
					setElement(tile, "info1", dict[eleName].ToString(), Color.red);
					eleName = "Time";
					setElement(tile, "info2", dict[eleName].ToString(), Color.red);
				} else if(result.Equals("2")) { //正常
					setElement(tile, "info3", string.Empty);
					eleName = "Type";
					setElement(tile, "info1", dict[eleName].ToString());
					eleName = "Time";
					setElement(tile, "info2", dict[eleName].ToString());
				} else if(result.Equals("3")) { //不及格
					setElement(tile, "info3", "不及格", Color.red);
					eleName = "Type";
					setElement(tile, "info1", dict[eleName].ToString(), Color.red);
					eleName = "Time";
					setElement(tile, "info2", dict[eleName].ToString(), Color.red);
				}
				dict = null;
			}
			lists.Clear();
			lists = null;
			jsonNode.Clear();
			jsonNode = null;
			contentlv3.transform.localPosition = Vector3.zero;
			float visibleAreaLengthPanel_scoroll = 0f;
			if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
				visibleAreaLengthPanel_scoroll = contentlv3.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -4.8f;
				visibleAreaLengthPanel_scoroll = visibleAreaLengthPanel_scoroll / UIadaptation.getXY().x;
			} else {
				visibleAreaLengthPanel_scoroll = contentlv3.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -9.6f * UIadaptation.getXY().y / 2;
			}
			
			panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = visibleAreaLengthPanel_scoroll;
			panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv3 * tileHeightlv3;
			panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = visibleAreaLengthPanel_scoroll;
			panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
		}
		// Reached after every level's fill, ending the busy state.
		progress.SetActive(false);
	}

	/// <summary>
	/// 设置子对象属性
	/// </summary>
	/// <param name="tile">对象</param>
	/// <param name="eleName">子对象名</param>
	/// <param name="content">内容</param>
	/// <param name="c">颜色</param>
	private void setElement(GameObject tile, string eleName, string content, Color c) {
		// The text is written first by the plain overload, including any size rule, then the
		// colour is applied.
		setElement(tile, eleName, content);
		tile.transform.FindChild(eleName).GetComponent<TextMesh>().color = c;
	}

	/// <summary>
	/// 设置子对象属性
	/// </summary>
	/// <param name="tile">对象</param>
	/// <param name="eleName">子对象名</param>
	/// <param name="content">内容</param>
	private void setElement(GameObject tile, string eleName, string content) {
		// The child named eleName must exist with a TextMesh; the name decides the extra sizing
		// below.
		tile.transform.FindChild(eleName).GetComponent<TextMesh>().text = content;
		if(eleName.Equals("XM")) {
			Transform tran = tile.transform.FindChild(eleName);
			if(content.Length >= 7) {
				// Long names are shrunk in proportion, with both axes taken from the x scale. An
				// 8-character name at scale 1 becomes 6/8 = 0.75.
				tran.localScale = new Vector3(tran.transform.localScale.x * 6 / content.Length, tran.transform.localScale.x * 6 / content.Length, 1);
			}
		} else if(eleName.Equals("gkdwname")) {
			Transform tran = tile.transform.FindChild(eleName);
			// The background width follows the rendered text. Text 1.5 units wide with getXY().x =
			// 1 gives a width of 60 + 150 = 210 and a height of 46.
			float textLengthLossyScale = tran.GetComponent<TextMesh>().renderer.bounds.size.x / UIadaptation.getXY().x;
			tile.transform.FindChild("gkdwnamebg").GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(60 + textLengthLossyScale * 100, 46);
		} else if(eleName.Equals("name")) {
			Transform tran = tile.transform.FindChild(eleName);
			if(content.Length >= 5) {
				// Stage names of 5 characters or more shrink by 4/length; 5 characters at scale 1
				// give 0.8.
				tran.localScale = new Vector3(tran.transform.localScale.x * 4 / content.Length, tran.transform.localScale.x * 4 / content.Length, 1);
			}
		}
	}

	/// <summary>
	/// 检测滑动
	/// </summary>
	private void onScroll() {
		// Marks a drag, so a tap ending it is not treated as opening a person or timing view.
		isScroll = true;
	}

	/// <summary>
	/// 按下事件
	/// </summary>
	/// <param name="source">点击对象</param>
	private void onButtonItemDown(tk2dUIItem source) {
		// Each new press resets the drag mark, so only a drag after this press blocks the tap.
		isScroll = false;
	}

	/// <summary>
	/// 点击左边任务列表事件
	/// </summary>
	/// <param name="source">点击对象</param>
	private void onButtonInfo(tk2dUIItem source) {
		string numStr = source.gameObject.name;
		// A stage whose count is "0" has nothing to list, so the tap is ignored.
		if(codeDic[numStr].Equals("0")) {
			return;
		}
		if(progress.activeSelf) return;
		// Only one stage tile stays highlighted: the previously selected one is turned off and
		// the new one is lit.
		if(numGO != null) {
			numGO.GetComponent<MeshRenderer>().enabled = false;
		}
		source.GetComponent<MeshRenderer>().enabled = true;
		buttonStatistics.SetActive(false);
		buttonReflesh.SetActive(true);
		numGO = source.gameObject;
		// The stage name becomes the title and is kept in titleName for returning from level 3 or
		// 31.
		titleName = title.text = source.transform.FindChild("nameState").GetComponent<TextMesh>().text;
		// Input stays locked until the slide finishes. upLvNum becomes 2 only then, just before
		// the request, so clearData and analysisJson act on level 2.
		LockScreen.getInstance().lockAll();
		lv2Code = numStr;
		upL2.transform.DOLocalMoveX(0, 0.15f).OnComplete(delegate() {
			LockScreen.getInstance().unlockAll();
			upLvNum = 2;
			progress.SetActive(true);
			onButtonRefleshlv2();
		});
	}

	/// <summary>
	/// 点击打电话事件
	/// </summary>
	/// <param name="source">点击对象</param>
	private void onButtonCall(tk2dUIItem source) {
		// The phone number is read from the MOBILE text on the same tile as the tapped button.
		string num = source.transform.parent.FindChild("MOBILE").GetComponent<TextMesh>().text;
		GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendPhoneNum(num);
	}

	/// <summary>
	/// 点击计时事件
	/// </summary>
	/// <param name="source">点击对象</param>
	private void onButtonTime(tk2dUIItem source) {
		if(isScroll) {
			return;
		}
		if(progress.activeSelf) return;
		buttonStatistics.SetActive(false);
		buttonReflesh.SetActive(false);
		// The title uses the XM text on the button's own tile.
		title.text = "计时数据 - " + source.transform.parent.FindChild("XM").GetComponent<TextMesh>().text;
		LockScreen.getInstance().lockAll();
		// No request is made for this view; only the level changes, to 31.
		upL3_p2.transform.DOLocalMoveX(0, 0.15f).OnComplete(delegate() {
			LockScreen.getInstance().unlockAll();
			upLvNum = 31;	//上滑
		});
	}

	/// <summary>
	/// 点击右边任务列表事件
	/// </summary>
	/// <param name="source">点击对象</param>
	private void onButtonPerson(tk2dUIItem source) {
		if(isScroll) {
			return;
		}
		if(progress.activeSelf) return;
		buttonStatistics.SetActive(false);
		buttonReflesh.SetActive(false);
		// The title and lv3Code come from the tapped tile's XM and SFZMHM texts.
		title.text = source.transform.FindChild("XM").GetComponent<TextMesh>().text;
		LockScreen.getInstance().lockAll();
		lv3Code = source.transform.FindChild("SFZMHM").GetComponent<TextMesh>().text;
		upL3.transform.DOLocalMoveX(0, 0.15f).OnComplete(delegate() {
			LockScreen.getInstance().unlockAll();
			upLvNum = 3;	//上滑
			progress.SetActive(true);
			onButtonRefleshlv3();
		});
	}
	
	/// <summary>
	/// 点击返回事件
	/// </summary>
	private void onButtonBack() {
		// Input is locked here and each branch unlocks it when its slide-out ends.
		LockScreen.getInstance().lockAll();
		if(upLvNum == 1) {
			// The pending request is stopped so no reply can arrive after the panel is destroyed.
			StopCoroutine("sendHttp");
			transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(delegate() {
				LockScreen.getInstance().unlockAll();
				keyMonitor.getInstance().CurrentReceiver = saveKeyGo;
				Destroy(gameObject);
			});
		} else if(upLvNum == 2) {
			StopCoroutine("sendHttp");
			progress.SetActive(false);
			// The level-1 title is rebuilt from allNum, and statistics replaces refresh.
			title.text = "进度统计-在学" + allNum;
			buttonStatistics.SetActive(true);
			buttonReflesh.SetActive(false);
			upL2.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(delegate() {
				if(tip2 != null) {
					tip2.SetActive(false);
				}
				LockScreen.getInstance().unlockAll();
				// clearData runs while upLvNum is still 2, so the level-2 tiles are removed before
				// the level drops to 1.
				clearData();
				upLvNum = 1;
			});
		} else if(upLvNum == 21) {
			StopCoroutine("sendHttp");
			progress.SetActive(false);
			// allNum is empty if statistics was opened before any level-1 reply was parsed, so the
			// bare title is used.
			if(allNum.Equals(string.Empty)) {
				title.text = "进度统计";
			} else {
				title.text = "进度统计-在学" + allNum;
			}
			buttonStatistics.SetActive(true);
			buttonReflesh.SetActive(false);
			upL2_p2.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(delegate() {
				LockScreen.getInstance().unlockAll();
				clearData();
				upLvNum = 1;
			});
		} else if(upLvNum == 3) {
			StopCoroutine("sendHttp");
			progress.SetActive(false);
			// Returning to level 2 restores the stage title and the refresh button.
			title.text = titleName;
			buttonStatistics.SetActive(false);
			buttonReflesh.SetActive(true);
			upL3.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(delegate() {
				LockScreen.getInstance().unlockAll();
				// With upLvNum still 3 this removes the record tiles and raises the top edge; the
				// level-2 tiles stay.
				clearData();
				upLvNum = 2;
			});
		} else if(upLvNum == 31) {
			StopCoroutine("sendHttp");
			progress.SetActive(false);
			title.text = titleName;
			buttonStatistics.SetActive(false);
			buttonReflesh.SetActive(true);
			upL3_p2.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(delegate() {
				LockScreen.getInstance().unlockAll();
				// At level 31 clearData only resets the top edge, since that view has no tiles.
				clearData();
				upLvNum = 2;
			});
		}
	}

	/// <summary>
	/// 点击关闭
	/// </summary>
	private void onButtonClose() {
		if(upLvNum == 1) {
			// The scroll panel moves up 0.5 by the tip's height, and the tip is destroyed when the
			// move ends.
			panel_scorlllv1.transform.DOLocalMoveY(0.5f, 0.1f).SetRelative(true).OnComplete(delegate() {
				Destroy(tip1);
			});
			// Visible length and scrollbar grow by the same 0.5 the panel gained.
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength += 0.5f;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength += 0.5f;
		} else if(upLvNum == 2) {
			// Later level-2 fills start 0.5 higher because the tip is gone.
			titleDownPosY = 3.778f;
			panel_scorlllv2.transform.DOLocalMoveY(0.5f, 0.1f).SetRelative(true).OnComplete(delegate() {
				Destroy(tip2);
			});
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength += 0.5f;
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength += 0.5f;
		}
	}
	
	/// <summary>
	/// 点击统计事件
	/// </summary>
	private void onButtonStatistics() {
		buttonStatistics.SetActive(false);
		buttonReflesh.SetActive(true);
		LockScreen.getInstance().lockAll();
		// A request still running, for example the first level-1 load, is cancelled before the
		// statistics view slides in.
		if(progress.activeSelf) {
			StopCoroutine("sendHttp");
			progress.SetActive(false);
		}
		title.text = "统计";
		upL2_p2.transform.DOLocalMoveX(0, 0.15f).OnComplete(delegate() {
			LockScreen.getInstance().unlockAll();
			// Level 21 is set before its request so sendHttp clears and parses that view.
			upLvNum = 21;	//上滑
			progress.SetActive(true);
			onButtonRefleshlv2_p2();
		});
	}
}
