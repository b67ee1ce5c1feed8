/*
 * Drives a two-page panel made of a filter page, whose seven rows in array each choose one option,
 * and a results page listing records fetched from a web service with those choices. Start wires
 * the rows, restores saved choices from PlayerPrefs and slides the panel in, which then opens the
 * filter page. On the first open, the exam place list is fetched and grouped by subject and branch
 * code into list. Confirming at level 2 saves the choices, slides the filter page away and
 * requests results; going back at level 1 destroys the panel. upLvNum records which page is active
 * and gates clearData, analysisJson and onButtonBack, and onChangeAll must run after codes change
 * to keep the derived fields in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System;
using DG.Tweening;

public class PanelButtonR3 : MonoBehaviour {
	/// <summary>
	/// Spinner shown while a request runs; its active state doubles as the in-flight guard in
	/// onButtonReflesh.
	/// </summary>
	public GameObject progress;
	public GameObject title;
	public GameObject buttonFilter;
	public GameObject buttonBack;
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
	/// Template cloned by onChangeKaochang for each exam place option under array[4].
	/// </summary>
	public GameObject xInstantiate;
	
	/// <summary>
	/// Optional hint shown after results load; onButtonClose destroys it, after which the null
	/// check in analysisJson skips it.
	/// </summary>
	public GameObject tip;
	private int tileNumlv1 = 0;
	private int tileNumlv2 = 0;
	/// <summary>
	/// Result tiles currently under contentlv1; clearData destroys and empties it before each new
	/// result set.
	/// </summary>
	private List<GameObject> tileListlv1 = new List<GameObject>();
	private List<GameObject> tileListlv2 = new List<GameObject>();
	/// <summary>
	/// Key receiver that was active before this panel took over; it is restored when onButtonBack
	/// destroys the panel.
	/// </summary>
	private GameObject saveKeyGo;
	
	/// <summary>
	/// World-unit heights: one result tile is 4.34 tall, and one filter row or option is 0.74.
	/// </summary>
	private float tileHeightlv1 = 4.34f;
	private float tileHeightlv2 = 0.74f;
	private bool isScroll = false;
	/// <summary>
	/// Local y of the top of the result list; titleDownPosYLv2 is the same for the first filter
	/// row.
	/// </summary>
	private float titleDownPosY = 3.278f;
	private float titleDownPosYLv2 = 3.778f;
	/// <summary>
	/// Holds 1 while the results page shows and 2 while the filter page shows; it becomes 2 only
	/// after the filter slide-in finishes, and returns to 1 after the slide-out.
	/// </summary>
	private int upLvNum = 1;
	private string lv2Code = "1";
	/// <summary>
	/// Filter rows, each with option children named "1", "2", ... and a "button" toggle; arrows[i]
	/// is the check marker for array[i], so both arrays must stay index-aligned and hold at least
	/// seven entries.
	/// </summary>
	public GameObject[] array;
	public GameObject[] arrows;
	
	/// <summary>
	/// Each filter keeps a selected code, which is the chosen option's name, plus a display text in
	/// its CN field and, where present, the query value in its WS field; onChangeAll derives the
	/// last two from the code.
	/// </summary>
	private string shijianduan ;
	private string shijiancha ;
	private string fensuo  ;
	private string kemu ;
	private string kaochang ;
	private string chexing ;
	private string paixu ;
	private string shijianduanCN ;
	private string shijianchaCN ;
	private string fensuoCN ;
	private string kemuCN ;
	private string kaochangCN;
	private string chexingCN ;
	private string paixuCN ;
	private string paixuWS ;
	private string shijianchaWS ;
	private string kaochangWS ;
	private string fensuoWS ;
	private string chexingWS ;
	private List<int> tileList = new List<int>();
	
	/// <summary>
	/// Exam place names keyed "&lt;kemu code&gt;_&lt;fensuo code&gt;", filled from the place list;
	/// "k_1" keys collect every branch for subject k. It stays empty until the first place-list
	/// response, which is what onButtonFilter checks.
	/// </summary>
	Dictionary<string,List<string> > list = new Dictionary<string,List<string> >();
	/// <summary>
	/// Prefix for every PlayerPrefs key read in initFilter and written in onButtonBack.
	/// </summary>
	private string playerPrefsName = "yuyuezhongqian_";
	// Use this for initialization
	void Start () {
		// Key input is taken first, and initFilter restores the selections that the filter page,
		// opened when init's slide-in ends, displays.
		UIAdjustment();
		setCurrentKeyGO();
		initFilter();
		init();
	}

	private void UIAdjustment()
	{
		// The first branch scales both headers uniformly by getOnly(); the other only re-anchors
		// upL1 and forces a transform update.
		if(UIadaptation.getXY().x <= UIadaptation.getXY().y)
		{
			upL1.transform.localScale = new Vector3 (UIadaptation.getOnly(), UIadaptation.getOnly(), 1f);
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera;
			upL2_filter.transform.localScale = new Vector3 (UIadaptation.getOnly(), UIadaptation.getOnly(), 1f);
		}else{
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera;
			upL1.GetComponent<tk2dCameraAnchor>().ForceUpdateTransform();
		}
	}

	private void setCurrentKeyGO(){
		// Remember the previous receiver so onButtonBack can hand key input back when this panel
		// closes.
		saveKeyGo = keyMonitor.getInstance().CurrentReceiver;
		keyMonitor.getInstance().CurrentReceiver = gameObject;
	}
	
	//键盘解锁
	private void onKeyCode(KeyCode kc){
		// Both keys act like the back button, so at level 2 they also confirm and save the
		// filters.
		if(kc == KeyCode.Escape || kc == KeyCode.A){
			onButtonBack();
		}
	}
	
	
	private void init(){
		// Park the filter page to the right at x 6.4, level with the header; onButtonFilter slides
		// it to 0.
		upL2_filter.transform.localPosition = new Vector3(6.4f,upL1.transform.localPosition.y,-2);
		float visibleAreaHeight = 0;
		// Visible height runs from the world y of the first filter row down to y -4.8, divided by
		// getXY().x, in the first branch, or down to -4.8 times getXY().y in the other;
		// analysisJson sizes the results list the same way.
		if(UIadaptation.getXY().x <= UIadaptation.getXY().y)
		{
			visibleAreaHeight = contentlv2_filter.transform.TransformPoint(new Vector3(0,titleDownPosYLv2,0)).y - (-4.8f);
			visibleAreaHeight /= UIadaptation.getXY().x;
		}else{
			visibleAreaHeight = contentlv2_filter.transform.TransformPoint(new Vector3(0,titleDownPosYLv2,0)).y - (-9.6f * UIadaptation.getXY().y/2);
		}
		panel_scorlllv2_filter.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = visibleAreaHeight;
		// Initial content covers seven collapsed rows, 7 × 0.74 = 5.18; onButtonFilterArrow and
		// onChangeKaochang later add or remove option heights.
		panel_scorlllv2_filter.GetComponent<tk2dUIScrollableArea>().ContentLength = 7 * tileHeightlv2;
		panel_scorlllv2_filter.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = visibleAreaHeight;
		
		title.GetComponent<TextMesh>().text = "条件筛选";
		buttonBack.transform.Find("text").GetComponent<TextMesh>().text = "确定";
		buttonFilter.SetActive(false);
		
		
		
		// Slide the panel in over 0.15 s; only then unlock input, re-park and open the filter
		// page, and start the spinner rotating -360° per second, looping without end.
		transform.DOLocalMoveX(0,0.15f).OnComplete(delegate(){
			LockScreen.getInstance().unlockAll();
			upL2_filter.transform.localPosition = new Vector3(6.4f,upL1.transform.localPosition.y,-2);
			onButtonFilter();
			progress.transform.FindChild("progress").DOLocalRotate(new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360)
				.SetLoops(-1);

		});
	}
	
	private void initFilter(){
		// Rows are stacked 0.74 apart from titleDownPosYLv2: row 1 at 3.778 and row 7 at 3.778 − 6
		// × 0.74 = -0.662.
		for(int i =1;i<= array.Length;i++){
			array[i-1].transform.Find("button").gameObject.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonFilterArrow;
			int count = 1;
			// Walk option children named 1, 2, 3, ... until a name is missing, so option names
			// must be consecutive from 1; each one found gets the select handler.
			while(true){
				int a = 0;
				Transform option = array[i-1].transform.FindChild(count.ToString());
				if(option!=null){
					a++;
					option.gameObject.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonFilterSelect;
				}else{
					tileList.Add(a);
					break;	
				}
				count++;
			}
			
			array[i-1].transform.localPosition = new Vector3(0,titleDownPosYLv2-tileHeightlv2*(i-1),0);
		}		
		
		// Restore saved codes; a missing key falls back to its default, e.g. kemu "3" and chexing
		// "7".
		shijianduan = PlayerPrefs.GetString(playerPrefsName + "shijianduan", "1");
		shijiancha = PlayerPrefs.GetString(playerPrefsName + "shijiancha", "1");
		fensuo = PlayerPrefs.GetString(playerPrefsName + "fensuo", "1");
		kemu = PlayerPrefs.GetString(playerPrefsName + "kemu", "3");
		kaochang = PlayerPrefs.GetString(playerPrefsName + "kaochang", "1");
		kaochangCN = PlayerPrefs.GetString(playerPrefsName + "kaochangCN", "全部");
		// onButtonBack stores this text URL-escaped, so it is unescaped here.
		kaochangCN = WWW.UnEscapeURL(kaochangCN);
		chexing = PlayerPrefs.GetString(playerPrefsName + "chexing", "7");
		paixu = PlayerPrefs.GetString(playerPrefsName + "paixu", "1");
		// Derive the CN and WS fields before the row labels below are written from them.
		onChangeAll();
		contentlv2_filter.transform.Find("shijianduan/name").GetComponent<TextMesh>().text = shijianduanCN;
		contentlv2_filter.transform.Find("shijiancha/name").GetComponent<TextMesh>().text = "小于等于" + shijianchaCN;
		contentlv2_filter.transform.Find("fensuo/name").GetComponent<TextMesh>().text = fensuoCN;
		contentlv2_filter.transform.Find("kemu/name").GetComponent<TextMesh>().text = kemuCN;
		contentlv2_filter.transform.Find("kaochang/name").GetComponent<TextMesh>().text = kaochangCN;
		contentlv2_filter.transform.Find("chexing/name").GetComponent<TextMesh>().text = chexingCN;
		contentlv2_filter.transform.Find("paixu/name").GetComponent<TextMesh>().text = paixuCN;


		// Each marker hangs on the option named by the saved code, at (2.27, -0.37), half a row
		// down. array[4] starts on option "1" because its other options only exist after
		// analysisJsonList rebuilds them from the server.
		arrows[0].transform.parent = array[0].transform.Find(shijianduan);
		arrows[0].transform.localPosition =  new Vector3(2.27f,-tileHeightlv2/2,0);
		arrows[1].transform.parent = array[1].transform.Find(shijiancha);
		arrows[1].transform.localPosition =  new Vector3(2.27f,-tileHeightlv2/2,0);
		arrows[2].transform.parent = array[2].transform.Find(fensuo);
		arrows[2].transform.localPosition =  new Vector3(2.27f,-tileHeightlv2/2,0);
		arrows[3].transform.parent = array[3].transform.Find(kemu);
		arrows[3].transform.localPosition =  new Vector3(2.27f,-tileHeightlv2/2,0);
		arrows[4].transform.parent = array[4].transform.Find("1");
		arrows[4].transform.localPosition =  new Vector3(2.27f,-tileHeightlv2/2,0);
		arrows[5].transform.parent = array[5].transform.Find(chexing);
		arrows[5].transform.localPosition =  new Vector3(2.27f,-tileHeightlv2/2,0);
		arrows[6].transform.parent = array[6].transform.Find(paixu);
		arrows[6].transform.localPosition =  new Vector3(2.27f,-tileHeightlv2/2,0);
		
	}
	
	//刷新
	private void onButtonReflesh(){
		// An active spinner means a request is still running, so a second tap is ignored.
		if(progress.activeSelf==true){
			return;
		}
		progress.SetActive(true);
		if(upLvNum == 1)
			onButtonRefleshlv1();
	}

	private void onButtonFilter(){
		buttonBack.transform.Find("text").GetComponent<TextMesh>().text = "确定";
		// The filter list stays hidden while list is empty, meaning the place list has not arrived
		// yet.
		if(list.Count<=0){
			panel_scorlllv2_filter.SetActive(false);
		}else{
			panel_scorlllv2_filter.SetActive(true);
		}
		
		progress.SetActive(false);
		buttonFilter.SetActive(false);
		LockScreen.getInstance().lockAll();
		// Drop any pending results request; stopping by name works because it was started with the
		// string overload.
		StopCoroutine("sendHttplv1");
		title.GetComponent<TextMesh>().text = "条件筛选";
		upL2_filter.transform.DOLocalMoveX(0,0.15f).OnComplete(delegate(){
			// Fetch the place list only while list is empty; later opens reuse it.
			if(list.Count<=0){
				onButtonRefleshFilter();
			}
			
			LockScreen.getInstance().unlockAll();
			// upLvNum becomes 2 only once the slide finishes.
			upLvNum = 2;
		});
		
	}

	private void onButtonRefleshlv1(){
		progress.SetActive(true);
		string url = "";
		if(Application.platform == RuntimePlatform.Android){
			// With the defaults this sends Period=1, ZQC empty, FFID empty, KEMU=科目三, PlaceName
			// empty, CX=C1 and Orderby=1. Period carries the raw code, and KEMU carries the
			// display text. All three platform branches build the same string.
			url = StaticValue.HttpHead + "MobileWP.asmx/ZhongQianSrch?Period=" + shijianduan + "&ZQC=" + shijianchaWS + "&FFID=" + fensuoWS + "&KEMU=" + kemuCN + "&PlaceName=" + kaochangWS + "&CX=" + chexingWS + "&Orderby=" + paixuWS;
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			url = StaticValue.HttpHead + "MobileWP.asmx/ZhongQianSrch?Period=" + shijianduan + "&ZQC=" + shijianchaWS + "&FFID=" + fensuoWS + "&KEMU=" + kemuCN + "&PlaceName=" + kaochangWS + "&CX=" + chexingWS + "&Orderby=" + paixuWS;
		}else {
			url = StaticValue.HttpHead + "MobileWP.asmx/ZhongQianSrch?Period=" + shijianduan + "&ZQC=" + shijianchaWS + "&FFID=" + fensuoWS + "&KEMU=" + kemuCN + "&PlaceName=" + kaochangWS + "&CX=" + chexingWS + "&Orderby=" + paixuWS;
		}
		url = MyTool.getUrlEncode(url);
		// Started by name so onButtonFilter and onButtonBack can stop it.
		StartCoroutine("sendHttplv1",url);
	}
	private void onButtonRefleshFilter(){
		// Hide the filter list while loading; sendHttpFilter shows it again on success.
		panel_scorlllv2_filter.SetActive(false);
		
		progress.SetActive(true);
		string url = "";
		if(Application.platform == RuntimePlatform.Android){
			// FFID and KEMU are left empty, and analysisJsonList groups the whole response by
			// subject and branch locally.
			url = StaticValue.HttpHead + "MobileWP.asmx/GetExamPlaceList?FFID=&KEMU=";
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){
			url = StaticValue.HttpHead + "MobileWP.asmx/GetExamPlaceList?FFID=&KEMU=";
		}else {
			url = StaticValue.HttpHead + "MobileWP.asmx/GetExamPlaceList?FFID=&KEMU=";
		}
		url = MyTool.getUrlEncode(url);
		StartCoroutine("sendHttpFilter",url);
	}
	
	/// <summary>
	/// Rebuilds the options of array[4] from newKaochang, keeping option "1" and naming new ones
	/// "2", "3", ... in list order, so the entry at index j becomes option j+2. isReflesh resets
	/// the selection to option "1".
	/// </summary>
	private void onChangeKaochang(string[] newKaochang,bool isReflesh){
		bool isWanjia = false;
		int count = 1;
		// Move the marker onto the row itself first so it is not destroyed along with the option
		// it hangs on.
		arrows[4].transform.parent = array[4].transform;
		arrows[4].transform.localPosition = new Vector3(0,0,0);
		// Option "1" away from y 0 means the dropdown is currently expanded.
		if(array[4].transform.FindChild("1").transform.localPosition.y.Equals(0)){
			isWanjia = false;
		}else{
			isWanjia = true;
		}
		
		// count starts at 1 for option "1" and ends as the number of options before the rebuild;
		// options 1, 2 and 3 give count 3.
		int count2 = 2;
		while(true){
			Transform b = array[4].transform.FindChild(count2.ToString());
			if(b!=null){
				count++;
				Destroy(b.gameObject);
			}else{
				break;	
			}
			count2++;
		}
		
		if(newKaochang!=null && newKaochang.Length >0){
			for(int j = 1;j<=newKaochang.Length;j++){
				GameObject tileInstantiatefilter = (GameObject)GameObject.Instantiate(xInstantiate);
				tileInstantiatefilter.name = (j + 1).ToString();
				tileInstantiatefilter.transform.parent = array[4].transform;
				// New options start at y 0, collapsed, and option "1" is collapsed below as well.
				tileInstantiatefilter.transform.localPosition = new Vector3(0,0,0);
				tileInstantiatefilter.transform.localScale = new Vector3(1,1,1);
				tileInstantiatefilter.transform.FindChild("name").GetComponent<TextMesh>().text = newKaochang[j-1];
				tileInstantiatefilter.gameObject.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonFilterSelect;
				
			}
		}
			
		if(isReflesh){
			array[4].transform.FindChild("name").GetComponent<TextMesh>().text = "全部";
			kaochang = "1";
			kaochangCN = "全部";
			arrows[4].transform.parent = array[4].transform.FindChild("1").transform;
			arrows[4].transform.localPosition =  new Vector3(2.27f,-tileHeightlv2/2,0);
		}
			
		array[4].transform.FindChild("1").gameObject.transform.localPosition = new Vector3(0,0,0);
				
		// Undo an open expansion: with count 3, the content shrinks by 3 × 0.74 = 2.22, and
		// array[5] onward move up by 2.22.
		if(isWanjia){
			panel_scorlllv2_filter.GetComponent<tk2dUIScrollableArea>().ContentLength -= count*tileHeightlv2;
			for(int j = 6;j<=array.Length;j++){
				array[j-1].transform.DOLocalMoveY(tileHeightlv2*count,0.1f).SetRelative();
			}	
		}
		
	}
	/// <summary>
	/// A code outside the listed cases leaves the previous values in place. fensuo codes run one
	/// above their query value, so code "2" sends FFID 1; kemu has no separate query value, so its
	/// display text is sent as KEMU.
	/// </summary>
	private void onChangeAll(){
		//考试科目
		if(kemu.Equals("1")){
			kemuCN="科目一";
		}else if(kemu.Equals("2")){
			kemuCN="科目二";
		}else if(kemu.Equals("3")){
			kemuCN="科目三";
		}else if(kemu.Equals("4")){
			kemuCN="科目四";
		}
		//时间段
		if(shijianduan.Equals("1")){
			shijianduanCN="近7天";
		}else if(shijianduan.Equals("2")){
			shijianduanCN="近15天";
		}else if(shijianduan.Equals("3")){
			shijianduanCN="近30天";
		}else if(shijianduan.Equals("4")){
			shijianduanCN="上周";
		}else if(shijianduan.Equals("5")){
			shijianduanCN="本周";
		}else if(shijianduan.Equals("6")){
			shijianduanCN="下周";
		}else if(shijianduan.Equals("7")){
			shijianduanCN="上月";
		}else if(shijianduan.Equals("8")){
			shijianduanCN="本月";
		}
		//中签约
		if(shijiancha.Equals("1")){
			shijianchaCN="全部";
			shijianchaWS="";
		}else if(shijiancha.Equals("2")){
			shijianchaCN="3天";
			shijianchaWS="3";
		}else if(shijiancha.Equals("3")){
			shijianchaCN="7天";
			shijianchaWS="7";
		}else if(shijiancha.Equals("4")){
			shijianchaCN="15天";
			shijianchaWS="15";
		}else if(shijiancha.Equals("5")){
			shijianchaCN="20天";
			shijianchaWS="20";
		}else if(shijiancha.Equals("6")){
			shijianchaCN="30天";
			shijianchaWS="30";
		}
		//分所
		if(fensuo.Equals("1")){
			fensuoCN="全部";
			fensuoWS="";
		}else if(fensuo.Equals("2")){
			fensuoCN="津东分所";
			fensuoWS="1";
		}else if(fensuo.Equals("3")){
			fensuoCN="津南分所";
			fensuoWS="2";
		}else if(fensuo.Equals("4")){
			fensuoCN="津西分所";
			fensuoWS="3";
		}else if(fensuo.Equals("5")){
			fensuoCN="津北分所";
			fensuoWS="4";
		}else if(fensuo.Equals("6")){
			fensuoCN="滨海分所";
			fensuoWS="5";
		}else if(fensuo.Equals("7")){
			fensuoCN="市所";
			fensuoWS="6";
		}
		//车型
		if(chexing.Equals("1")){
			chexingCN="全部";
			chexingWS="";
		}else if(chexing.Equals("2")){
			chexingCN="A1";
			chexingWS=chexingCN;
		}else if(chexing.Equals("3")){
			chexingCN="A2";
			chexingWS=chexingCN;
		}else if(chexing.Equals("4")){
			chexingCN="A3";
			chexingWS=chexingCN;
		}else if(chexing.Equals("5")){
			chexingCN="B1";
			chexingWS=chexingCN;
		}else if(chexing.Equals("6")){
			chexingCN="B2";
			chexingWS=chexingCN;
		}else if(chexing.Equals("7")){
			chexingCN="C1";
			chexingWS=chexingCN;
		}else if(chexing.Equals("8")){
			chexingCN="C2";
			chexingWS=chexingCN;
		}else if(chexing.Equals("9")){
			chexingCN="C3";
			chexingWS=chexingCN;
		}
		//排序
		if(paixu.Equals("1")){
			paixuCN="按中签时间差排序";
			paixuWS="1";
		}else{
			paixuCN="按考场排序";
			paixuWS="0";
		}
		//考场
		if(kaochang.Equals("1")){
			kaochangWS="";
		}else{
			kaochangWS=kaochangCN;
		}
	}
	
	/// <summary>
	/// Waits for the request, then routes it: a transport error goes to onError, a converted body
	/// of "error" or one starting with "1" shows a toast, and anything else goes to analysisJson.
	/// </summary>
	IEnumerator  sendHttplv1(string url){
		WWW www = new WWW(url);
		while(!www.isDone){
			yield return www;
		}
		if(www.error!=null){
			onError(www.error);
		}else{
			// Old tiles are removed before the body is checked, so the error and no-match
			// responses also leave the list empty.
			clearData();
			string json = MyTool.getJsonStringFromXml(www.text);
			if(json.Equals("error")){
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
			}
			else if(json.StartsWith("1")){
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("无符合条件的中签信息", ToastGravity.ToastGravityBottom);
			}else{
				analysisJson(json);
			}
		}
	}
	/// <summary>
	/// Same flow as sendHttplv1, but for the place list; success fills list and shows the filter
	/// list.
	/// </summary>
	IEnumerator  sendHttpFilter(string url){
		WWW www = new WWW(url);
		while(!www.isDone){
			yield return www;
		}
		if(www.error!=null){
			onError(www.error);
		}else{
			string json = MyTool.getJsonStringFromXml(www.text);
			if(json.Equals("error")){
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
			}
			else if(json.StartsWith("1")){
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("无符合条件", ToastGravity.ToastGravityBottom);
			}else{
				analysisJsonList(json);
				panel_scorlllv2_filter.SetActive(true);
			}
		}
	}
	
	private void onError(string error){
		Debug.Log(error);
		GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
		progress.SetActive(false);
	}
	/// <summary>
	/// Clears only at level 1; onButtonBack sets upLvNum to 1 before calling it, otherwise nothing
	/// would be removed.
	/// </summary>
	private void clearData(){
		if(upLvNum == 1){
			for(int i = 0;i<=tileListlv1.Count-1;i++){
				tileListlv1[i].GetComponent<tk2dUIItem>().OnDownUIItem -= onButtonInfoDown;
				Destroy(tileListlv1[i]);
			}
			tileListlv1.Clear();
		}
	}
	
	private void analysisJson(string str){
		// Wrap the top-level array under a "data" key so it can be read through a JSON object.
		string jsonStr = "{\"data\":" + str + "}";
		MyJson.JsonNode_Object jsonObject = (MyJson.Parse(jsonStr) as MyJson.JsonNode_Object);
		IList<MyJson.IJsonNode> arrayList =jsonObject["data"].AsList();
		
		// Results that arrive while the filter page is active are dropped.
		if(upLvNum == 1){
			tileNumlv1 = arrayList.Count;
			for(int i = 1;i<=tileNumlv1;++i){
				GameObject tileInstantiate = (GameObject)GameObject.Instantiate(tileInstantiatelv1);

				tileListlv1.Add(tileInstantiate);
				
				tileInstantiate.transform.parent = contentlv1.transform;
				// Tile centres step down by 4.34 from half a tile below titleDownPosY: tile 1 at
				// 3.278 − 2.17 = 1.108, tile 2 at -3.232.
				tileInstantiate.transform.localPosition = new Vector3(0,titleDownPosY-tileHeightlv1/2 - (i-1)*tileHeightlv1,0);
				tileInstantiate.transform.localScale = new Vector3(1,1,1);
				
				IDictionary<string, MyJson.IJsonNode> elementObj = arrayList[i-1].asDict();
				
				
				string eleName = "";
				eleName="ZQC";
				setElement(tileInstantiate,eleName,elementObj[eleName].ToString()+"天");

				eleName="ExamPlace";
				setElement(tileInstantiate,eleName,elementObj[eleName].ToString());
				eleName="ExamDate";
				setElement(tileInstantiate,eleName,elementObj[eleName].ToString());
				
				eleName="ZHSJ";
				setElement(tileInstantiate,eleName,elementObj[eleName].ToString());
				eleName="CC";
				setElement(tileInstantiate,eleName,elementObj[eleName].ToString());
				eleName="CX";
				setElement(tileInstantiate,eleName,elementObj[eleName].ToString());
				eleName="PTYYRS";
				setElement(tileInstantiate,eleName,elementObj[eleName].ToString());
				eleName="PTJHRS";
				setElement(tileInstantiate,eleName,elementObj[eleName].ToString());


				// Both counts must parse as integers, since int.Parse throws otherwise. When the
				// first is at least the second, e.g. 30 and 30, the tile gets the pink tint and
				// its renderer is switched on.
				int a = int.Parse(elementObj["PTYYRS"].ToString());
				int b = int.Parse(elementObj["PTJHRS"].ToString());
				
				if(a >= b){
					tileInstantiate.GetComponent<tk2dSlicedSprite>().color = new Color(1,0.84705883f,0.8666667f);
					tileInstantiate.GetComponent<MeshRenderer>().enabled = true;
				}
				
				elementObj = null;
			}
			
			arrayList.Clear();
			arrayList = null;
			jsonObject.Clear();
			jsonObject = null;
			
			// Reset the content to the top and size the scroll area; content length is tile count
			// × 4.34, so 5 tiles give 21.7.
			contentlv1.transform.localPosition = Vector3.zero;
			float visibleAreaHeight = 0;
			if(UIadaptation.getXY().x <= UIadaptation.getXY().y)
			{
				visibleAreaHeight = contentlv1.transform.TransformPoint(new Vector3(0,titleDownPosY,0)).y - (-4.8f);
				visibleAreaHeight /= UIadaptation.getXY().x;
			}else{
				visibleAreaHeight = contentlv1.transform.TransformPoint(new Vector3(0,titleDownPosY,0)).y - (-9.6f * UIadaptation.getXY().y/2);
			}
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = visibleAreaHeight;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv1 * tileHeightlv1;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = visibleAreaHeight;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
			
			progress.SetActive(false);
			// Once onButtonClose has destroyed tip, Unity's null check makes this skip it.
			if(tip!=null){
				tip.SetActive(true);
			}
		}
		
	}
	
	/// <summary>
	/// Groups places into list, then rebuilds the options of array[4] for the current kemu and
	/// fensuo, keeping a restored place if it is still offered.
	/// </summary>
	private void analysisJsonList(string str){
		string jsonStr = "{\"data\":" + str + "}";
		MyJson.JsonNode_Object jsonObject = (MyJson.Parse(jsonStr) as MyJson.JsonNode_Object);
		IList<MyJson.IJsonNode> arrayList =jsonObject["data"].AsList();
		for(int i = 1;i<=arrayList.Count;++i){
			IDictionary<string, MyJson.IJsonNode> elementObj = arrayList[i-1].asDict();
			// This local shadows the kemu field inside the loop and holds the record's subject
			// text; after the loop, kemu is the field again.
			string kemu = elementObj["KEMU"].ToString();
			string code1 = string.Empty;
			string code2 = string.Empty;
			// FSID + 1 lines up with the fensuo codes, where "1" means all branches: a record with
			// 科目二 and FSID 3 is stored under "2_4" and also under "2_1".
			string code3 = (int.Parse(elementObj["FSID"].ToString()) + 1).ToString();
			if(kemu.Equals("科目一")){
				code1 = "1" +"_"+ code3; 
				code2 = "1_1";
			}else if(kemu.Equals("科目二")){
				code1 = "2" +"_"+ code3;
				code2 = "2_1";
			}else if(kemu.Equals("科目三")){
				code1 = "3" +"_"+ code3;
				code2 = "3_1";
			}else if(kemu.Equals("科目四")){
				code1 = "4" +"_"+ code3;
				code2 = "4_1";
			}
			// Places are appended in arrival order, and a name that arrives twice is kept twice.
			if(list.ContainsKey(code1)){
				List<string> temp = list[code1];
				temp.Add(elementObj["ExamPlace"].ToString());
			}else{
				List<string> temp = new List<string>();
				temp.Add(elementObj["ExamPlace"].ToString());
				list.Add(code1,temp);
			}
			if(list.ContainsKey(code2)){
				List<string> temp = list[code2];
				temp.Add(elementObj["ExamPlace"].ToString());
			}else{
				List<string> temp = new List<string>();
				temp.Add(elementObj["ExamPlace"].ToString());
				list.Add(code2,temp);
			}
			elementObj = null;
		}
		
		
		
		
		arrayList.Clear();
		arrayList = null;
		jsonObject.Clear();
		jsonObject = null;
		
		progress.SetActive(false);
		// The key comes from the field codes; kemu "3" with fensuo "1" reads "3_1".
		if(list.ContainsKey(kemu + "_" + fensuo)){
			if(list[kemu + "_" + fensuo].Contains(kaochangCN)){
				// Option names start at "2" for list index 0, hence jj + 2.
				int jj = list[kemu + "_" + fensuo].IndexOf(kaochangCN);
				onChangeKaochang(list[kemu + "_" + fensuo].ToArray(),false);
				arrows[4].transform.parent = array[4].transform.Find((jj + 2).ToString());
				arrows[4].transform.localPosition =  new Vector3(2.27f,-tileHeightlv2/2,0);
				array[4].transform.Find("name").GetComponent<TextMesh>().text = kaochangCN;
			}else{
				onChangeKaochang(list[kemu + "_" + fensuo].ToArray(),true);
			}
		}else{
			// No places for this pair, so remove all options but "1" and reset to it.
			onChangeKaochang(null,true);
		}
		
	}
	
	
	//设置参数
	private void setElement(GameObject tile,string eleName,string content){
		tile.transform.FindChild(eleName).GetComponent<TextMesh>().text = content;

		if(eleName.Equals("ZQC")){

			Transform textTransform = tile.transform.FindChild(eleName);
			float textsize = textTransform.GetComponent<TextMesh>().renderer.bounds.size.x/UIadaptation.getXY().x;
			tile.transform.FindChild("ZQCbg").GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(60 + textsize*100,46f);

		}else if(eleName.Equals("ExamPlace")){

			Transform textTransform = tile.transform.FindChild(eleName);
			float textsize = textTransform.GetComponent<TextMesh>().renderer.bounds.size.x/UIadaptation.getXY().x;
			tile.transform.FindChild("ExamPlacebg").GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(60 + textsize*100,46f);
		}
	}
	
	//滑动处理
	private void onScroll(){
		isScroll = true;
	}
	//按钮按下
	private void onButtonInfoDown(tk2dUIItem source){
		isScroll = false;
	}
	//关闭提示
	private void onButtonClose(){
		// Only at level 1: the scroll panel moves up 0.5, the tip is destroyed when that finishes,
		// and the visible area and scroll bar grow by the same 0.5 to fill the space.
		if(upLvNum == 1){
			panel_scorlllv1.transform.DOLocalMoveY(0.5f,0.1f).SetRelative().OnComplete(delegate(){
				Destroy(tip);
			});
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength+=(0.5f);
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength+=(0.5f);
		}
	}
	//筛选
	private void onButtonFilterSelect(tk2dUIItem source){
		// source is an option whose parent must be one of the rows in array.
		string buttonName = source.name;
		string buttonCN = source.transform.Find("name").GetComponent<TextMesh>().text;
		int tileNum = 0;
		bool isLocate = false;
		// Find the row by the option's parent and store the option's name as that filter's code;
		// kaochang also keeps the option text, since its query value is that text.
		for(int i =1;i<= array.Length;i++){
			if(array[i-1].Equals(source.gameObject.transform.parent.gameObject)){
				tileNum = i;
				if(array[i-1].name.Equals("shijianduan")){
					shijianduan = source.gameObject.name;
				}else if(array[i-1].name.Equals("shijiancha")){
					shijiancha = source.gameObject.name;
				}else if(array[i-1].name.Equals("fensuo")){
					// A change of fensuo or kemu changes which places apply, so array[4] is
					// rebuilt below.
					isLocate = true;
					fensuo = source.gameObject.name;
				}else if(array[i-1].name.Equals("kemu")){
					isLocate = true;
					kemu = source.gameObject.name;
				}else if(array[i-1].name.Equals("kaochang")){
					kaochang = source.gameObject.name;
					kaochangCN = buttonCN;
				}else if(array[i-1].name.Equals("chexing")){
					chexing = source.gameObject.name;
				}else if(array[i-1].name.Equals("paixu")){
					paixu = source.gameObject.name;
				}
				break;
			}
		}
		// tileNum is 1-based, hence the -1.
		if(array[tileNum-1].gameObject.name.Equals("shijiancha")){
			array[tileNum-1].transform.FindChild("name").GetComponent<TextMesh>().text = "小于等于" + buttonCN;
		}else{
			array[tileNum-1].transform.FindChild("name").GetComponent<TextMesh>().text = buttonCN;
		}
		
		// Move that row's check marker onto the chosen option.
		arrows[tileNum-1].transform.parent = source.transform;
		arrows[tileNum-1].transform.localPosition =  new Vector3(2.27f,-tileHeightlv2/2,0);
		
		if(isLocate){
			if(list.ContainsKey(kemu + "_" + fensuo)){
				// The rebuild resets the place choice to option "1".
				onChangeKaochang(list[kemu + "_" + fensuo].ToArray(),true);
			}else{
				onChangeKaochang(null,true);
			}
		}
		// Recompute display and query values from the new codes.
		onChangeAll();
	}
	
	/// <summary>
	/// Toggles the clicked row's dropdown, shifting every later row and the scroll content by the
	/// option count × 0.74.
	/// </summary>
	private void onButtonFilterArrow(tk2dUIItem source){
		string buttonName = source.name;
		bool isXiala = false;
		bool isAdd = false;
		int gaodu = 0;
		for(int i =1;i<= array.Length;i++){
			if(array[i-1].Equals(source.gameObject.transform.parent.gameObject)){
				isXiala = true;
				// Option "1" at y 0 means collapsed, so this click expands; the row's button is
				// flipped vertically while the row is expanded.
				if(array[i-1].transform.FindChild("1").transform.localPosition.y.Equals(0)){
					isAdd = false;
					source.transform.localScale = new Vector3(1,-1,1);
				}else{
					isAdd = true;
					source.transform.localScale = new Vector3(1,1,1);
				}
				int count = 1;
				while(true){
					Transform a = array[i-1].transform.FindChild(count.ToString());
					if(a!=null){
						gaodu++;
						if(!isAdd){
							// Expanding drops option k to -0.74 × k, so option 1 sits one row
							// below the header; collapsing returns every option to 0.
							a.DOLocalMoveY(-tileHeightlv2*count,0.1f);
						}else{
							a.DOLocalMoveY(0,0.1f);
						}
					}else{
						break;
					}
					count++;
				}	
			}else if(isXiala){
				if(!isAdd){
					array[i-1].transform.DOLocalMoveY(-tileHeightlv2 * (gaodu),0.1f).SetRelative();
				}else{
					array[i-1].transform.DOLocalMoveY(tileHeightlv2 * (gaodu),0.1f).SetRelative();
				}
				
			}
		}
		// Content length changes by the same amount so the scroll range matches.
		if(!isAdd){
			panel_scorlllv2_filter.GetComponent<tk2dUIScrollableArea>().ContentLength += (gaodu * tileHeightlv2);
		}else{
			panel_scorlllv2_filter.GetComponent<tk2dUIScrollableArea>().ContentLength -= (gaodu * tileHeightlv2);
		}
	}
	
	/// <summary>
	/// At level 1 this closes the panel; at level 2 it confirms the filters, saves them and reloads
	/// the results.
	/// </summary>
	private void onButtonBack(){
		LockScreen.getInstance().lockAll();
		if(upLvNum == 1){
			StopCoroutine("sendHttplv1");
			
			// Hand key input back and destroy the panel only after it has slid off to x 6.4.
			transform.DOLocalMoveX(6.4f,0.15f).OnComplete(delegate(){
				LockScreen.getInstance().unlockAll();
				keyMonitor.getInstance().CurrentReceiver = saveKeyGo;
				Destroy(gameObject);
			});
		}else if(upLvNum == 2){
			buttonBack.transform.Find("text").GetComponent<TextMesh>().text = "返回";
			title.GetComponent<TextMesh>().text = "预约中签助手";
			// Saved under playerPrefsName keys, which initFilter reads back.
			PlayerPrefs.SetString(playerPrefsName + "shijianduan", shijianduan);
			PlayerPrefs.SetString(playerPrefsName + "shijiancha", shijiancha);
			PlayerPrefs.SetString(playerPrefsName + "fensuo", fensuo);
			PlayerPrefs.SetString(playerPrefsName + "kemu", kemu);
			PlayerPrefs.SetString(playerPrefsName + "kaochang", kaochang);
			// The place text is URL-escaped for storage and unescaped on load.
			string kaochangCNtemp = WWW.EscapeURL(kaochangCN);
			PlayerPrefs.SetString(playerPrefsName + "kaochangCN", kaochangCNtemp);
			PlayerPrefs.SetString(playerPrefsName + "chexing", chexing);
			PlayerPrefs.SetString(playerPrefsName + "paixu", paixu);
			onChangeAll();
			buttonFilter.SetActive(true);
			progress.SetActive(false);
			// If the place list had not arrived yet, list stays empty and the next onButtonFilter
			// fetches it again.
			StopCoroutine("sendHttpFilter");
			upL2_filter.transform.DOLocalMoveX(6.4f,0.15f).OnComplete(delegate(){
				LockScreen.getInstance().unlockAll();
				// upLvNum must be 1 before clearData and the results request, because clearData
				// and analysisJson only act at level 1.
				upLvNum = 1;
				clearData();
				onButtonRefleshlv1();
			});
		}
	}
}
