/*
 * Shows a business-statistics panel that fetches exam pass summaries for a chosen period and lays
 * them out as a scrollable list of tiles. Start sizes the top bar, takes over key input, restores
 * the saved period and slides the panel in, and the first fetch runs as a named coroutine once the
 * slide ends. upLvNum holds the mode: 1 is the list, 2 is the period picker slid in over it. Back
 * (or A/Escape) closes the panel in mode 1; in mode 2 it saves the period and returns to the list
 * with a fresh fetch.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class PanelButtonR4 : MonoBehaviour
{
    public GameObject progress;
    public GameObject title;
    public GameObject buttonFilter;
    public GameObject buttonBack;
	
	public GameObject tileInstantiatelv1;
	public GameObject contentlv1;
	
	public GameObject contentlv2;
	
	public GameObject upL1;
	public GameObject upL2;
	
	public GameObject panel_scorlllv1;
	public GameObject panel_scorlllv2;
	public GameObject titleUP;
	
	/// <summary>
	/// Tiles made by the last parse; clearData destroys and empties them before the next one.
	/// </summary>
	private List<GameObject> tileListlv1=new List<GameObject>();	
	
	/// <summary>
	/// Tile rows in the last response, used for the scroll content length.
	/// </summary>
	private int tileNumlv1=0;
	
	/// <summary>
	/// Spacing of list tiles and of picker buttons, in content units.
	/// </summary>
	private float tileHeightlv1=1.55f;
	private float tileHeightlv2=0.8f;
	
	/// <summary>
	/// Top edge y of the tile list, and of the visible area, in content space.
	/// </summary>
	private float titleDownPosY=1.68f;
	private float titleDownPosYLv2=3.778f;
	
	
	/// <summary>
	/// 1 while the list is shown, 2 while the period picker is open; back, clearData and
	/// analysisJson act on it.
	/// </summary>
	private int upLvNum=1;
	
	/// <summary>
	/// Previous key receiver, handed back when the panel closes.
	/// </summary>
	private GameObject saveKeyGo;
	
	
	/// <summary>
	/// Period code "1" to "6", as stored in PlayerPrefs and as named by the picker buttons; timeCN
	/// is its label.
	/// </summary>
	private string time="";
	private string timeCN="";
	public GameObject arrowTime;
	
	
	
	void Start()
    {
		UIAdjustment();
		// initFilter must set time before init, whose slide-in callback reads it for the first
		// fetch.
		setCurrentKeyGO();
		initFilter();
		init();
	}
	
	void UIAdjustment(){			
		if(UIadaptation.getXY().x<=UIadaptation.getXY().y){
			upL1.transform.localScale=new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1);
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera=Camera.main.camera;
			upL2.transform.localScale=new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1);
		}
		else{
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera=Camera.main.camera;
		}
	}
	
	private void setCurrentKeyGO(){
		saveKeyGo=keyMonitor.getInstance().CurrentReceiver;
		keyMonitor.getInstance().CurrentReceiver=this.gameObject;
	}
	
	private void onKeyCode(KeyCode kc){
		if(kc==KeyCode.A||kc==KeyCode.Escape){
			onButtonBack();
		}
	}
	
	private void init()
	{
		title.GetComponent<TextMesh>().text="经营数据统计";
		 
		// Slides in over 0.15 s, and the fetch and spinner start only once it arrives. upL2 is
		// parked at x 6.4, the spot the picker slides back to.
		transform.DOLocalMoveX(0f, 0.15f).OnComplete(() =>
		{
			LockScreen.getInstance().unlockAll();
			upL2.transform.localPosition=new Vector3(6.4f,upL1.transform.localPosition.y,-2);
			onButtonRefleshlv1();
			// FastBeyond360 with -1 loops spins the icon endlessly, so the rest of the code only
			// has to show or hide progress.
			progress.transform.FindChild("progress").DOLocalRotate(new Vector3(0f,0f,-360f),1f,RotateMode.FastBeyond360).SetLoops(-1);
		});
		
		// The six picker buttons are found by child name, which must match the period codes.
		contentlv2.transform.Find("1").GetComponent<tk2dUIItem>().OnClickUIItem+=onButtonTime;
		contentlv2.transform.Find("2").GetComponent<tk2dUIItem>().OnClickUIItem+=onButtonTime;
		contentlv2.transform.Find("3").GetComponent<tk2dUIItem>().OnClickUIItem+=onButtonTime;
		contentlv2.transform.Find("4").GetComponent<tk2dUIItem>().OnClickUIItem+=onButtonTime;
		contentlv2.transform.Find("5").GetComponent<tk2dUIItem>().OnClickUIItem+=onButtonTime;
		contentlv2.transform.Find("6").GetComponent<tk2dUIItem>().OnClickUIItem+=onButtonTime;
		
		// Visible length is the world-y gap from the top edge point down to a fixed lower bound;
		// in portrait it is also divided by the x ratio.
		float viewArea=0f;
		if(UIadaptation.getXY().x<=UIadaptation.getXY().y){
			viewArea=contentlv2.transform.TransformPoint(new Vector3(0,titleDownPosYLv2,0)).y-(-4.8f);
			viewArea=viewArea*(1/UIadaptation.getXY().x);
		}
		else{
			viewArea=contentlv2.transform.TransformPoint(new Vector3(0,titleDownPosYLv2,0)).y-(-9.6f*UIadaptation.getXY().y/2);
		}
	
		panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength=viewArea;
        // Six buttons at 0.8 each give a content length of 4.8.
        panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().ContentLength=6*tileHeightlv2;
		panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength=viewArea;
		panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
	}
	
	private void initFilter(){
		// Falls back to "1" when nothing is saved; a code outside 1 to 6 leaves timeCN empty.
		time=PlayerPrefs.GetString("jingyingtongji_time","1");
		if(time.Equals("1")){timeCN="上周";}
		else if(time.Equals("2")){timeCN="本周";}
		else if(time.Equals("3")){timeCN="上月";}
		else if(time.Equals("4")){timeCN="本月";}
		else if(time.Equals("5")){timeCN="近90天";}
		else if(time.Equals("6")){timeCN="本年度";}
		// Reparenting, then setting a fixed local offset, puts the arrow beside the selected
		// button.
		arrowTime.transform.parent=contentlv2.transform.FindChild(time);
		arrowTime.transform.localPosition=new Vector3(2.27f,0,0);
		
		buttonFilter.transform.FindChild("t").GetComponent<TextMesh>().text=timeCN;
	}
	
	
	
	private void onButtonReflesh(){
		// A visible spinner means a fetch is under way, so a second one is refused.
		if(progress.activeSelf){return;}
		progress.SetActive(true);
		if(upLvNum==1){
			onButtonRefleshlv1();
		}
	}
	
	/// <summary>
	/// Hides the spinner and filter button, stops any fetch in flight and locks input until the
	/// picker has slid in; only then does the mode become 2.
	/// </summary>
	private void onButtonFilter(){
		progress.SetActive(false);
		buttonFilter.SetActive(false);
		
		LockScreen.getInstance().lockAll();
		// Stopping by name works because the coroutine is started by name.
		StopCoroutine("sendHttplv1");
	
		title.GetComponent<TextMesh>().text="选择时段";
		buttonBack.transform.FindChild("t").GetComponent<TextMesh>().text="确定";
		upL2.transform.DOLocalMoveX(0f, 0.15f).OnComplete(() =>
		{
			LockScreen.getInstance().unlockAll();
			upLvNum=2;
		});
		
	}
	private void onButtonRefleshlv1(){
		progress.SetActive(true);
		
		string gkdwid=Role.GetInstance.Info[Role.GKDWID];
		string dbName=Role.GetInstance.Info[Role.DBName];
		string jlyid=Role.GetInstance.Info[Role.JLYID];
		
		string begin=string.Empty;
		string end=string.Empty;
		// DayOfWeek counts Sunday as 0; mapping it to 7 makes Monday day 1. On a Wednesday (3),
		// last week runs from 9 days back (Monday) to 3 days back (Sunday).
		int dayOfWeek=(int)DateTime.Now.DayOfWeek;
		dayOfWeek=dayOfWeek==0?7:dayOfWeek;
		
		if(time.Equals("1"))
		{
			begin=DateTime.Now.AddDays(1-dayOfWeek-7).ToString("yyyy-MM-dd");
			end=DateTime.Now.AddDays(-dayOfWeek).ToString("yyyy-MM-dd");
		}
		else if(time.Equals("2")){
			begin=DateTime.Now.AddDays(1-dayOfWeek).ToString("yyyy-MM-dd");
			end=DateTime.Now.ToString("yyyy-MM-dd");
		}
		else if(time.Equals("3")){
			// AddDays(1-Day) lands on the 1st of this month. On the 15th: back 14 days to the 1st,
			// then one month back for begin; end is the day before the 1st, the last day of last
			// month.
			begin=DateTime.Now.AddDays(1-DateTime.Now.Day).AddMonths(-1).ToString("yyyy-MM-dd");
			end=DateTime.Now.AddDays(1-DateTime.Now.Day).AddDays(-1).ToString("yyyy-MM-dd");
		}
		else if(time.Equals("4")){
			begin=DateTime.Now.AddDays(1-DateTime.Now.Day).ToString("yyyy-MM-dd");
			end=DateTime.Now.ToString("yyyy-MM-dd");
		}
		else if(time.Equals("5")){
			// 89 days back plus today makes 90 days inclusive.
			begin=DateTime.Now.AddDays(-89).ToString("yyyy-MM-dd");
			end=DateTime.Now.ToString("yyyy-MM-dd");
		}
		else if(time.Equals("6")){
			DateTime dt=new DateTime(DateTime.Now.Year,1,1);
			begin=dt.ToString("yyyy-MM-dd");
			end=DateTime.Now.ToString("yyyy-MM-dd");
		}
		
		// The endpoint and its key parameter follow the app type, and the three platform branches
		// build the same URLs. Any other app type leaves url empty.
		string url = string.Empty;
		
		if(Application.platform==RuntimePlatform.Android)
		{
			if(StaticValue.apkType==APK_TYPE.DRIVING_TRAINING)
			{
				url = StaticValue.HttpHead+"MobileWP.asmx/Get_ExamInfo_Summary_FOR_GKDW?"+"sGKDW="+gkdwid+"&sDBName="+dbName+
		"&begin="+begin+"&end="+end;
		}
			else if(StaticValue.apkType==APK_TYPE.JIAO_LIAN_YUAN)
			{
				url = StaticValue.HttpHead+"MobileWP.asmx/Get_ExamInfo_Summary_FOR_JLY?"+"sJLY="+jlyid+"&sDBName="+dbName+
		"&begin="+begin+"&end="+end;
				}else if(StaticValue.apkType==APK_TYPE.FEN_XIAO_XIAO_ZHANG
				||StaticValue.apkType==APK_TYPE.ZONG_XIAO_XIAO_ZHANG)
			{
				url = StaticValue.HttpHead+"MobileWP.asmx/Get_ExamInfo_Summary_FOR_School?"+"sDBName="+dbName+
		"&begin="+begin+"&end="+end;
			}}
		else if(Application.platform==RuntimePlatform.IPhonePlayer)
		{
			if(StaticValue.apkType==APK_TYPE.DRIVING_TRAINING)
			{
				url = StaticValue.HttpHead+"MobileWP.asmx/Get_ExamInfo_Summary_FOR_GKDW?"+"sGKDW="+gkdwid+"&sDBName="+dbName+
		"&begin="+begin+"&end="+end;
				}
			else if(StaticValue.apkType==APK_TYPE.JIAO_LIAN_YUAN)
			{
				url = StaticValue.HttpHead+"MobileWP.asmx/Get_ExamInfo_Summary_FOR_JLY?"+"sJLY="+jlyid+"&sDBName="+dbName+
		"&begin="+begin+"&end="+end;
			}else if(StaticValue.apkType==APK_TYPE.FEN_XIAO_XIAO_ZHANG
				||StaticValue.apkType==APK_TYPE.ZONG_XIAO_XIAO_ZHANG)
			{
				url = StaticValue.HttpHead+"MobileWP.asmx/Get_ExamInfo_Summary_FOR_School?"+"sDBName="+dbName+
		"&begin="+begin+"&end="+end;
			}
		}
		else
		{
			if(StaticValue.apkType==APK_TYPE.DRIVING_TRAINING)
			{
				url = StaticValue.HttpHead+"MobileWP.asmx/Get_ExamInfo_Summary_FOR_GKDW?"+"sGKDW="+gkdwid+"&sDBName="+dbName+
		"&begin="+begin+"&end="+end;
			}
			else if(StaticValue.apkType==APK_TYPE.JIAO_LIAN_YUAN)
			{
				url = StaticValue.HttpHead+"MobileWP.asmx/Get_ExamInfo_Summary_FOR_JLY?"+"sJLY="+jlyid+"&sDBName="+dbName+
		"&begin="+begin+"&end="+end;
			}else if(StaticValue.apkType==APK_TYPE.FEN_XIAO_XIAO_ZHANG
				||StaticValue.apkType==APK_TYPE.ZONG_XIAO_XIAO_ZHANG)
			{
				url = StaticValue.HttpHead+"MobileWP.asmx/Get_ExamInfo_Summary_FOR_School?"+"sDBName="+dbName+
		"&begin="+begin+"&end="+end;
			}
		}
		url=MyTool.getUrlEncode(url);
		// Started by name so that StopCoroutine("sendHttplv1") can cancel it.
		StartCoroutine("sendHttplv1",url);
	}
	
	IEnumerator sendHttplv1(string url){
        var www = new WWW(url);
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
			// Old tiles are cleared before the reply is judged, so an error or empty reply leaves
			// the list empty.
			clearData();
			string json=MyTool.getJsonStringFromXml(www.text);
			if(json.Equals("error")){
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误",ToastGravity.ToastGravityBottom);
			}
			else if(json.StartsWith("0")){
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("无数据",ToastGravity.ToastGravityBottom);
			}else{
				analysisJson(json);
			}
        }
        
    }
	
	void onError(string error){
		Debug.Log(error);
		GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误",ToastGravity.ToastGravityBottom);
		progress.SetActive(false);
	}
	
	private void clearData(){
		// Only mode 1 clears; in mode 2 nothing happens. The header row stays hidden until a parse
		// succeeds.
		if(upLvNum==1){
			titleUP.SetActive(false);
			for(int i=0;i<=tileListlv1.Count-1;i++)
			{
				Destroy(tileListlv1[i]);
			}
			tileListlv1.Clear();
		}
		
	}
	
	private void analysisJson(string str){
		if(upLvNum==1){
			// Entries are split by ';'. The first three are "name:num" for the header and each
			// later one is "name:all:pass:percent" for a tile, so the parse needs at least three
			// entries.
			string[] tile0=str.Split(new char[]{';'});
			for(int i=1;i<=3;i++)
			{
				setElement(contentlv1.transform.Find("up/t"+i).gameObject,"name",tile0[i-1].Split(new char[]{':'})[0]);
				setElement(contentlv1.transform.Find("up/t"+i).gameObject,"num",tile0[i-1].Split(new char[]{':'})[1]);
			}
			// Rows are the entries after the first three.
			tileNumlv1=tile0.Length-3;
			for(int i=4;i<=tile0.Length;i++)
			{
				string[] ele=tile0[i-1].Split(new char[]{':'});
				GameObject tile=(GameObject)Instantiate(tileInstantiatelv1);
				tileListlv1.Add(tile);
				tile.transform.parent=contentlv1.transform;
				// Tiles stack downward, each centred half a height below its slot: the first at
				// 1.68-0.775 = 0.905, the next at -0.645.
				tile.transform.localPosition=new Vector3(0,titleDownPosY-tileHeightlv1/2-(i-4)*tileHeightlv1,0);
				tile.transform.localScale=new Vector3(1,1,1);
				
				string name=string.Empty;
				
				name="name";
				setElement(tile,name,ele[0]);
				
				name="all";
				setElement(tile,name,ele[1]);

				name="pass";
				setElement(tile,name,ele[2]);

				name="percent";
				// The % becomes a trailing space, which int.Parse accepts: "60%" gives 60, at
				// least 51, so green; "50%" is red.
				string s=ele[3].Replace('%',' ');
				if(int.Parse(s)>=51){
					setElement(tile,name,ele[3],new Color(0f,1f,0f,0.7f));
				}
				else{
					setElement(tile,name,ele[3],new Color(1f,0f,0f,0.7f));
				}
				
				// Icon chosen by subject name; any other name keeps the prefab's sprite.
				if(ele[0].Equals("科目一")){
					tile.transform.FindChild("pic").GetComponent<tk2dSprite>().SetSprite("k1");
				}
				else if(ele[0].Equals("科目二")){
					tile.transform.FindChild("pic").GetComponent<tk2dSprite>().SetSprite("k2");
				}
				else if(ele[0].Equals("科目三")){
					tile.transform.FindChild("pic").GetComponent<tk2dSprite>().SetSprite("k3");
				}
				else if(ele[0].Equals("科目四")){
					tile.transform.FindChild("pic").GetComponent<tk2dSprite>().SetSprite("k4");
				}
			}
			// Resets the content so a new list is shown from the top.
			contentlv1.transform.localPosition=Vector3.zero;
				
			float viewArea=0;
			
			if(UIadaptation.getXY().x<=UIadaptation.getXY().y){
				viewArea=contentlv1.transform.TransformPoint(new Vector3(0,titleDownPosYLv2,0)).y-(-4.8f);
				viewArea=viewArea*(1/UIadaptation.getXY().x);
			}
			else{
				viewArea=contentlv1.transform.TransformPoint(new Vector3(0,titleDownPosYLv2,0)).y-(-9.6f*UIadaptation.getXY().y/2);
			}
			
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength=viewArea;
	        // Rows plus the gap between the two top edges: 4 rows give 4*1.55+3.778-1.68 = 8.298.
	        panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().ContentLength=tileNumlv1*tileHeightlv1+titleDownPosYLv2-titleDownPosY;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength=viewArea;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
			
			progress.SetActive(false);
			titleUP.SetActive(true);
		}
	}
	
	/// <summary>
	/// Sets the text first, then tints the same child.
	/// </summary>
	private void setElement(GameObject tile,string eleName,string content,Color c){
		setElement(tile,eleName,content);
		tile.transform.FindChild(eleName).GetComponent<TextMesh>().color=c;
	}
	private void setElement(GameObject tile,string eleName,string content){
		tile.transform.FindChild(eleName).GetComponent<TextMesh>().text=content;
		
		if(eleName.Equals("num")){
			
			Transform tt= tile.transform.FindChild(eleName);
			// Summary numbers of 6 or more characters are scaled down in proportion to 5/length so
			// they stay the same width; shorter ones keep the full scale. The scale is set from 1
			// each time, as the same text objects take every fetch.
			if(content.Length>=6){
				tt.transform.localScale=new Vector3(5f/content.Length,5f/content.Length,1);
			}else{
				tt.transform.localScale=new Vector3(1,1,1);
			}
		}
	}
	
	private void onButtonTime(tk2dUIItem source){
		// Button names are the period codes. Only the choice and the arrow change here; the choice
		// is saved and fetched when the back (confirm) button is pressed.
		time=source.name;
		if(time.Equals("1")){timeCN="上周";}
		else if(time.Equals("2")){timeCN="本周";}
		else if(time.Equals("3")){timeCN="上月";}
		else if(time.Equals("4")){timeCN="本月";}
		else if(time.Equals("5")){timeCN="近90天";}
		else if(time.Equals("6")){timeCN="本年度";}
		
        arrowTime.transform.parent=source.transform;
		arrowTime.transform.localPosition=new Vector3(2.27f,0,0);
	}
	
	private void onButtonBack(){
		// Input stays locked through the slide; in mode 1 it is unlocked just before the panel is
		// destroyed.
		LockScreen.getInstance().lockAll();
		if(upLvNum==1){
			StopCoroutine("sendHttplv1");
			transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(() =>
			{
				LockScreen.getInstance().unlockAll();
				keyMonitor.getInstance().CurrentReceiver=saveKeyGo;
				Destroy(this.gameObject);
			});
		}
		else if(upLvNum==2){
			// Confirm: the choice is saved so the next opening restores it, the list header comes
			// back, and the picker slides out.
			PlayerPrefs.SetString("jingyingtongji_time",time);
			
			title.GetComponent<TextMesh>().text="经营数据统计";
			buttonFilter.transform.FindChild("t").GetComponent<TextMesh>().text=timeCN;
			buttonBack.transform.FindChild("t").GetComponent<TextMesh>().text="返回";
			title.gameObject.transform.localScale=new Vector3(0.035f,0.035f,1);
			
			buttonFilter.SetActive(true);
			progress.SetActive(false);
			
			upL2.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(() =>
			{
				// Mode returns to 1 before clearData and the refetch, since clearData and
				// analysisJson act only in mode 1.
				upLvNum=1;
				clearData();
				StopCoroutine("sendHttplv1");
				LockScreen.getInstance().unlockAll();
				onButtonRefleshlv1();
			});
		}
	}

}
