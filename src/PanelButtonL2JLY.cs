/*
 * Drives a two-level sliding panel whose data comes from a web service. Level 1 lists items.
 * Tapping one slides in level 2, which fetches detail rows and sorts them into four stacked
 * sections by their "pass" value. Start takes over the key-input receiver, saving the previous
 * one, then slides the panel in and requests level 1. upLvNum records which level is showing, and
 * refresh, clearData, analysisJson and back all branch on it. The progress object's active state
 * serves as the busy flag. Back either slides level 2 out or destroys the whole panel and restores
 * the saved key receiver.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class PanelButtonL2JLY : MonoBehaviour {
	
		/// <summary>
		/// Spinner whose active state doubles as a busy flag: onButtonReflesh and onButtonInfo
		/// return early while it is active, and each request path deactivates it when it ends.
		/// </summary>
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
		
	private List<GameObject> tileListlv1 = new List<GameObject>() ;
	private List<GameObject> tileListlv2 = new List<GameObject>() ;
	/// <summary>
	/// Vertical spacing in content-local units: a level-1 row is 2.7 tall, a level-2 row 0.74, and
	/// each level-2 section header takes 0.5.
	/// </summary>
	private float tileHeightlv1 = 2.7f;
	private float tileHeightlv2 = 0.74f;
	private float colorHeightlv2 = 0.5f;
	/// <summary>
	/// Local Y of the top of both content areas; level-1 rows and the first level-2 section are
	/// laid out downward from here.
	/// </summary>
	private float titleDownPosY=3.778f;
	private int tileNumlv1 = 0;
	private int tileNumlv2 = 0;
	/// <summary>
	/// 1 or 2, the level currently shown. It becomes 2 only when the level-2 slide-in finishes, and
	/// returns to 1 only after the level-2 slide-out finishes.
	/// </summary>
	private int upLvNum=1;
	/// <summary>
	/// Name of the tapped level-1 tile, which analysisJson set from the row's "ID"; it is sent as
	/// sKSJHID in the level-2 request.
	/// </summary>
	private string lv2Code="1";
	/// <summary>
	/// Key receiver that was active before this panel; onButtonBack hands input back to it before
	/// destroying the panel.
	/// </summary>
	private GameObject saveKeyGo;
	/// <summary>
	/// Set by onScroll and cleared on each press down, so a click ends up ignored if a scroll was
	/// reported between press and release.
	/// </summary>
	private bool isScroll=false;
		/// <summary>
		/// The key receiver is swapped before init starts the slide-in, so Escape works during the
		/// animation too.
		/// </summary>
		void Start()
		{
			UIAdjustment();
			setCurrentKeyGO ();
			init();
		
		}
		void Update()
		{
		}
	/// <summary>
	/// getXY().x &lt;= getXY().y selects the first layout, where both headers are scaled uniformly
	/// by getOnly(). The other layout keeps their scale; both anchor upL1 to the main camera.
	/// </summary>
	void UIAdjustment(){
		if(UIadaptation.getXY ().x<=UIadaptation.getXY ().y) {
			upL1.transform.localScale=new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1.0f);
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera=Camera.main.camera;
			upL2.transform.localScale=new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1.0f);
		}else{
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera=Camera.main.camera;
		}
	}
		
	/// <summary>
	/// The previous receiver is read before it is overwritten; reversing these two lines would lose
	/// it.
	/// </summary>
	private void setCurrentKeyGO(){
			saveKeyGo = keyMonitor.getInstance().CurrentReceiver;
			keyMonitor.getInstance().CurrentReceiver = gameObject;
	}
		
	/// <summary>
	/// A and Escape both go to onButtonBack, which closes level 2 or the whole panel depending on
	/// upLvNum.
	/// </summary>
	private void onKeyCode(KeyCode kc){
			if (kc == KeyCode.A || kc == KeyCode.Escape) {
				onButtonBack();				
			}
	}
	
	/// <summary>
	/// Slides the panel to x = 0 over 0.15 s. Only when the tween completes does it unlock the
	/// screen, park upL2 at x = 6.4 beside the view, request level 1 and start the spinner rotating
	/// endlessly.
	/// </summary>
	private void init(){
		transform.DOLocalMoveX(0f, 0.15f).OnComplete(() =>{
			LockScreen.getInstance().unlockAll();
			upL2.transform.localPosition=new Vector3(6.4f,upL1.transform.localPosition.y,-2);
			onButtonRefleshlv1();
			progress.transform.FindChild("progress").DOLocalRotate(new Vector3(0.0f,0.0f,-360.0f),1.0f,RotateMode.FastBeyond360).SetLoops(-1);
		});	

		// These four moves run at once, before the tween finishes, putting each level-2 section at
		// y = 50 so it stays out of view until a level-2 response lays it out.
		contentlv2.transform.FindChild("bujige").transform.localPosition=new Vector3(0,50,0);
		contentlv2.transform.FindChild("quekao").transform.localPosition=new Vector3(0,50,0);
		contentlv2.transform.FindChild("jige").transform.localPosition=new Vector3(0,50,0);
		contentlv2.transform.FindChild("dailuru").transform.localPosition=new Vector3(0,50,0);
	}
	/// <summary>
	/// Ignored while a request is in flight; otherwise it reloads whichever level is showing.
	/// </summary>
	private void onButtonReflesh(){
			if (progress.activeSelf) return;
			progress.SetActive(true);
			if(upLvNum==1) onButtonRefleshlv1();
		else if(upLvNum==2) onButtonRefleshlv2();
	}
	/// <summary>
	/// All three platform branches build the same URL. The coroutine is started by name so
	/// onButtonBack can cancel it with StopCoroutine("sendHttplv1").
	/// </summary>
	private void onButtonRefleshlv1(){
		progress.SetActive(true);
		string gkdw=Role.GetInstance.Info[Role.GKDWID];
		string dbName= Role.GetInstance.Info[Role.DBName];
		string jlyID= Role.GetInstance.Info[Role.JLYID];
			
			string url =string.Empty;
			if(Application.platform == RuntimePlatform.Android){//android
		url = StaticValue.HttpHead+"MobileWP.asmx/Get_ExamInfo_Test_For_JLY?sDBName="+dbName+"&sJLYSFZH="+jlyID;
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){//ios
		url = StaticValue.HttpHead+"MobileWP.asmx/Get_ExamInfo_Test_For_JLY?sDBName="+dbName+"&sJLYSFZH="+jlyID;
		
	}else{//win&wp8
		url = StaticValue.HttpHead+"MobileWP.asmx/Get_ExamInfo_Test_For_JLY?sDBName="+dbName+"&sJLYSFZH="+jlyID;
			}
			StartCoroutine("sendHttplv1",url);
	}
	private void onButtonRefleshlv2(){
		progress.SetActive(true);
		string gkdw=Role.GetInstance.Info[Role.GKDWID];
		string dbName= Role.GetInstance.Info[Role.DBName];
		string jlyID= Role.GetInstance.Info[Role.JLYID];

		string url =string.Empty;
		if(Application.platform == RuntimePlatform.Android){//android
			url = StaticValue.HttpHead+"MobileWP.asmx/Get_ExamInfo_Detail_JLY_Test?sGKDW="+gkdw+"&sDBName="+dbName+"&sKSJHID="+lv2Code+"&sJLY="+jlyID;
		}else if(Application.platform == RuntimePlatform.IPhonePlayer){//ios
			url = StaticValue.HttpHead+"MobileWP.asmx/Get_ExamInfo_Detail_JLY_Test?sGKDW="+gkdw+"&sDBName="+dbName+"&sKSJHID="+lv2Code+"&sJLY="+jlyID;
		
		}else{//win&wp8
		url = StaticValue.HttpHead+"MobileWP.asmx/Get_ExamInfo_Detail_JLY_Test?sGKDW="+gkdw+"&sDBName="+dbName+"&sKSJHID="+lv2Code+"&sJLY="+jlyID;
			
		}
		StartCoroutine("sendHttplv2",url);
	}
		
	/// <summary>
	/// Yields until the WWW finishes. A transport error goes to onError. Otherwise old tiles are
	/// cleared before the response is checked, so an "error" body or one starting with "1" leaves
	/// the list empty. Those two cases show a toast and hide the spinner; anything else goes to
	/// analysisJson, which hides the spinner itself.
	/// </summary>
	IEnumerator sendHttplv1(string url){
		WWW www= new WWW(url);
		while(!www.isDone){
			yield return www;
		}
			
		if(www.error!=null){
			onError (www.error);
		}else{
			clearData();
			string json= MyTool.getJsonStringFromXml(www.text);
			if(json.Equals("error")){
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag ("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);

			}
			else if(json.StartsWith("1")){
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag ("android").GetComponent<AndroidUnityInteraction>().sendToast("无考试信息", ToastGravity.ToastGravityBottom);
			}else{
				analysisJson(json);
			}
		}
	}
	/// <summary>
	/// Same flow as sendHttplv1, run with upLvNum already 2, so clearData and analysisJson act on
	/// the level-2 sections; only the "1" toast text differs.
	/// </summary>
	IEnumerator sendHttplv2(string url){
		WWW www= new WWW(url);
		while(!www.isDone){
			yield return www;
		}
			
		if(www.error!=null){
			onError (www.error);
		}else{
			clearData();
			string json= MyTool.getJsonStringFromXml(www.text);
			if(json.Equals("error")){
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag ("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
			}
			else if(json.StartsWith("1")){
				progress.SetActive(false);
				GameObject.FindGameObjectWithTag ("android").GetComponent<AndroidUnityInteraction>().sendToast("无学员信息", ToastGravity.ToastGravityBottom);
			}else{
				analysisJson(json);
			}
		}
	}
		
	/// <summary>
	/// Logs the error, shows a toast and releases the busy flag so the user can refresh again.
	/// </summary>
	private void onError(string error){
		Debug.Log(error);
		GameObject.FindGameObjectWithTag ("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
		progress.SetActive(false);
	}
		
	/// <summary>
	/// Level-1 tiles have their click and press handlers removed before destruction. Level-2
	/// removal also destroys the placeholder blanks, because those were added to tileListlv2 as
	/// well.
	/// </summary>
	private void clearData(){
		if(upLvNum==1){
			for(int i=0; i<=tileListlv1.Count-1;i++){
					tileListlv1[i].GetComponent<tk2dUIItem>().OnClickUIItem -= this.onButtonInfo;
					tileListlv1[i].GetComponent<tk2dUIItem>().OnDownUIItem-= this.onButtonInfoDown;
					Destroy (tileListlv1[i]);
			}
			tileListlv1.Clear();
		}else if(upLvNum==2){
			for(int i=0; i<=tileListlv2.Count-1;i++){
				Destroy (tileListlv2[i]);
			}
			tileListlv2.Clear();
				Transform content1=contentlv2.transform.FindChild("bujige").transform;
				Transform content2=contentlv2.transform.FindChild("quekao").transform;
				Transform content3=contentlv2.transform.FindChild("jige").transform;
				Transform content4=contentlv2.transform.FindChild("dailuru").transform;
				// Restacks the empty sections from titleDownPosY downward, each 1.24 (0.5 + 0.74)
				// below the last: dailuru 3.778, bujige 2.538, quekao 1.298, jige 0.058.
				content4.localPosition=new Vector3(0,titleDownPosY,0);
				content1.localPosition=new Vector3(0,content4.localPosition.y-colorHeightlv2-tileHeightlv2,0);
				content2.localPosition=new Vector3(0,content1.localPosition.y-colorHeightlv2-tileHeightlv2,0);
				content3.localPosition=new Vector3(0,content2.localPosition.y-colorHeightlv2-tileHeightlv2,0);
				content1.FindChild("blank").transform.localPosition=new Vector3(0,-colorHeightlv2,0);
				content2.FindChild("blank").transform.localPosition=new Vector3(0,-colorHeightlv2,0);
				content3.FindChild("blank").transform.localPosition=new Vector3(0,-colorHeightlv2,0);
				content4.FindChild("blank").transform.localPosition=new Vector3(0,-colorHeightlv2,0);
		
		}
	}

	/// <summary>
	/// The response is wrapped as {"data": ...} so MyJson parses it as an object whose "data" entry
	/// is read as a list of rows.
	/// </summary>
	private void analysisJson(string str){
			string jstr="{\"data\":"+str+"}";
			MyJson.JsonNode_Object json = MyJson.Parse(jstr) as MyJson.JsonNode_Object;
			IList<MyJson.IJsonNode> questions = json["data"].AsList();
		
		if(upLvNum==1){
			tileNumlv1=questions.Count;
			for(int i=1; i<=tileNumlv1; i++){
				GameObject tile=(GameObject)Instantiate(tileInstantiatelv1);
				tileListlv1.Add(tile);
				tile.transform.parent = contentlv1.transform;
				// Row i is centred at 3.778 - 1.35 - (i - 1) * 2.7, so row 1 sits at 2.428 and row
				// 2 at -0.272.
				tile.transform.localPosition=new Vector3(0,titleDownPosY-tileHeightlv1/2.0f-(i-1)*tileHeightlv1,0);
				tile.transform.localScale = new Vector3(1,1,1);
				
					tile.GetComponent<tk2dUIItem>().OnClickUIItem += this.onButtonInfo;
					tile.GetComponent<tk2dUIItem>().OnDownUIItem+= this.onButtonInfoDown;

				IDictionary<string, MyJson.IJsonNode> node=questions[i-1].asDict();
				string eleName=string.Empty;
					eleName="KS_DATE";
					// Each JSON key is also the name of the tile child that setElement writes the
					// value into.
					setElement(tile,eleName,node[eleName].ToString());
					eleName="KS_CX";
					setElement(tile,eleName,node[eleName].ToString());
					eleName="KS_KEMU";
					setElement(tile,eleName,node[eleName].ToString());
					eleName="kszt";
					setElement(tile,eleName,node[eleName].ToString());
					eleName="ckrs";
					setElement(tile,eleName,node[eleName].ToString());
					eleName="ckpct";
					setElement(tile,eleName,node[eleName].ToString());
					eleName="bjgrs";
					setElement(tile,eleName,node[eleName].ToString());
					eleName="ckpct1";
					setElement(tile,eleName,node[eleName].ToString());
					eleName="qkrs";
					setElement(tile,eleName,node[eleName].ToString());
					eleName="qbckrs";
					setElement(tile,eleName,node[eleName].ToString());

				// The row's ID becomes the tile's name; onButtonInfo reads it back from
				// source.name as lv2Code.
				tile.name = node["ID"].ToString();
				node=null;
			}				
			questions.Clear();
			questions=null;
			json.Clear ();
			json = null;
			// The content is reset to the top. The visible length is the world distance from the
			// content's top edge down to the screen bottom: -4.8 and then divided by getXY().x in
			// the first layout, -9.6 * getXY().y / 2 in the other. Content length is rows × 2.7,
			// so 5 rows give 13.5.
			contentlv1.transform.localPosition=Vector3.zero;
			float visibleAreaLength=0.0f;
			if(UIadaptation.getXY ().x<=UIadaptation.getXY ().y) {
				visibleAreaLength=this.contentlv1.transform.TransformPoint(new Vector3(0.0f,titleDownPosY,0)).y-(-4.8f);
				visibleAreaLength=visibleAreaLength/UIadaptation.getXY().x;
			}else{
				visibleAreaLength=this.contentlv1.transform.TransformPoint(new Vector3(0.0f,titleDownPosY,0)).y-(-9.6f*UIadaptation.getXY().y/2.0f);
			}
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength=visibleAreaLength;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().ContentLength=tileNumlv1*tileHeightlv1;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength=visibleAreaLength;
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0.0f);
			progress.SetActive(false);

		}else if(upLvNum==2){
				int content1Num=0;int content2Num=0;int content3Num=0;int content4Num=0;int blankNum=0;
					Transform content1=contentlv2.transform.FindChild("bujige").transform;
					Transform content2=contentlv2.transform.FindChild("quekao").transform;
					Transform content3=contentlv2.transform.FindChild("jige").transform;
					Transform content4=contentlv2.transform.FindChild("dailuru").transform;
					// Uses world position, not local, so each section's own "blank" child is sent
					// to y = 50 before the rows are placed.
					content1.FindChild("blank").transform.position=new Vector3(0,50,0);
					content2.FindChild("blank").transform.position=new Vector3(0,50,0);
					content3.FindChild("blank").transform.position=new Vector3(0,50,0);
					content4.FindChild("blank").transform.position=new Vector3(0,50,0);
					content4.localPosition=new Vector3(0,titleDownPosY,0);
					int questionsNum=questions.Count;
					// Counts every row, including rows whose "pass" matches none of the four
					// branches; those create no tile but still add to the content length below.
					tileNumlv2=questions.Count;

					for(int i=1; i<=tileNumlv2; i++){
						IDictionary<string, MyJson.IJsonNode> node=questions[i-1].asDict();
						string eleName=string.Empty;
						eleName="pass";
						string statueStr=node[eleName].ToString();
						// "pass" chooses the section: "0" dailuru, "1" quekao, "2" jige, "3"
						// bujige.
						if(statueStr.Equals("0")){
							GameObject taskGo1 =(GameObject)Instantiate(tileInstantiatelv2);
							tileListlv2.Add(taskGo1);
							eleName="xm";
							setElement(taskGo1,eleName,node[eleName].ToString());
							eleName="sfzh";
							setElement(taskGo1,eleName,node[eleName].ToString());
							content4Num++;
							taskGo1.transform.parent = content4;
							// The n-th row in a section sits at -(n - 1) * 0.74 - 0.5 below the
							// section's origin, so the third is at -1.98.
							taskGo1.transform.localPosition=new Vector3(0,-(content4Num-1)*tileHeightlv2-colorHeightlv2,0);
							taskGo1.transform.localScale = new Vector3(1,1,1);

						}else if(statueStr.Equals("1")){
							GameObject taskGo2 =(GameObject)Instantiate(tileInstantiatelv2);
							tileListlv2.Add(taskGo2);
							eleName="xm";
							setElement(taskGo2,eleName,node[eleName].ToString());
							eleName="sfzh";
							setElement(taskGo2,eleName,node[eleName].ToString());
							content2Num++;
							taskGo2.transform.parent = content2;
							taskGo2.transform.localPosition=new Vector3(0,-(content2Num-1)*tileHeightlv2-colorHeightlv2,0);
							taskGo2.transform.localScale = new Vector3(1,1,1);

						}else if(statueStr.Equals("2")){
							GameObject taskGo3 =(GameObject)Instantiate(tileInstantiatelv2);
							tileListlv2.Add(taskGo3);
							eleName="xm";
							setElement(taskGo3,eleName,node[eleName].ToString());
							eleName="sfzh";
							setElement(taskGo3,eleName,node[eleName].ToString());
							content3Num++;
							taskGo3.transform.parent = content3;
							taskGo3.transform.localPosition=new Vector3(0,-(content3Num-1)*tileHeightlv2-colorHeightlv2,0);
							taskGo3.transform.localScale = new Vector3(1,1,1);
							
						}else if(statueStr.Equals("3")){
							GameObject taskGo =(GameObject)Instantiate(tileInstantiatelv2);
							tileListlv2.Add(taskGo);
							eleName="xm";
							setElement(taskGo,eleName,node[eleName].ToString());
							eleName="sfzh";
							setElement(taskGo,eleName,node[eleName].ToString());
							content1Num++;
							taskGo.transform.parent = content1;
							taskGo.transform.localPosition=new Vector3(0,-(content1Num-1)*tileHeightlv2-colorHeightlv2,0);
							taskGo.transform.localScale = new Vector3(1,1,1);

						}

						node=null;
					}
					questions.Clear();
					questions=null;
					json.Clear ();
					json = null;
					// Each section is placed below the previous one by that section's row count.
					// Dailuru at 3.778 with 3 rows puts bujige at 3.778 - 2.22 - 0.5 = 1.058. An
					// empty section still reserves one row, filled by a blank tile that is counted
					// in tileNumlv2.
					if(content4Num!=0){
						content1.localPosition=new Vector3(0,content4.localPosition.y-content4Num*tileHeightlv2-colorHeightlv2,0);
					}else{
						content1.localPosition=new Vector3(0,content4.localPosition.y-1*tileHeightlv2-colorHeightlv2,0);
						GameObject blankGo1 =(GameObject)Instantiate(tileInstantiateBlanklv2);//null brank
						tileListlv2.Add(blankGo1);
							blankGo1.transform.parent = content4;
							blankGo1.transform.localPosition=new Vector3(0,-colorHeightlv2,0);
							blankGo1.transform.localScale = new Vector3(1,1,1);
							tileNumlv2++;
					}
					if(content1Num!=0){
						content2.localPosition=new Vector3(0,content1.localPosition.y-content1Num*tileHeightlv2-colorHeightlv2,0);
					}else{
						content2.localPosition=new Vector3(0,content1.localPosition.y-1*tileHeightlv2-colorHeightlv2,0);
						GameObject blankGo1 =(GameObject)Instantiate(tileInstantiateBlanklv2);//null brank
						tileListlv2.Add(blankGo1);
							blankGo1.transform.parent = content1.transform;
							blankGo1.transform.localPosition=new Vector3(0,-colorHeightlv2,0);
							blankGo1.transform.localScale = new Vector3(1,1,1);
							tileNumlv2++;
					}
					if(content2Num!=0){
						content3.localPosition=new Vector3(0,content2.localPosition.y-content2Num*tileHeightlv2-colorHeightlv2,0);
					}else{
						content3.localPosition=new Vector3(0,content2.localPosition.y-1*tileHeightlv2-colorHeightlv2,0);
						GameObject blankGo1 =(GameObject)Instantiate(tileInstantiateBlanklv2);//null brank
						tileListlv2.Add(blankGo1);
						blankGo1.transform.parent = content2.transform;
						blankGo1.transform.localPosition=new Vector3(0,-colorHeightlv2,0);
						blankGo1.transform.localScale = new Vector3(1,1,1);
						tileNumlv2++;
					}
					// Jige is the last section, so nothing is positioned after it; an empty jige
					// only gets its blank tile.
					if(content3Num!=0){
					}else{
						GameObject blankGo1 =(GameObject)Instantiate(tileInstantiateBlanklv2);//null brank
						tileListlv2.Add(blankGo1);
						blankGo1.transform.parent = content3.transform;
						blankGo1.transform.localPosition=new Vector3(0,-colorHeightlv2,0);
						blankGo1.transform.localScale = new Vector3(1,1,1);
						tileNumlv2++;
					}
					// blankNum stays 0 here, so currentNum equals tileNumlv2: every response row
					// plus one per placeholder.
					int currentNum=tileNumlv2-blankNum;
					contentlv2.transform.localPosition=Vector3.zero;
					float visibleAreaLength=0.0f;
					if(UIadaptation.getXY ().x<=UIadaptation.getXY ().y) {
						visibleAreaLength=this.contentlv2.transform.TransformPoint(new Vector3(0.0f,titleDownPosY,0)).y-(-4.8f);
						visibleAreaLength=visibleAreaLength/UIadaptation.getXY().x;
					}else{
						visibleAreaLength=this.contentlv2.transform.TransformPoint(new Vector3(0.0f,titleDownPosY,0)).y-(-9.6f*UIadaptation.getXY().y/2.0f);
					}
					panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength=visibleAreaLength;
					// The four section headers add 4 × 0.5, so 6 rows plus one placeholder give 7
					// × 0.74 + 2 = 7.18.
					panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().ContentLength=currentNum*tileHeightlv2+4.0f*colorHeightlv2;
					panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength=visibleAreaLength;
					panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0.0f);
					progress.SetActive(false);
		}
	}
	/// <summary>
	/// Writes the text of the tile child named eleName. For "xm", text of 5 or more characters
	/// shrinks that child to x-scale × 4 / length on both axes; 5 characters give 0.8 of its
	/// x-scale.
	/// </summary>
	private void setElement(GameObject tile,string eleName,string content){
			tile.transform.FindChild(eleName).GetComponent<TextMesh>().text=content;
		if(eleName.Equals("xm")){
			Transform xmTransform=tile.transform.FindChild(eleName);
			if(content.Length>=5){
				xmTransform.transform.localScale=new Vector3(xmTransform.transform.localScale.x*4.0f/content.Length,xmTransform.transform.localScale.x*4.0f/content.Length,1.0f);
			}
		}

	}

	private void onScroll(){
		isScroll=true;
	}
	/// <summary>
	/// Each new press starts a fresh gesture, so only scrolling during this touch can cancel the
	/// click.
	/// </summary>
	private void onButtonInfoDown(tk2dUIItem source){
		isScroll = false;
	}
		/// <summary>
		/// Skipped after a scroll or while busy. Otherwise it locks the screen, hides the sections
		/// and slides upL2 in. upLvNum becomes 2 only when the slide completes, just before the
		/// request, so the response's clearData and analysisJson work on level 2.
		/// </summary>
		private void onButtonInfo(tk2dUIItem source){
		if(isScroll) return ;

			string code = source.name;
			if (progress.activeSelf) return;
			LockScreen.getInstance().lockAll();
			lv2Code = code ;
		
		contentlv2.transform.FindChild("bujige").transform.localPosition=new Vector3(0,50,0);
		contentlv2.transform.FindChild("quekao").transform.localPosition=new Vector3(0,50,0);
		contentlv2.transform.FindChild("jige").transform.localPosition=new Vector3(0,50,0);
		contentlv2.transform.FindChild("dailuru").transform.localPosition=new Vector3(0,50,0);
			upL2.transform.DOLocalMoveX(0f, 0.15f).OnComplete(() =>{
				LockScreen.getInstance().unlockAll();
				upLvNum=2;
				progress.SetActive(true);
				onButtonRefleshlv2();
			});
	}

	/// <summary>
	/// Locks input during the slide. At level 1 it cancels the request, slides the panel to 6.4,
	/// restores the saved key receiver and destroys the panel. At level 2 it cancels the request,
	/// hides the spinner and slides upL2 out; clearData runs while upLvNum is still 2, so only
	/// level-2 tiles go and the level-1 list is still there when level 1 is shown again.
	/// </summary>
	private void onButtonBack(){
			LockScreen.getInstance().lockAll();

		if(upLvNum==1){

			StopCoroutine("sendHttplv1");

			transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(() =>{
				LockScreen.getInstance().unlockAll();
				keyMonitor.getInstance().CurrentReceiver = saveKeyGo;
				Destroy(gameObject);
			});
		}else if(upLvNum==2){
						StopCoroutine("sendHttplv2");
						progress.SetActive(false);
			upL2.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(() =>{
				LockScreen.getInstance().unlockAll();
				clearData();
					upLvNum=1;
			});
		}
	}
}
