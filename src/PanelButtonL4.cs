/*
 * Drives a panel with three levels: a level-1 list of records fetched from a web service and
 * filtered by subject and period, a level-2 detail list for one tapped record, and a filter panel
 * that edits the two filters saved in PlayerPrefs. Start takes over key input, loads the filters,
 * then slides the panel in and starts the first level-1 request when the slide finishes. Each
 * request runs in a coroutine that turns the reply into tiles under a content object and sizes the
 * scroll area to fit them. The field upLvNum (1, 2 or 3) decides which list clearData and
 * analysisJson touch and what onButtonBack does, and LockScreen lockAll/unlockAll surround most
 * slide tweens.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class PanelButtonL4 : MonoBehaviour
{

	/// <summary>
	/// Spinner object whose active state also acts as a busy flag: onButtonReflesh and onButtonInfo
	/// return early while it is shown.
	/// </summary>
	public GameObject progress;
	public GameObject title;
	public GameObject buttonFilter;

	/// <summary>
	/// Prefabs cloned once per row: lv1 clones go under contentlv1 and lv2 clones under contentlv2.
	/// </summary>
	public GameObject tileInstantiatelv1;
	public GameObject tileInstantiatelv2;
	public GameObject contentlv1;
	public GameObject contentlv2;
	public GameObject contentlv2_filter;
	public GameObject upL1;
	public GameObject upL2;
	public GameObject upL2_filter;
	public GameObject panel_scorlllv1;
	public GameObject panel_scorlllv2;
	public GameObject panel_scorlllv2_filter;
	/// <summary>
	/// Tiles currently shown at each level, kept so clearData can detach their handlers and destroy
	/// them.
	/// </summary>
	List<GameObject> tileListlv1 = new List<GameObject> ();
	List<GameObject> tileListlv2 = new List<GameObject> ();
	int tileNumlv1, tileNumlv2;
	/// <summary>
	/// Row heights in local units, used for tile spacing and for ContentLength (row count ×
	/// height); tileHeightlv2 also spaces the filter option rows.
	/// </summary>
	float tileHeightlv1 = 2.55f, tileHeightlv2 = 0.74f;
	/// <summary>
	/// Local Y of the list top under the header: level-1 tile centres start half a tile below it,
	/// level-2 tiles start exactly at it.
	/// </summary>
	float titleDownPosY = 3.778f, titleDownPosYLv2 = 3.038f;
	/// <summary>
	/// Current level: 1 list, 2 detail, 3 filter; changed only inside tween completion callbacks,
	/// so it switches when a slide has finished.
	/// </summary>
	int upLvNum = 1;

	/// <summary>
	/// Key receiver that was active before this panel, restored when the panel closes.
	/// </summary>
	GameObject saveKeyGo;
	/// <summary>
	/// Set by onScroll and cleared by onButtonInfoDown on each press, so a drag that ends on a tile
	/// does not open its detail.
	/// </summary>
	bool isScroll = false;

	/// <summary>
	/// Filter codes kept as strings; they double as the child names of the filter option rows, and
	/// the CN fields hold the matching labels.
	/// </summary>
	string kemu, time;
	string kemuCN, timeCN;
	/// <summary>
	/// Whether the subject and period option lists are currently expanded.
	/// </summary>
	bool isKemuShow = false, isTimeShow = false;
	/// <summary>
	/// Name of the tapped level-1 tile, which is its SFZMHM value; sent as sSFZMHM in the detail
	/// request.
	/// </summary>
	string lv2Code = "1";
	public GameObject arrowKemu, arrowTime;
	// Use this for initialization
	void Start ()
	{

		// initFilter must run before init, because init builds the header title from kemuCN and
		// timeCN.
		UIAdjustment ();
		setCurrentKeyGO ();
		initFilter ();

		init ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// When getXY().x is not greater than getXY().y, the headers are scaled by getOnly; otherwise
	/// only upL1 gets its anchor camera set.
	/// </summary>
	void UIAdjustment ()
	{
		if (UIadaptation.getXY ().x <= UIadaptation.getXY ().y) {
			upL1.transform.localScale = new Vector3 (UIadaptation.getOnly (), UIadaptation.getOnly (), 1f);
			upL1.GetComponent<tk2dCameraAnchor> ().AnchorCamera = Camera.main.camera;
			upL2.transform.localScale = new Vector3 (UIadaptation.getOnly (), UIadaptation.getOnly (), 1f);
			upL2_filter.transform.localScale = new Vector3 (UIadaptation.getOnly (), UIadaptation.getOnly (), 1f);
		} else {
			upL1.GetComponent<tk2dCameraAnchor> ().AnchorCamera = Camera.main.camera;
		}
	}

	/// <summary>
	/// Takes over key input and keeps the previous receiver so onButtonBack can hand it back on
	/// close.
	/// </summary>
	void setCurrentKeyGO ()
	{
		saveKeyGo = keyMonitor.getInstance ().CurrentReceiver;
		keyMonitor.getInstance ().CurrentReceiver = this.gameObject;
	}
	/// <summary>
	/// A and Escape both act as back, stepping out one level at a time.
	/// </summary>
	void onKeyCode (KeyCode kc)
	{
		if (kc == KeyCode.A || kc == KeyCode.Escape) {
			onButtonBack ();
		}
	}
	/// <summary>
	/// Slides the panel to x 0 over 0.15 s; once there it unlocks input, parks both level-2 panels
	/// at x 6.4 on upL1's height, fetches level 1 and spins the spinner child by -360° per second,
	/// looping forever.
	/// </summary>
	void init ()
	{
		title.GetComponent<TextMesh> ().text = kemuCN + " - " + timeCN;
		transform.DOLocalMoveX (0, 0.15f).OnComplete (delegate {
			LockScreen.getInstance ().unlockAll ();
			upL2.transform.localPosition = new Vector3 (6.4f, upL1.transform.localPosition.y, -2);
			upL2_filter.transform.localPosition = new Vector3 (6.4f, upL1.transform.localPosition.y, -2);
			onButtonRefleshlv1 ();
			progress.transform.FindChild ("progress").DOLocalRotate (new Vector3 (0, 0, -360), 1, RotateMode.LocalAxisAdd).SetLoops (-1);

		});
	}
	void initFilter ()
	{
		// Missing keys default to code "1"; a code not matched below leaves its label unchanged,
		// which is null on the first call.
		kemu = PlayerPrefs.GetString ("yukaochaxun_kemu", "1");
		time = PlayerPrefs.GetString ("yukaochaxun_time", "1");
		if (kemu.Equals ("1")) {
			kemuCN = "科目一";
		} else if (kemu.Equals ("4")) {
			kemuCN = "科目四";
		}
		if (time.Equals ("1")) {
			timeCN = "近7天";
		} else if (time.Equals ("2")) {
			timeCN = "近15天";
		} else if (time.Equals ("3")) {
			timeCN = "近30天";
		} else if (time.Equals ("4")) {
			timeCN = "近90天";
		}
		contentlv2_filter.transform.Find ("titleKemu/name").GetComponent<TextMesh> ().text = kemuCN;
		contentlv2_filter.transform.Find ("titleTime/name").GetComponent<TextMesh> ().text = timeCN;

		// The arrow is re-parented under the option row whose name equals the code, then placed at
		// a fixed offset inside that row.
		arrowKemu.transform.parent = contentlv2_filter.transform.Find ("titleKemu/" + kemu);
		arrowKemu.transform.localPosition = new Vector3 (2.27f, -tileHeightlv2 / 2, 0);
		arrowTime.transform.parent = contentlv2_filter.transform.Find ("titleTime/" + time);
		arrowTime.transform.localPosition = new Vector3 (2.27f, -tileHeightlv2 / 2, 0);


		// Handlers are added once here; subject options exist only for codes "1" and "4", period
		// options for "1" to "4", and each "button" child toggles its list.
		contentlv2_filter.transform.Find ("titleKemu/1").gameObject.GetComponent<tk2dUIItem> ().OnClickUIItem += onButtonFilterSelect;
		contentlv2_filter.transform.Find ("titleKemu/4").gameObject.GetComponent<tk2dUIItem> ().OnClickUIItem += onButtonFilterSelect;
		for (int i = 1; i <= 4; i++) {
			contentlv2_filter.transform.Find ("titleTime/" + i).gameObject.GetComponent<tk2dUIItem> ().OnClickUIItem += onButtonFilterSelect;
		}
		contentlv2_filter.transform.Find ("titleTime/button").gameObject.GetComponent<tk2dUIItem> ().OnClickUIItem += onButtonFilterArrow;
		contentlv2_filter.transform.Find ("titleKemu/button").gameObject.GetComponent<tk2dUIItem> ().OnClickUIItem += onButtonFilterArrow;
	}
	void onButtonReflesh ()
	{
		// The visible spinner means a request is in flight, so a second tap is ignored.
		if (progress.activeSelf) {
			return;
		}
		progress.SetActive (true);
		if (upLvNum == 1) {
			onButtonRefleshlv1 ();
		} else if (upLvNum == 2) {
			onButtonRefleshlv2 ();

		}
	}
	/// <summary>
	/// Opens the filter panel: hides the spinner and filter button, cancels a pending list request
	/// and slides the filter panel in; upLvNum becomes 3 only after the slide ends.
	/// </summary>
	void onButtonFilter ()
	{
		progress.SetActive (false);
		buttonFilter.SetActive (false);

		LockScreen.getInstance ().lockAll ();
		// The request coroutines are started by name, which is what lets StopCoroutine cancel them
		// by the same string.
		StopCoroutine ("sendHttplv1");
		title.GetComponent<TextMesh> ().text = "筛选";
		upL2_filter.transform.DOLocalMoveX (0, 0.15f).OnComplete (delegate {
			LockScreen.getInstance ().unlockAll ();
			upLvNum = 3;
		});
	}

	void onButtonRefleshlv1 ()
	{
		progress.SetActive (true);

		// The user's GKDWID, DBName and JXID values from Role.Info are passed straight into the
		// query.
		string gkdwid = Role.GetInstance.Info [Role.GKDWID];
		string dbname = Role.GetInstance.Info [Role.DBName];
		string jxid = Role.GetInstance.Info [Role.JXID];
		// The period code is sent as is, while the subject code is turned into its label text
		// before it is sent as sKEMU.
		string filterTime = time;
		string filterKemu = string.Empty;
		if (kemu.Equals ("1")) {
			filterKemu = "科目一";
		} else if (kemu.Equals ("4")) {
			filterKemu = "科目四";
		}



		string url = string.Empty;
		if (Application.platform == RuntimePlatform.Android) {
			url = StaticValue.HttpHead + "MobileWP.asmx/GetYK_XYList_forGW?sGKDWID=" + gkdwid + "&sDBName=" + dbname + "&sJXID=" + jxid + "&sPeriodType=" + filterTime + "&sKEMU=" + filterKemu;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			url = StaticValue.HttpHead + "MobileWP.asmx/GetYK_XYList_forGW?sGKDWID=" + gkdwid + "&sDBName=" + dbname + "&sJXID=" + jxid + "&sPeriodType=" + filterTime + "&sKEMU=" + filterKemu;
		} else {
			url = StaticValue.HttpHead + "MobileWP.asmx/GetYK_XYList_forGW?sGKDWID=" + gkdwid + "&sDBName=" + dbname + "&sJXID=" + jxid + "&sPeriodType=" + filterTime + "&sKEMU=" + filterKemu;
		}
		// The whole URL, label text included, goes through MyTool.getUrlEncode before the request
		// starts.
		url = MyTool.getUrlEncode (url);
		StartCoroutine ("sendHttplv1", url);
	}
	void onButtonRefleshlv2 ()
	{
		progress.SetActive (true);

		string jxid = Role.GetInstance.Info [Role.JXID];
		string dbname = Role.GetInstance.Info [Role.DBName];

		// The detail query identifies the record by lv2Code, the tile name set from SFZMHM in
		// analysisJson.
		string data = lv2Code;
		string filterTime = time;
		string filterKemu = string.Empty;
		if (kemu.Equals ("1")) {
			filterKemu = "科目一";
		} else if (kemu.Equals ("4")) {
			filterKemu = "科目四";
		}
		string url = string.Empty;
		if (Application.platform == RuntimePlatform.Android) {
			url = StaticValue.HttpHead + "MobileWP.asmx/GetYK_XYDetail_forGWandJLY?sJXID=" + jxid + "&sDBName=" + dbname + "&sSFZMHM=" + data + "&sPeriodType=" + filterTime + "&sKEMU=" + filterKemu;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			url = StaticValue.HttpHead + "MobileWP.asmx/GetYK_XYDetail_forGWandJLY?sJXID=" + jxid + "&sDBName=" + dbname + "&sSFZMHM=" + data + "&sPeriodType=" + filterTime + "&sKEMU=" + filterKemu;
		} else {
			url = StaticValue.HttpHead + "MobileWP.asmx/GetYK_XYDetail_forGWandJLY?sJXID=" + jxid + "&sDBName=" + dbname + "&sSFZMHM=" + data + "&sPeriodType=" + filterTime + "&sKEMU=" + filterKemu;
		}
		url = MyTool.getUrlEncode (url);
		StartCoroutine ("sendHttplv2", url);
	}
	/// <summary>
	/// Waits for the WWW request; on a transport error shows a toast, otherwise clears the current
	/// level's tiles before looking at the reply.
	/// </summary>
	IEnumerator sendHttplv1 (string url)
	{

		WWW www = new WWW (url);

		while (!www.isDone) {
			yield return www;
		}
		if (www.error != null) {
			onError (www.error);
		} else {
			clearData ();
			// The reply body is converted from XML to a JSON string; the literal "error" and any
			// string starting with "1" are handled as no data, and only other replies are parsed.
			string json = MyTool.getJsonStringFromXml (www.text);
			if (json.Equals ("error")) {
				progress.SetActive (false);
				GameObject.FindGameObjectWithTag ("android").GetComponent<AndroidUnityInteraction> ().sendToast ("连接错误", ToastGravity.ToastGravityBottom);
			}
			else if (json.StartsWith ("1")) {
				progress.SetActive (false);
				GameObject.FindGameObjectWithTag ("android").GetComponent<AndroidUnityInteraction> ().sendToast ("无预考信息", ToastGravity.ToastGravityBottom);
			} else {
				analysisJson (json);
			}

		}
		
	}
	/// <summary>
	/// Same path as sendHttplv1 for the detail request; the tiles cleared and built are chosen by
	/// upLvNum, not by which coroutine is running.
	/// </summary>
	IEnumerator sendHttplv2 (string url)
	{

		WWW www = new WWW (url);

		while (!www.isDone) {
			yield return www;
		}
		if (www.error != null) {
			onError (www.error);
		} else {
			clearData ();
			string json = MyTool.getJsonStringFromXml (www.text);
			if (json.Equals ("error")) {
				progress.SetActive (false);
				GameObject.FindGameObjectWithTag ("android").GetComponent<AndroidUnityInteraction> ().sendToast ("连接错误", ToastGravity.ToastGravityBottom);
			}
			else if (json.StartsWith ("1")) {
				progress.SetActive (false);
				GameObject.FindGameObjectWithTag ("android").GetComponent<AndroidUnityInteraction> ().sendToast ("无预考信息", ToastGravity.ToastGravityBottom);
			} else {
				analysisJson (json);
			}

		}

	}
	/// <summary>
	/// Logs the error, shows the connection-error toast and hides the spinner, which also clears
	/// the busy flag.
	/// </summary>
	void onError (string error)
	{
		Debug.Log (error);
		GameObject.FindGameObjectWithTag ("android").GetComponent<AndroidUnityInteraction> ().sendToast ("连接错误", ToastGravity.ToastGravityBottom);
		progress.SetActive (false);
	}
	/// <summary>
	/// Clears only the list for the current level; level-1 tiles have their three handlers detached
	/// before Destroy, level-2 tiles have none to detach, and level 3 clears nothing.
	/// </summary>
	void clearData ()
	{
		if (upLvNum == 1) {
			for (int i = 0; i <= tileListlv1.Count - 1; i++) {
				tileListlv1 [i].GetComponent<tk2dUIItem> ().OnClickUIItem -= onButtonInfo;
				tileListlv1 [i].GetComponent<tk2dUIItem> ().OnDownUIItem -= onButtonInfoDown;
				tileListlv1 [i].transform.FindChild ("buttonCall").GetComponent<tk2dUIItem> ().OnClickUIItem -= onButtonCall;
				Destroy (tileListlv1 [i]);
			}
			tileListlv1.Clear ();
		} else if (upLvNum == 2) {
			for (int i = 0; i <= tileListlv2.Count - 1; i++) {
				Destroy (tileListlv2 [i]);
			}
			tileListlv2.Clear ();
		}
	}
	void analysisJson (string str)
	{
		// The reply is expected to be a JSON array; wrapping it as the "data" member lets MyJson
		// parse it as an object and read it back as a list.
		string json = "{\"data\":" + str + "}";
		MyJson.JsonNode_Object jo = MyJson.Parse (json) as MyJson.JsonNode_Object;
		IList<MyJson.IJsonNode> data = jo ["data"].AsList ();

		if (upLvNum == 1) {
			tileNumlv1 = data.Count;

			for (int i = 1; i <= tileNumlv1; i++) {

				GameObject tile = (GameObject)Instantiate (tileInstantiatelv1);
				tileListlv1.Add (tile);
				tile.transform.parent = contentlv1.transform;
				// Tile i is centred at titleDownPosY - h/2 - (i-1)h; with h 2.55 tile 1 sits at
				// 3.778 - 1.275 = 2.503 and tile 2 at -0.047.
				tile.transform.localPosition = new Vector3 (0, titleDownPosY - tileHeightlv1 / 2 - (i - 1) * tileHeightlv1, 0);
				tile.transform.localScale = new Vector3 (1, 1, 1);
				tile.GetComponent<tk2dUIItem> ().OnClickUIItem += onButtonInfo;
				tile.GetComponent<tk2dUIItem> ().OnDownUIItem += onButtonInfoDown;
				// The call button is a child of the tile, so onButtonCall finds the number through
				// the button's parent.
				tile.transform.FindChild ("buttonCall").GetComponent<tk2dUIItem> ().OnClickUIItem += onButtonCall;


				IDictionary<string, MyJson.IJsonNode> node = data [i - 1].asDict ();
				string elementName;
				elementName = "SFZMHM";
				setElement (tile, elementName, node [elementName].ToString ());
				elementName = "XM";
				setElement (tile, elementName, node [elementName].ToString ());	
				elementName = "LasUploadTime";
				setElement (tile, elementName, node [elementName].ToString ());	
				elementName = "YKCS";
				setElement (tile, elementName, node [elementName].ToString () + "次");	
				elementName = "GWNAME";
				setElement (tile, elementName, node [elementName].ToString ());	
				elementName = "mobile";
				setElement (tile, elementName, node [elementName].ToString ());	
				// The tile is named after its SFZMHM so onButtonInfo can read the record key back
				// from source.name.
				tile.name = node ["SFZMHM"].ToString ();
				node = null;
			}
			data.Clear ();
			data = null;
			jo.Clear ();
			jo = null;

			// The content is reset to its unscrolled position first so TransformPoint measures the
			// visible height from the top of the list.
			contentlv1.transform.localPosition = Vector3.zero;
			float visibleAreaLength=0f;
			// The visible length runs from the list top down to a fixed lower edge, a different
			// edge for each screen orientation; the portrait value is also divided by getXY().x.
			if (UIadaptation.getXY ().x <= UIadaptation.getXY ().y) {
				visibleAreaLength = contentlv1.transform.TransformPoint (new Vector3 (0, titleDownPosY, 0)).y - (-4.8f);
				visibleAreaLength /= UIadaptation.getXY ().x;
		
		
			} else {
				visibleAreaLength = contentlv1.transform.TransformPoint (new Vector3 (0, titleDownPosY, 0)).y - (-9.6f * UIadaptation.getXY ().y / 2);
			}

			panel_scorlllv1.GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength = visibleAreaLength;

			// Content length is rows × row height, e.g. 10 records × 2.55 = 25.5.
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea> ().ContentLength = tileNumlv1 * tileHeightlv1;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea> ().scrollBar.scrollBarLength = visibleAreaLength;
			// Scrolls back to the top without raising scroll events.
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea> ().SetScrollPercentWithoutEvent (0);
			progress.SetActive (false);
		} else if (upLvNum == 2) {
			tileNumlv2 = data.Count;
				
			for (int i = 1; i <= tileNumlv2; i++) {
					
				GameObject tile = (GameObject)Instantiate (tileInstantiatelv2);
				tileListlv2.Add (tile);
				tile.transform.parent = contentlv2.transform;
				// Level-2 tiles have no half-height offset: tile 3 sits at 3.038 - 2 × 0.74 =
				// 1.558.
				tile.transform.localPosition = new Vector3 (0, titleDownPosYLv2 - (i - 1) * tileHeightlv2, 0);
				tile.transform.localScale = new Vector3 (1, 1, 1);
				IDictionary<string, MyJson.IJsonNode> node = data [i - 1].asDict ();
				string elementName;
				elementName = "LasUploadTime";
				setElement (tile, elementName, node [elementName].ToString ());	
				elementName = "point";
				setElement (tile, elementName, node [elementName].ToString () + "分");	
				node = null;
			}
			data.Clear ();
			data = null;
			jo.Clear ();
			jo = null;
				
			contentlv2.transform.localPosition = Vector3.zero;
			float visibleAreaLength=0f;
			if (UIadaptation.getXY ().x <= UIadaptation.getXY ().y) {
				visibleAreaLength = contentlv2.transform.TransformPoint (new Vector3 (0, titleDownPosYLv2, 0)).y - (-4.8f);
				visibleAreaLength /= UIadaptation.getXY ().x;
					
					
			} else {
				visibleAreaLength = contentlv2.transform.TransformPoint (new Vector3 (0, titleDownPosYLv2, 0)).y - (-9.6f * UIadaptation.getXY ().y / 2);
			}
				
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea> ().VisibleAreaLength = visibleAreaLength;
				
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea> ().ContentLength = tileNumlv2 * tileHeightlv2;
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea> ().scrollBar.scrollBarLength = visibleAreaLength;
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea> ().SetScrollPercentWithoutEvent (0);
			progress.SetActive (false);
		}
	}
	/// <summary>
	/// Writes content into the TextMesh of the tile's child named eleName; two fields also get
	/// sizing.
	/// </summary>
	void setElement (GameObject tile, string eleName, string content)
	{
		tile.transform.FindChild (eleName).GetComponent<TextMesh> ().text = content;
		if (eleName.Equals ("XM")) {
			Transform xmTransform = tile.transform.FindChild (eleName);

			// Names of five or more characters shrink by 4/length of the current x scale, e.g. 5
			// characters gives 0.8; y is set from x too.
			if (content.Length >= 5) {
				xmTransform.transform.localScale = new Vector3 (xmTransform.transform.localScale.x * 4 / content.Length, xmTransform.transform.localScale.x * 4 / content.Length, 1);
			}
		} else if (eleName.Equals ("YKCS")) {
			Transform textTransform = tile.transform.FindChild (eleName);
			// The rendered count width, divided by getXY().x, widens the background: width 60 +
			// width × 100, height fixed at 46.
			float textsize = textTransform.GetComponent<TextMesh> ().renderer.bounds.size.x/ UIadaptation.getXY().x;
			tile.transform.FindChild ("YKCSbg").GetComponent<tk2dSlicedSprite> ().dimensions = new Vector2 (60 + (textsize) * 100, 46);
		}
	}
	void onScroll ()
	{
		isScroll = true;
	}
	void onButtonCall (tk2dUIItem source)
	{
		// Reads the number from the tile's "mobile" text, which analysisJson filled from the
		// record.
		string mobile = source.transform.parent.FindChild ("mobile").GetComponent<TextMesh> ().text;
		GameObject.FindGameObjectWithTag ("android").GetComponent<AndroidUnityInteraction> ().sendPhoneNum (mobile);

	}
	void onButtonInfoDown (tk2dUIItem source)
	{
		isScroll = false;
	}
	void onButtonInfo (tk2dUIItem source)
	{
		// Ignored after a drag or while loading; the drag check comes first.
		if (isScroll) {
			return;
		}

		string elementName = source.name;

		if (progress.activeSelf) {
			return;
		}

		// Title is "name - count"; at 12 or more characters the scale is 0.385 / length, e.g. 14
		// characters gives 0.0275, and since 0.385 / 11 = 0.035 both branches meet at the
		// boundary.
		string titleName = source.transform.FindChild ("XM").GetComponent<TextMesh> ().text + " - " + source.transform.FindChild ("YKCS").GetComponent<TextMesh> ().text;
		title.GetComponent<TextMesh> ().text = titleName;
		if (titleName.Length >= 12) {
			title.gameObject.transform.localScale = new Vector3 (0.385f / titleName.Length, 0.385f / titleName.Length, 1);
		} else {
			title.gameObject.transform.localScale = new Vector3 (0.035f, 0.035f, 1);
		}


		buttonFilter.SetActive (false);
		LockScreen.getInstance ().lockAll ();
		// lv2Code is stored before the slide, and upLvNum is set to 2 in the callback before the
		// fetch, so clearData and analysisJson then act on the level-2 list.
		lv2Code = elementName;
		upL2.transform.DOLocalMoveX (0, 0.15f).OnComplete (delegate {
			LockScreen.getInstance ().unlockAll ();
			upLvNum = 2;
			progress.SetActive (true);
			onButtonRefleshlv2 ();
		});
	}

	void onButtonFilterSelect (tk2dUIItem source)
	{
		// The tapped option's name is the code, and its parent's name decides whether it sets the
		// subject or the period.
		string str = source.name;
		if (source.gameObject.transform.parent.name.Equals ("titleKemu")) {
			kemu = str;
		} else {
			time = str;
		}


		if (kemu.Equals ("1")) {
			kemuCN = "科目一";
		} else if (kemu.Equals ("4")) {
			kemuCN = "科目四";
		}
		if (time.Equals ("1")) {
			timeCN = "近7天";
		} else if (time.Equals ("2")) {
			timeCN = "近15天";
		} else if (time.Equals ("3")) {
			timeCN = "近30天";
		} else if (time.Equals ("4")) {
			timeCN = "近90天";
		}
		// Changes stay in memory only; they are saved to PlayerPrefs when the filter panel is
		// closed through onButtonBack.
		contentlv2_filter.transform.Find ("titleKemu/name").GetComponent<TextMesh> ().text = kemuCN;
		contentlv2_filter.transform.Find ("titleTime/name").GetComponent<TextMesh> ().text = timeCN;


		arrowKemu.transform.parent = contentlv2_filter.transform.Find ("titleKemu/" + kemu);
		arrowKemu.transform.localPosition = new Vector3 (2.27f, -tileHeightlv2 / 2, 0);
		arrowTime.transform.parent = contentlv2_filter.transform.Find ("titleTime/" + time);
		arrowTime.transform.localPosition = new Vector3 (2.27f, -tileHeightlv2 / 2, 0);

	}
	void onButtonFilterArrow (tk2dUIItem source)
	{
		string str = source.name;
		// Toggles one option list: the button flips with y scale -1 while open, and options slide
		// down one row height each or back to 0.
		if (source.gameObject.transform.parent.name.Equals ("titleKemu")) {
			Transform tra = source.transform.parent;

			if (isKemuShow) {
				isKemuShow = false;
				source.transform.localScale = new Vector3 (1, 1, 1);

				tra.Find ("1").transform.DOLocalMoveY (0, 0.1f);
				tra.Find ("4").transform.DOLocalMoveY (0, 0.1f);
				// Closing sets the period block to 3.778 - 0.74 = 3.038; opening pushes it to
				// 3.778 - 3 × 0.74 = 1.558, below the two subject options.
				contentlv2_filter.transform.Find ("titleTime").transform.DOLocalMoveY (titleDownPosY - tileHeightlv2 * 1, 0.1f);

			} else {
				isKemuShow = true;
				source.transform.localScale = new Vector3 (1, -1, 1);

				tra.Find ("1").transform.DOLocalMoveY (-tileHeightlv2, 0.1f);
				tra.Find ("4").transform.DOLocalMoveY (-tileHeightlv2 * 2, 0.1f);
				contentlv2_filter.transform.Find ("titleTime").transform.DOLocalMoveY (titleDownPosY - tileHeightlv2 * 3, 0.1f);
			}
		} else {
			Transform tra = source.transform.parent;
			if (isTimeShow) {
				isTimeShow = false;
				source.transform.localScale = new Vector3 (1, 1, 1);
				
				tra.Find ("1").transform.DOLocalMoveY (0, 0.1f);
				tra.Find ("2").transform.DOLocalMoveY (0, 0.1f);
				tra.Find ("3").transform.DOLocalMoveY (0, 0.1f);
				tra.Find ("4").transform.DOLocalMoveY (0, 0.1f);
				
			} else {
				isTimeShow = true;
				source.transform.localScale = new Vector3 (1, -1, 1);
				
				// The four period options stack at -0.74, -1.48, -2.22 and -2.96 below their
				// header.
				tra.Find ("1").transform.DOLocalMoveY (-tileHeightlv2, 0.1f);
				tra.Find ("2").transform.DOLocalMoveY (-tileHeightlv2 * 2, 0.1f);
				tra.Find ("3").transform.DOLocalMoveY (-tileHeightlv2 * 3, 0.1f);
				tra.Find ("4").transform.DOLocalMoveY (-tileHeightlv2 * 4, 0.1f);

			}
		}
	}

	void onButtonBack ()
	{

		LockScreen.getInstance ().lockAll ();
		// Level 1 closes the panel: it cancels the request, slides out to x 6.4, hands key input
		// back and destroys this object.
		if (upLvNum == 1) {
			StopCoroutine ("sendHttplv1");
			transform.DOLocalMoveX (6.4f, 0.15f).OnComplete (delegate {
				LockScreen.getInstance ().unlockAll ();
				keyMonitor.getInstance ().CurrentReceiver = saveKeyGo;
				Destroy (this.gameObject);
			});
		} else if (upLvNum == 2) {
			title.GetComponent<TextMesh> ().text = kemuCN + " - " + timeCN;
			title.gameObject.transform.localScale = new Vector3 (0.035f, 0.035f, 1);
			StopCoroutine ("sendHttplv2");
			buttonFilter.SetActive (true);

			progress.SetActive (false);
			upL2.transform.DOLocalMoveX (6.4f, 0.15f).OnComplete (delegate {
				LockScreen.getInstance ().unlockAll ();
				// clearData runs while upLvNum is still 2, so it removes the detail tiles before
				// the level switches back to 1.
				clearData ();
				upLvNum = 1;
			});
		} else if (upLvNum == 3) {
			// Leaving the filter panel saves both codes, so the next opening of the panel loads
			// them in initFilter.
			PlayerPrefs.SetString ("yukaochaxun_kemu", kemu);
			PlayerPrefs.SetString ("yukaochaxun_time", time);

			title.GetComponent<TextMesh> ().text = kemuCN + " - " + timeCN;
			buttonFilter.SetActive (true);
			progress.SetActive (false);
			StopCoroutine ("sendHttplv1");
			upL2_filter.transform.DOLocalMoveX (6.4f, 0.15f).OnComplete (delegate {
				LockScreen.getInstance ().unlockAll ();
				// upLvNum is set to 1 before clearData so the old list tiles are removed before
				// the list is fetched again with the new filters.
				upLvNum = 1;
				clearData ();
				onButtonRefleshlv1 ();
			});
		}
	}
	

	
}
