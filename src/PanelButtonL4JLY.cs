/*
 * Runs a sliding Unity panel with three layers: a list of records fetched over HTTP, a detail list
 * for one tapped record, and a filter page for subject and period. Start takes over key input,
 * loads the saved filter, slides the panel in and then requests the first list. upLvNum records
 * the layer on screen (1 list, 2 detail, 3 filter) and decides which list clearData and
 * analysisJson work on and what Back does. Each slide locks input through LockScreen and unlocks
 * it when the tween completes. The filter choices are written to PlayerPrefs only when Back leaves
 * the filter layer, which then reloads the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PanelButtonL4JLY : MonoBehaviour {
	//组件
	public GameObject progress;				//进度条
	public GameObject title;				//标题
	public GameObject buttonFilter;			//筛选按钮
	//Unity引用
	public GameObject tileInstantiatelv1;	//示例瓦片
	public GameObject tileInstantiatelv2;	//示例瓦片
	public GameObject contentlv1;			//滑动区域内容
	public GameObject contentlv2;			//滑动区域内容
	public GameObject contentlv2_filter;	//滑动区域内容
	public GameObject upL1;			//层级1遮罩
	public GameObject upL2;			//层级2遮罩
	public GameObject upL2_filter;	//层级2筛选遮罩
	public GameObject panel_scorlllv1;			//层级1滑动区域控制
	public GameObject panel_scorlllv2;			//层级2滑动区域控制
	public GameObject panel_scorlllv2_filter;	//层级2筛选滑动区域控制
	//私有界面数据
	private int tileNumlv1;									//瓦片数量
	private int tileNumlv2;
	/// <summary>
	/// Key receiver that was active before this panel opened; it is handed back just before the
	/// panel destroys itself.
	/// </summary>
	private GameObject saveKeyGo;							//储存返回按键接受GO
    /// <summary>
    /// Cleared on each tile press by onButtonInfoDown and set by onScroll; while true, onButtonInfo
    /// ignores the tap.
    /// </summary>
    private bool isScroll;
	/// <summary>
	/// Subject code, "1" or "4"; it is also the child name under titleKemu where the selection
	/// arrow sits.
	/// </summary>
	private string kemu;
	/// <summary>
	/// Period code, "1" to "4"; it is sent as sPeriodType and is the child name under titleTime for
	/// the arrow.
	/// </summary>
	private string time;
	private string kemuCN;
	private string timeCN;
	/// <summary>
	/// Whether the subject dropdown is expanded; onButtonFilterArrow flips it and animates to
	/// match.
	/// </summary>
	private bool isKemuShow;
    private bool isTimeShow;
	public GameObject arrowKemu;			//筛选箭头
	public GameObject arrowTime;			//筛选箭头
	//私有数据
	private List<GameObject> tileListlv1 = new List<GameObject>();	//存储瓦片
	private List<GameObject> tileListlv2 = new List<GameObject>();
	/// <summary>
	/// Tile heights in world units: 255 * 0.01 = 2.55 for the list and 74 * 0.01 = 0.74 for detail
	/// rows and filter options.
	/// </summary>
	private float tileHeightlv1 = 255f * 0.01f;
	private float tileHeightlv2 = 74f * 0.01f;
	/// <summary>
	/// Top y of the level-1 content; it is also the base y used to place titleTime below the
	/// subject group.
	/// </summary>
	private float titleDownPosY = 3.778f;
	private float titleDownPosYLv2 = 3.038f;
	/// <summary>
	/// 1 = list, 2 = detail, 3 = filter; it becomes 2 or 3 only inside tween completions, so it
	/// changes only after a slide finishes.
	/// </summary>
	private int upLvNum = 1;	//层级数
	/// <summary>
	/// Name of the tapped list tile, which is its SFZMHM value; it is sent as sSFZMHM in the detail
	/// request.
	/// </summary>
	private string lv2Code = "1";

	/// <summary>
	/// 初始化
	/// </summary>
	void Start () {
		// initFilter must run before init, because init builds the title from the kemuCN and
		// timeCN that initFilter sets.
		UIAdjustment();
		setCurrentKeyGO();
		initFilter();
        init();
	}
	

	void Update () {
		
	}

	//UI自适应
	private void UIAdjustment(){
		// When getXY's x is not larger than its y, the three layers are scaled by getOnly; in both
		// cases upL1 is anchored to the main camera.
		if(UIadaptation.getXY().x <= UIadaptation.getXY().y){
			upL1.transform.localScale = new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1);
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera;
			upL2.transform.localScale = new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1);
			upL2_filter.transform.localScale = new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1);
		}else{
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera;
		}
	}
    private void setCurrentKeyGO()
    {
        //储存上一次按键接受GameObject
        saveKeyGo = keyMonitor.getInstance().CurrentReceiver;
        keyMonitor.getInstance().CurrentReceiver = gameObject;
    }
    private void onKeyCode(KeyCode kc)
    {
        // A and Escape both go to onButtonBack, which acts according to the current layer.
        if (kc == KeyCode.A || kc == KeyCode.Escape)
        {
            onButtonBack();
        }
    }

	private void init(){
		title.GetComponent<TextMesh>().text = kemuCN + " - "+ timeCN;
		// Slides the panel to x = 0. On completion it parks the detail and filter layers off
		// screen at x = 6.4 on upL1's row, makes the first list request and starts the spinner.
		transform.DOLocalMoveX(0,0.15f).OnComplete(()=>{
			LockScreen.getInstance().unlockAll();
		upL2.transform.localPosition = new Vector3(6.4f,upL1.transform.localPosition.y,-2);
		upL2_filter.transform.localPosition = new Vector3(6.4f,upL1.transform.localPosition.y,-2);
		onButtonRefleshlv1();
		// SetLoops(-1) repeats without end; FastBeyond360 makes each one-second loop a full -360
		// degree turn.
		progress.transform.FindChild("progress").DOLocalRotate(new Vector3(0,0,-360),1,RotateMode.FastBeyond360).SetLoops(-1);
		});
	}
    //初始化筛选条件
    private void initFilter() {              
		// "1" is the default when nothing is saved. Codes outside the listed ones leave kemuCN or
		// timeCN unchanged.
		kemu = PlayerPrefs.GetString("yukaochaxun_kemu", "1");
		time = PlayerPrefs.GetString("yukaochaxun_time", "1");
		if (kemu.Equals("1")) {
			kemuCN = "科目一";
		} else if (kemu.Equals("4")) {
			kemuCN = "科目四";
		}
		if (time.Equals("1")) {
			timeCN = "近7天";
		} else if (time.Equals("2")) {
			timeCN = "近15天";
		} else if (time.Equals("3")) {
			timeCN = "近30天";
		} else if (time.Equals("4")) {
			timeCN = "近90天";
		}
		//设置显示值
		contentlv2_filter.transform.Find("titleKemu/name").GetComponent<TextMesh>().text = kemuCN;
		contentlv2_filter.transform.Find("titleTime/name").GetComponent<TextMesh>().text = timeCN;
		//设置箭头值
		arrowKemu.transform.parent = contentlv2_filter.transform.Find("titleKemu/" + kemu);
		arrowKemu.transform.localPosition = new Vector3(2.27f, -tileHeightlv2 / 2, 0);
		arrowTime.transform.parent = contentlv2_filter.transform.Find("titleTime/" + time);
		arrowTime.transform.localPosition = new Vector3(2.27f, -tileHeightlv2 / 2, 0);
		//控件
		contentlv2_filter.transform.Find("titleKemu/1").gameObject.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonFilterSelect;
		contentlv2_filter.transform.Find("titleKemu/4").gameObject.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonFilterSelect;
		for (int i = 1; i <= 4; i++) {
			contentlv2_filter.transform.Find("titleTime/" + i.ToString()).gameObject.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonFilterSelect;
		}
		contentlv2_filter.transform.Find("titleTime/button").gameObject.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonFilterArrow;
		contentlv2_filter.transform.Find("titleKemu/button").gameObject.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonFilterArrow;
    }
    //刷新
    private void onButtonReflesh()
    {
		// A visible spinner means a request is in flight, so a second refresh is ignored.
		if (progress.activeSelf) {
			return;
		}
		progress.SetActive(true);
		if (upLvNum == 1) {
			onButtonRefleshlv1();
		} else if(upLvNum == 2) {
			onButtonRefleshlv2();
		}
    }
    //筛选
    private void onButtonFilter()
    {
		// Cancels a pending list request and hides the spinner before the filter layer slides in.
		// upLvNum becomes 3 only when the tween completes.
		progress.SetActive(false);
		buttonFilter.SetActive(false);
		LockScreen.getInstance().lockAll();
		StopCoroutine("sendHttplv1");
		title.GetComponent<TextMesh>().text = "筛选";
		upL2_filter.transform.DOLocalMoveX(0, 0.15f).OnComplete(() =>
		{
			LockScreen.getInstance().unlockAll();
			upLvNum = 3;
		});
    }
	//筛选菜单选择
	private void onButtonFilterSelect(tk2dUIItem source){
		// The option's GameObject name is the code, and the parent's name tells the two groups
		// apart. Selecting only updates fields and labels; nothing is saved or requested until
		// Back leaves layer 3.
		string name = source.name;
		if (source.gameObject.transform.parent.name.Equals("titleKemu")) {
			kemu = name;
		} else {
			time = name;
		}
		if (kemu.Equals("1")) {
			kemuCN = "科目一";
		} else if (kemu.Equals("4")) {
			kemuCN = "科目四";
		}
		if (time.Equals("1")) {
			timeCN = "近7天";
		} else if (time.Equals("2")) {
			timeCN = "近15天";
		} else if (time.Equals("3")) {
			timeCN = "近30天";
		} else if (time.Equals("4")) {
			timeCN = "近90天";
		}
		//设置显示值
		contentlv2_filter.transform.Find("titleKemu/name").GetComponent<TextMesh>().text = kemuCN;
		contentlv2_filter.transform.Find("titleTime/name").GetComponent<TextMesh>().text = timeCN;
		//设置箭头值
		arrowKemu.transform.parent = contentlv2_filter.transform.Find("titleKemu/" + kemu);
		arrowKemu.transform.localPosition = new Vector3(2.27f, -tileHeightlv2 / 2, 0);
		arrowTime.transform.parent = contentlv2_filter.transform.Find("titleTime/" + time);
		arrowTime.transform.localPosition = new Vector3(2.27f, -tileHeightlv2 / 2, 0);
	}
	//筛选菜单展开箭头响应
	private void onButtonFilterArrow(tk2dUIItem source) {
		// Expanding moves option 1 down one row (-0.74) and option 4 down two rows (-1.48), and
		// pushes titleTime to 3.778 - 3 * 0.74 = 1.558. Collapsing stacks both options at y = 0
		// and puts titleTime at 3.778 - 0.74 = 3.038. A y scale of -1 flips the arrow button.
		if (source.gameObject.transform.parent.name.Equals("titleKemu")) {
			Transform kemut = source.transform.parent;
			if (isKemuShow) {
				isKemuShow = false;
				source.transform.localScale = new Vector3(1, 1, 1);
				kemut.Find("1").transform.DOLocalMoveY(0, 0.1f);
				kemut.Find("4").transform.DOLocalMoveY(0, 0.1f);
				contentlv2_filter.transform.Find("titleTime").transform.DOLocalMoveY(titleDownPosY - tileHeightlv2 * 1, 0.1f);
			} else {
				isKemuShow = true;
				source.transform.localScale = new Vector3(1, -1, 1);
				kemut.Find("1").transform.DOLocalMoveY(-tileHeightlv2, 0.1f);
				kemut.Find("4").transform.DOLocalMoveY(-tileHeightlv2 * 2, 0.1f);
				contentlv2_filter.transform.Find("titleTime").transform.DOLocalMoveY(titleDownPosY - tileHeightlv2 * 3, 0.1f);
			}
		} else {
			// The period options fan out to -0.74, -1.48, -2.22 and -2.96. Nothing sits below
			// them, so no other row moves.
			Transform timet = source.transform.parent;
			if (isTimeShow) {
				isTimeShow = false;
				source.transform.localScale = new Vector3(1, 1, 1);
				timet.Find("1").transform.DOLocalMoveY(0, 0.1f);
				timet.Find("2").transform.DOLocalMoveY(0, 0.1f);
				timet.Find("3").transform.DOLocalMoveY(0, 0.1f);
				timet.Find("4").transform.DOLocalMoveY(0, 0.1f);
			} else {
				isTimeShow = true;
				source.transform.localScale = new Vector3(1, -1, 1);
				timet.Find("1").transform.DOLocalMoveY(-tileHeightlv2 * 1, 0.1f);
				timet.Find("2").transform.DOLocalMoveY(-tileHeightlv2 * 2, 0.1f);
				timet.Find("3").transform.DOLocalMoveY(-tileHeightlv2 * 3, 0.1f);
				timet.Find("4").transform.DOLocalMoveY(-tileHeightlv2 * 4, 0.1f);
			}
		}

	}
    private void onButtonRefleshlv1()
    {
        progress.SetActive(true);
        string sJLYSfzmhm = Role.GetInstance.Info[Role.UserSFZH];
        string sDBName = Role.GetInstance.Info[Role.DBName];
        string sJXID = Role.GetInstance.Info[Role.JXID];
        string sPeriodType = time;
        // The server receives the subject label text, not the code; any other code sends an empty
        // string.
        string sKEMU = string.Empty;
		if (kemu.Equals("1")) {
			sKEMU = "科目一";
		} else if (kemu.Equals("4")) {
			sKEMU = "科目四";
		}
        string url = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/GetYK_XYList_forJLY?sJLYSfzmhm=" + sJLYSfzmhm + "&sDBName=" + sDBName + "&sJXID=" + sJXID + "&sPeriodType=" + sPeriodType + "&sKEMU=" + sKEMU;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/GetYK_XYList_forJLY?sJLYSfzmhm=" + sJLYSfzmhm + "&sDBName=" + sDBName + "&sJXID=" + sJXID + "&sPeriodType=" + sPeriodType + "&sKEMU=" + sKEMU;
        }
        else
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/GetYK_XYList_forJLY?sJLYSfzmhm=" + sJLYSfzmhm + "&sDBName=" + sDBName + "&sJXID=" + sJXID + "&sPeriodType=" + sPeriodType + "&sKEMU=" + sKEMU;
        }
		Debug.Log(url);
		// The whole assembled URL goes through MyTool.getUrlEncode after it is logged.
		url = MyTool.getUrlEncode(url);
        // Started by name so that StopCoroutine("sendHttplv1") in onButtonFilter and onButtonBack
        // can cancel it.
        StartCoroutine("sendHttplv1", url);
    }
	private void onButtonRefleshlv2() {
		progress.SetActive(true);
		string sJXID = Role.GetInstance.Info[Role.JXID];
		string sDBName = Role.GetInstance.Info[Role.DBName];
		string sPeriodType = time;
		string sKEMU = string.Empty;
		if (kemu.Equals("1")) {
			sKEMU = "科目一";
		} else if (kemu.Equals("4")) {
			sKEMU = "科目四";
		}
		string url = string.Empty;
		if (Application.platform == RuntimePlatform.Android) {
			// Uses the tapped tile's lv2Code as sSFZMHM; there is no sJLYSfzmhm in this request.
			url = StaticValue.HttpHead + "MobileWP.asmx/GetYK_XYDetail_forGWandJLY?sJXID=" + sJXID + "&sDBName=" + sDBName + "&sSFZMHM=" + lv2Code + "&sPeriodType=" + sPeriodType + "&sKEMU=" + sKEMU;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			url = StaticValue.HttpHead + "MobileWP.asmx/GetYK_XYDetail_forGWandJLY?sJXID=" + sJXID + "&sDBName=" + sDBName + "&sSFZMHM=" + lv2Code + "&sPeriodType=" + sPeriodType + "&sKEMU=" + sKEMU;
		} else {
			url = StaticValue.HttpHead + "MobileWP.asmx/GetYK_XYDetail_forGWandJLY?sJXID=" + sJXID + "&sDBName=" + sDBName + "&sSFZMHM=" + lv2Code + "&sPeriodType=" + sPeriodType + "&sKEMU=" + sKEMU;
		}
		url = MyTool.getUrlEncode(url);
		StartCoroutine("sendHttplv2", url);
	}
    IEnumerator sendHttplv1(string url)
    {
        WWW www = new WWW(url);
        // Yields the WWW each frame until the download finishes.
        while (!www.isDone)
        {
            yield return www;
        }
        if (www.error != null)
        {
            onError(www.error);
        }
        else
        {
            // clearData runs against upLvNum at the time the response arrives. "error" from
            // getJsonStringFromXml and any reply starting with "1" show a toast and leave the list
            // empty.
            clearData();
			string json = MyTool.getJsonStringFromXml(www.text);
			if (json.Equals("error")) {
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
			}
            else if (json.StartsWith("1"))
            {
                progress.SetActive(false);
                GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("无预考信息", ToastGravity.ToastGravityBottom);
            }
            else
            {
                analysisJson(json);
            }
        }
    }
	IEnumerator sendHttplv2(string url) {
		WWW www = new WWW(url);
		while (!www.isDone) {
			yield return www;
		}
		if (www.error != null) {
			onError(www.error);
		} else {
			clearData();
			string json = MyTool.getJsonStringFromXml(www.text);
			if (json.Equals("error")) {
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
			} else if (json.StartsWith("1")) {
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("无预考信息", ToastGravity.ToastGravityBottom);
			} else {
				analysisJson(json);
			}
		}
	}
    /// <summary>
    /// Shared by both requests: it logs the error, toasts, and hides the spinner so that refresh is
    /// allowed again.
    /// </summary>
    private void onError(string error)
    {
        Debug.Log(error);
        GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
        progress.SetActive(false);
    }
    //清除当前列表中的内容，图像，文字
    private void clearData()
    {
		// Level-1 tiles unsubscribe their three handlers before they are destroyed; level-2 rows
		// never had handlers. When upLvNum is 3, nothing is cleared.
		if (upLvNum == 1) {
			for (int i = 0; i < tileListlv1.Count; i++) {
				tileListlv1[i].GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonInfo;
				tileListlv1[i].GetComponent<tk2dUIItem>().OnDownUIItem -= onButtonInfoDown;
				tileListlv1[i].transform.FindChild("buttonCall").GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonCall;
				Destroy(tileListlv1[i]);
			}
			tileListlv1.Clear();
		}else if(upLvNum == 2){
			for (int i = 0; i < tileListlv2.Count; i++) {
				Destroy(tileListlv2[i]);
			}
			tileListlv2.Clear();
		}
    }
    //分析json
    private void analysisJson(string str)
    {
        // The reply is a bare JSON array, so it is wrapped as {"data": ...} to parse as an object
        // and read back as a list.
        string json = "{\"data\":" + str + "}";
        MyJson.JsonNode_Object map_json = MyJson.Parse(json) as MyJson.JsonNode_Object;
        IList<MyJson.IJsonNode> list_json = map_json["data"].AsList();
		if (upLvNum == 1) {
			tileNumlv1 = list_json.Count;
			for (int i = 1; i <= tileNumlv1; i++) {
				GameObject tile = (GameObject) Instantiate(tileInstantiatelv1);
				tileListlv1.Add(tile);
				tile.transform.parent = contentlv1.transform;
				// Tile i is centered at 3.778 - 1.275 - (i - 1) * 2.55: tile 1 at 2.503, tile 2 at
				// -0.047.
				tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv1 / 2 - (i - 1) * tileHeightlv1, 0);
				tile.transform.localScale = new Vector3(1, 1, 1);
				tile.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonInfo;
				tile.GetComponent<tk2dUIItem>().OnDownUIItem += onButtonInfoDown;
				tile.transform.FindChild("buttonCall").GetComponent<tk2dUIItem>().OnClickUIItem += onButtonCall;
				var data = list_json[i - 1].asDict();
				string temp = string.Empty;
				temp = "SFZMHM";
				setElement(tile, temp, data[temp].ToString());
				temp = "XM";
				setElement(tile, temp, data[temp].ToString());
				temp = "LasUploadTime";
				setElement(tile, temp, data[temp].ToString());
				temp = "YKCS";
				setElement(tile, temp, data[temp].ToString() + "次");
				temp = "GWNAME";
				setElement(tile, temp, data[temp].ToString());
				temp = "DABH";
				setElement(tile, temp, data[temp].ToString());
				temp = "mobile";
				setElement(tile, temp, data[temp].ToString());
				//info的名称就是ID【这里】
				tile.name = data["SFZMHM"].ToString();
				data = null;
			}
			list_json.Clear();
			list_json = null;
			map_json.Clear();
			map_json = null;
			// The content is reset to the top, then the visible length is taken as the world y of
			// its top edge minus a bottom edge of -4.8. For the other layout, the bottom edge is
			// -4.8 * getXY().y.
			contentlv1.transform.localPosition = Vector3.zero;
			float index = 0;
			if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
				index = contentlv1.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - (-1.6f * 3);
				index /= UIadaptation.getXY().x;
			} else {
				index = contentlv1.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - (-1.6f * 6 * UIadaptation.getXY().y / 2);
			}
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = index;
			// The scroll length is the row count times the tile height; for example, 4 tiles give
			// 10.2.
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv1 * tileHeightlv1;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = index;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
			progress.SetActive(false);
		} else if (upLvNum == 2) {
			tileNumlv2 = list_json.Count;
			for (int i = 1; i <= tileNumlv2; i++) {
				GameObject tile = (GameObject) Instantiate(tileInstantiatelv2);
				tileListlv2.Add(tile);
				tile.transform.parent = contentlv2.transform;
				// Detail row i has its top at 3.038 - (i - 1) * 0.74, with no half-height offset,
				// unlike the list tiles.
				tile.transform.localPosition = new Vector3(0, titleDownPosYLv2 - (i - 1) * tileHeightlv2, 0);
				tile.transform.localScale = new Vector3(1, 1, 1);
				var data = list_json[i - 1].asDict();
				string temp = string.Empty;
				temp = "LasUploadTime";
				setElement(tile, temp, data[temp].ToString());
				temp = "point";
				setElement(tile, temp, data[temp].ToString() + "分");
				data = null;
			}
			list_json.Clear();
			list_json = null;
			map_json.Clear();
			map_json = null;
			contentlv2.transform.localPosition = Vector3.zero;
			float index = 0;
			if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
				index = contentlv2.transform.TransformPoint(new Vector3(0, titleDownPosYLv2, 0)).y - (-1.6f * 3);
				index /= UIadaptation.getXY().x;
			} else {
				index = contentlv2.transform.TransformPoint(new Vector3(0, titleDownPosYLv2, 0)).y - (-1.6f * 6 * UIadaptation.getXY().y / 2);
			}
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = index;
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv2 * tileHeightlv2;
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = index;
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
			progress.SetActive(false);
		}
    }
    //设置元素
    private void setElement(GameObject tile, string eleName, string content)
    {
        // Every tile prefab must have a child TextMesh named exactly after each field key passed
        // in.
        tile.transform.FindChild(eleName).GetComponent<TextMesh>().text = content;
        if (eleName.Equals("XM"))
        {
            //动态修改瓦片名字
            Transform eletemp = tile.transform.FindChild(eleName);
            // Names of 5 or more characters shrink to scale x * 4 / length; for example, 5
            // characters at scale 1 give 0.8. The x scale is used for both axes.
            if (content.Length >= 5)
            {
                eletemp.transform.localScale = new Vector3(eletemp.transform.localScale.x * 4 / content.Length, eletemp.transform.localScale.x * 4 / content.Length, 1);
            }
        }
        else if (eleName.Equals("YKCS"))
        {
            //动态调整背景圆角矩形
            Transform eletemp = tile.transform.FindChild(eleName);
            // The text's rendered width is turned into units by dividing by getXY().x, and the
            // rounded background is sized to 60 + width * 100 by 46.
            float singlex = eletemp.GetComponent<TextMesh>().renderer.bounds.size.x / UIadaptation.getXY().x;
            tile.transform.FindChild("YKCSbg").GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(60f + singlex * 100, 46);
        }
    }
    private void onScroll(){
        isScroll = true;
    }
    private void onButtonCall(tk2dUIItem source)
    {
        // Reads the number from the mobile text on the same tile as the call button.
        string tempMobile = source.transform.parent.FindChild("mobile").GetComponent<TextMesh>().text;
        GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendPhoneNum(tempMobile);
    }
    //响应按下事件（重置滑动标记）
    private void onButtonInfoDown(tk2dUIItem source)
    {
        isScroll = false;
    }
    //响应点击事件（点击瓦片 - 响应瓦片对应ID）
    private void onButtonInfo(tk2dUIItem source)
    {
        // A drag since the last press or a request in flight makes the tap do nothing.
        if (isScroll){
            return;
        }
		string code = source.name;
		if (progress.activeSelf) {
			return;
		}
		string tStr = source.transform.FindChild("XM").GetComponent<TextMesh>().text 
			+ " - " +source.transform.FindChild("YKCS").GetComponent<TextMesh>().text;
		title.GetComponent<TextMesh>().text = tStr;
		// Titles of 12 or more characters shrink to 0.385 / length; for example, 14 characters
		// give 0.0275. Shorter titles stay at 0.035, which equals 0.385 / 11.
		if(tStr.Length >= 12)
		{
			title.gameObject.transform.localScale = new Vector3(0.385f/tStr.Length,0.385f/tStr.Length,1);
		}else
		{
			title.gameObject.transform.localScale = new Vector3(0.035f,0.035f,1);
		}
        buttonFilter.SetActive(false);
        LockScreen.getInstance().lockAll();
		// lv2Code is set before the slide. upLvNum becomes 2 inside the completion, so the detail
		// request and its parsing see layer 2.
		lv2Code = code;
		upL2.transform.DOLocalMoveX(0, 0.15f).OnComplete(() =>
		{
			LockScreen.getInstance().unlockAll();
			upLvNum = 2;
			progress.SetActive(true);
			onButtonRefleshlv2();
		});
    }

	private void onButtonBack(){
		LockScreen.getInstance().lockAll();
		// Layer 1 slides the whole panel out, restores the previous key receiver and destroys the
		// panel.
		if (upLvNum == 1) {
			StopCoroutine("sendHttplv1");
			transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(() =>
			{
				LockScreen.getInstance().unlockAll();
				keyMonitor.getInstance().CurrentReceiver = saveKeyGo;
				Destroy(gameObject);
			});
		} else if (upLvNum == 2) {
			title.GetComponent<TextMesh>().text = kemuCN + " - "+ timeCN;
			title.gameObject.transform.localScale = new Vector3(0.035f,0.035f,1);
			StopCoroutine("sendHttplv2");
			buttonFilter.SetActive(true);
			progress.SetActive(false);
			upL2.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(() =>
          	{
				LockScreen.getInstance().unlockAll();
				// clearData runs while upLvNum is still 2, so it removes the detail rows; setting
				// 1 first would clear the list instead.
				clearData();
				upLvNum = 1;
          	});
		} else if(upLvNum == 3) {
			// The filter is saved only here, when leaving layer 3.
			PlayerPrefs.SetString("yukaochaxun_kemu", kemu);
			PlayerPrefs.SetString("yukaochaxun_time", time);
			title.GetComponent<TextMesh>().text = kemuCN + " - "+ timeCN;
			buttonFilter.SetActive(true);
			progress.SetActive(false);
			StopCoroutine("sendHttplv1");
			upL2_filter.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(() =>
          	{
            	LockScreen.getInstance().unlockAll();
				// upLvNum is set to 1 before clearData, so the old list is removed and then
				// reloaded with the new filter.
				upLvNum = 1;
				clearData();
				onButtonRefleshlv1();
			});
		}
	}
}
