/*
 * Drives a sliding search panel with three levels tracked in upLvNum: level 1 searches by the
 * typed text and lists result tiles, level 2 slides in upL2 and lists records fetched for a tapped
 * tile's SFZMHM value, and level 21 slides in upL2_p2 without a request. Start scales the UI,
 * takes over key input from keyMonitor and slides the panel in, then opens the touch keyboard,
 * whose filtered text OnGUI copies into inputString. Both searches run the sendHttp coroutine,
 * which clears the current level's tiles and hands the reply to analysisJson. onButtonBack undoes
 * one level at a time and finally restores the saved key receiver and destroys the panel.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class PanelButtonR2JLY : MonoBehaviour {
	
	public GameObject search; 
	public GameObject progress;
	public TextMesh inputString; 
	
	public GameObject tileInstantiatelv1; 
	public GameObject tileInstantiatelv2; 
	public GameObject contentlv1; 
	public GameObject contentlv2; 
	public GameObject upL1;
	public GameObject upL2;
	public GameObject upL2_p2;
	public GameObject panel_scorlllv1; 
	public GameObject panel_scorlllv2; 
	
	private TouchScreenKeyboard keyboard;
	
	/// <summary>
	/// Current level: 1 for the search list, 2 for the detail list, 21 for the upL2_p2 view.
	/// clearData, analysisJson and onButtonBack branch on it, and it changes only inside tween
	/// completion callbacks.
	/// </summary>
	private int upLvNum = 1; 
	
	/// <summary>
	/// Tile counts from the last parse, multiplied by the tile heights to give the scroll content
	/// length, e.g. 5 level-1 tiles give 5 * 3.2 = 16.
	/// </summary>
	private int tileNumlv1; 
	private int tileNumlv2; 
	/// <summary>
	/// Holds every spawned tile so clearData can unhook its handlers and destroy it before the next
	/// result set is built.
	/// </summary>
	private List<GameObject> tileListlv1 = new List<GameObject>(); 
	private List<GameObject> tileListlv2 = new List<GameObject>(); 
	private float tileHeightlv1 = 3.2f; 
	private float tileHeightlv2 = 0.9f; 
	
	public GameObject buttonReflesh;
	
	public TextMesh title; 
	public GameObject inputBG;
	
	/// <summary>
	/// Local Y of the list's top edge; the first tile's centre sits half a tile below it.
	/// </summary>
	private float titleDownPosY = 3.778f; 
	
	/// <summary>
	/// Key receiver that was active before this panel opened, handed back in onButtonBack just
	/// before the panel destroys itself.
	/// </summary>
	private GameObject saveKeyGo; 
	
	/// <summary>
	/// SFZMHM text of the last tapped level-1 tile, sent as the query value by onButtonRefleshlv2.
	/// </summary>
	private string lv2Code = "1"; 
	
	/// <summary>
	/// Set by onScroll and cleared on every item press, so a tap released after a drag is ignored
	/// by onButtonTime and onButtonPerson.
	/// </summary>
	private bool isScroll; 
	
	/// <summary>
	/// setCurrentKeyGO runs before init so the previous receiver is saved before key input is
	/// redirected here.
	/// </summary>
	void Start () {
		
		UIAdjustment();
		
		setCurrentKeyGO();
		
		init(); 
		
	}
	
	void Update () {
		
	}
	
	
	
	
	
	
	/// <summary>
	/// When getXY().x &lt;= getXY().y all three layers are scaled by getOnly(); otherwise nothing
	/// is rescaled and only upL1 is anchored to the main camera.
	/// </summary>
	void UIAdjustment()
	{
		if(UIadaptation.getXY().x <= UIadaptation.getXY().y)
		{
			upL1.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly() , 1f); 
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera; 
			
			upL2.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly() , 1f);
			
			upL2_p2.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly() , 1f); 
			
		}
		else
		{
			
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera; 
			
		}

	}
	
	
	
	void setCurrentKeyGO()
	{
		
		// The old receiver is read before being replaced, otherwise the restore in onButtonBack
		// would hand input back to this same object.
		saveKeyGo = keyMonitor.getInstance().CurrentReceiver; 
		keyMonitor.getInstance().CurrentReceiver = this.gameObject; 
		
	}
	
	/// <summary>
	/// Receives key codes routed by keyMonitor to this object; A or Escape behave like the back
	/// button and step back one level.
	/// </summary>
	void onKeyCode(KeyCode kc)
	{
		
		if(kc == KeyCode.A || kc == KeyCode.Escape)
		{
			
			onButtonBack(); 
			
		}
		
	}
	
	/// <summary>
	/// While the keyboard is shown, each GUI event filters keyboard.text through MyTool, caps its
	/// length and rescales inputString so longer text still fits.
	/// </summary>
	void OnGUI()
	{
		
		if(TouchScreenKeyboard.visible == true)
		{
			
			string t = MyTool.getLetterAndNumberAndChineseByRegex(keyboard.text); 
			
			// Text of 11 or more characters is cut to its first 10; exactly 10 passes unchanged,
			// so the label never exceeds 10 characters.
			if(t.Length >= 11)
			{
				
				inputString.text = t.Substring(0, 10); 
			}
			else
			{
				
				inputString.text = t; 
				
			}
			
			// From 8 characters the scale is 0.224 / length, e.g. 8 characters give 0.028 and 10
			// give 0.0224; shorter text uses the fixed 0.032.
			if(inputString.text.Length >= 8)
			{
				
				inputString.gameObject.transform.localScale = new Vector3( 0.07f *3.2f / inputString.text.Length, 0.07f *3.2f / inputString.text.Length , 1);
				
			}
			else
			{
				
				inputString.gameObject.transform.localScale = new Vector3(0.01f *3.2f, 0.01f*3.2f , 1);
			}
		}
		else
		{
			
			
		}
		
	}
	
	void init()
	{
		
		// The spinner child rotates forever (SetLoops(-1)) even while hidden, so
		// progress.SetActive alone shows or hides the busy state; several handlers read
		// progress.activeSelf to refuse work while a request is pending.
		progress.transform.FindChild("progress").DOLocalRotate(new Vector3(0 , 0, -360), 1f, RotateMode.FastBeyond360).SetLoops(-1); 
		progress.SetActive(false); 
		
		// Slides the panel to local X 0 over 0.15 s; only after it arrives are the sub-layers
		// parked at X 6.4, the screen lock released and the keyboard opened.
		transform.DOLocalMoveX(0 , 0.15f , false).OnComplete(() =>
		                                                {
			
			// Both sub-layers take upL1's Y and Z -2, so later they slide in horizontally from X
			// 6.4 over the search layer.
			upL2.transform.localPosition = new Vector3(6.4f , upL1.transform.localPosition.y, -2f); 

			upL2_p2.transform.localPosition = new Vector3(6.4f , upL1.transform.localPosition.y, -2f); 
			
			LockScreen.getInstance().unlockAll(); 
			
			onInputTouch() ; 
			
		}); 
		
	}
	
	/// <summary>
	/// Sets the label directly, with none of the filtering or length cap OnGUI applies.
	/// </summary>
	void onInputDone(string str)
	{
		
		inputString.text = str; 
		
	}
	
	void onInputTouch()
	{
		
		// Opens the default keyboard with empty text, autocorrection on, single line, not secure
		// and not an alert, with the given placeholder; OnGUI reads the returned handle and the
		// search and back handlers hide it.
		keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, true, false, false, false,"请输入拼音缩写或汉字");
		
	}
	
	/// <summary>
	/// Reruns the query for the current level; at level 21 the search does nothing.
	/// </summary>
	void onButtonSearch()
	{
		
		if(upLvNum == 1)
		{
			onButtonRefleshlv1(); 
		}
		else if(upLvNum == 2)
		{
			onButtonRefleshlv2(); 
		}
		
	}
	
	void onButtonRefleshlv1() 
	{
		
		// Empty input sends no request and only shows a toast, at the centre while the keyboard is
		// visible and at the bottom otherwise.
		if(!inputString.text.Equals(string.Empty))
		{
			
			// A visible spinner means a request is running, so repeated taps are ignored until
			// sendHttp, onError or analysisJson hides it.
			if(!progress.activeSelf)
			{
			
			progress.SetActive(true); 
			
			string gkdwid = Role.GetInstance.Info[Role.GKDWID]; 
			string dbname = Role.GetInstance.Info[Role.DBName]; 
			
			string jly = Role.GetInstance.Info[Role.JLYID]; 
			
			// For these two APK types the GKDWID parameter is sent empty.
			if(StaticValue.apkType == APK_TYPE.FEN_XIAO_XIAO_ZHANG || StaticValue.apkType == APK_TYPE.ZONG_XIAO_XIAO_ZHANG)
			{
				
				gkdwid = string.Empty; 
				
			}
			
			string url = string.Empty; 
			
			// All three platform branches build the same query string.
			if(Application.platform == RuntimePlatform.Android)
			{
				url = StaticValue.HttpHead +"MobileWP.asmx/GetStudentInfo_JLY?sPYSX=" + inputString.text + "&sXM=" + "&sGKDWID=" + gkdwid +"&sDBName=" + dbname +"&sJLY="+ jly; 
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				
				url = StaticValue.HttpHead + "MobileWP.asmx/GetStudentInfo_JLY?sPYSX="+inputString.text+ "&sXM=" + "&sGKDWID=" + gkdwid + "&sDBName=" + dbname +"&sJLY="+ jly; 
			}
			else
			{
				
				url = StaticValue.HttpHead + "MobileWP.asmx/GetStudentInfo_JLY?sPYSX="+inputString.text+ "&sXM=" + "&sGKDWID=" + gkdwid + "&sDBName=" + dbname +"&sJLY="+ jly;
				
			}
			
			// The whole URL, host included, goes through MyTool.getUrlEncode after concatenation;
			// the typed text is not encoded on its own.
			url = MyTool.getUrlEncode(url); 

			// Started by name so onButtonBack can stop it with StopCoroutine("sendHttp").
			StartCoroutine("sendHttp", url); 
			
			
				// The keyboard is closed only after the request has been started.
				if(TouchScreenKeyboard.visible == true)
				{
			
					keyboard.active = false; 
				}
			}
			
		}
		else
		{
			
			if(TouchScreenKeyboard.visible)
			{
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("请输入拼音缩写或汉字", ToastGravity.ToastGravityCenter); 
			}
			else
			{
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("请输入拼音缩写或汉字", ToastGravity.ToastGravityBottom); 
			}
		}

	}
	
	/// <summary>
	/// Queries by lv2Code with no empty-input or spinner check; onButtonPerson shows the spinner
	/// itself before calling this.
	/// </summary>
	void onButtonRefleshlv2()
	{
		
		string dbname = Role.GetInstance.Info[Role.DBName]; 
		
		string url = string.Empty; 
		
		if(Application.platform == RuntimePlatform.Android)
		{
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentFlow?sSFZMHM=" + lv2Code + "&sDBName=" + dbname;
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentFlow?sSFZMHM=" + lv2Code + "&sDBName=" + dbname;
		}
		else
		{
			
			url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentFlow?sSFZMHM=" + lv2Code + "&sDBName=" + dbname;
			
		}

		StartCoroutine("sendHttp", url); 
		
	}
	
	
	
	/// <summary>
	/// Shared by both levels: when the download finishes, the reply is routed by upLvNum's value at
	/// that moment, not when the request began.
	/// </summary>
	IEnumerator sendHttp(string url)
	{
		WWW www = new WWW(url);
		
		// Yielding the WWW object waits for the download to finish, so the loop normally runs
		// once.
		while (!www.isDone)
		{
			yield return www;
		}
		
		// A transport error leaves the current tiles on screen; only a completed response clears
		// them.
		if (www.error != null)
		{
			
			onError(www.error); 
			
		}
		else
		{
			
			// Tiles are cleared before the body is inspected, so the "error" and no-result replies
			// also empty the list.
			clearData(); 
			
			string str = MyTool.getJsonStringFromXml(www.text); 
			
			// The literal "error" gives a connection toast, a body starting with "1" gives the
			// no-record toast, and anything else is parsed as a JSON array.
			if(str.Equals("error"))
			{
				
				progress.SetActive(false); 
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
			}
			else if(str.StartsWith("1"))
			{
				
				progress.SetActive(false); 
				GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("无此学员", ToastGravity.ToastGravityBottom);
				
			}
			else
			{
				
				analysisJson(str); 
				
			}
			
		}
		
	}
	
	void onError(string error)
	{
		
		Debug.Log(error); 
		GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
		progress.SetActive(false);
		
	}
	
	/// <summary>
	/// Removes only the current level's tiles, unhooking the same handler pairs analysisJson
	/// attached before each Destroy; level 21 has none to remove.
	/// </summary>
	void clearData()
	{
		if(upLvNum == 1)
		{
			
			for(int i = 0; i <= tileListlv1.Count - 1; i++)
			{
				
				tileListlv1[i].transform.FindChild("buttonCall").GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonCall; 
				
				tileListlv1[i].transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonTime; 
				
				tileListlv1[i].transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnDownUIItem -= onButtonItemDown;
 
 
				tileListlv1[i].GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonPerson; 
				
				tileListlv1[i].GetComponent<tk2dUIItem>().OnDownUIItem -= onButtonItemDown; 
				
				Destroy(tileListlv1[i]); 
				
			}
			
			// Destroy takes effect at the end of the frame, so the list is emptied right after the
			// objects are queued.
			tileListlv1.Clear(); 

		}
		else if(upLvNum == 2)
		{
			
			for(int i = 0; i <= tileListlv2.Count - 1; i++)
			{
				
				Destroy(tileListlv2[i]); 
				
			}
			
			tileListlv2.Clear(); 
			
		}
		else if(upLvNum == 21)
		{
			
			
		}
	
	}
	
	/// <summary>
	/// Wraps the reply array as {"data": [...]} so MyJson can parse it as an object, spawns one
	/// tile per element under the current level's content and sizes the scroll area to fit.
	/// </summary>
	void analysisJson(string str)
	{
		
		if(upLvNum == 1)
		{
			
			string s = "{\"data\":" + str +"}"; 
			
			MyJson.JsonNode_Object jList = MyJson.Parse(s) as MyJson.JsonNode_Object; 
			
			IList<MyJson.IJsonNode> list = jList["data"].AsList(); 
			
			tileNumlv1 = list.Count; 
			
			for(int i = 1; i <= tileNumlv1; i++)
			{
				
				GameObject tile = Instantiate(tileInstantiatelv1) as GameObject; 
				
				
				tileListlv1.Add(tile); 
				
				tile.transform.parent = contentlv1.transform; 
				
				// Tile i (counting from 1) is centred at titleDownPosY - h/2 - (i-1)h, e.g.
				// level-1 tile 2 sits at 3.778 - 1.6 - 3.2 = -1.022.
				tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv1/2 - (i-1)*tileHeightlv1, 0); 
				
				tile.transform.localScale = new Vector3(1, 1, 1); 
				
				// buttonCall dials the tile's MOBILE text, the buttonPerson child opens the
				// upL2_p2 view, and a tap on the whole tile opens level 2; both down handlers
				// reset isScroll.
				tile.transform.FindChild("buttonCall").GetComponent<tk2dUIItem>().OnClickUIItem += onButtonCall; 
				
				tile.transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnClickUIItem += onButtonTime; 
				
				tile.transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnDownUIItem += onButtonItemDown; 
				
				tile.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonPerson; 
				
				tile.GetComponent<tk2dUIItem>().OnDownUIItem += onButtonItemDown; 
				
				IDictionary<string, MyJson.IJsonNode> dict = list[i-1].asDict(); 
				
				string e = string.Empty; 
				
				e = "XM"; 
				
				// Each field is written to the child TextMesh named after its key, so the prefab
				// needs one child per key used here.
				setElement(tile , e , dict[e].ToString()); 
				
				e = "SFZMHM"; 
				
				setElement(tile , e , dict[e].ToString()); 
				
					
				e = "k1sj"; 
				
				setElement(tile , e , dict[e].ToString());
				
				e = "GKDWNAME"; 
				
				// A non-empty JLCBH is appended to GKDWNAME after " - ".
				if(dict["JLCBH"].ToString().Equals(string.Empty))
				{
					
					setElement(tile , e , dict[e].ToString());
					
				}
				else
				{
					
					setElement(tile , e , dict[e].ToString() + " - " + dict["JLCBH"].ToString());
					
				}
				
				
				
				e = "MOBILE"; 
				
				setElement(tile , e , dict[e].ToString());
				
				e = "xygw"; 
				
				setElement(tile , e , dict[e].ToString());
				
				
				e = "xckksj"; 
				
				setElement(tile , e , dict[e].ToString());
				
				e = "DABH"; 
				
				setElement(tile , e , dict[e].ToString());
				
				
				dict = null; 
				
			}
			
			list.Clear(); 
			
			list = null; 
			
			jList.Clear(); 
			
			jList = null; 
			
			// Content is reset to the top before measuring, so TransformPoint gives the list top
			// in its unscrolled position.
			contentlv1.transform.localPosition = Vector3.zero; 
			
			float visibleLength = 0; 
			
			// Visible height runs from the list top down to the bottom edge: -4.8 when x <= y,
			// then divided by x; otherwise -9.6 * y / 2. E.g. a top at world Y 3 with x = 1 gives
			// 7.8.
			if(UIadaptation.getXY().x <= UIadaptation.getXY().y)
			{
				
				visibleLength = contentlv1.transform.TransformPoint( new Vector3(0 , titleDownPosY, 0) ).y - ( -4.8f);
				
				visibleLength = visibleLength / UIadaptation.getXY().x; 
				
			}
			else
			{
				
				visibleLength = contentlv1.transform.TransformPoint( new Vector3(0 , titleDownPosY, 0) ).y - ( -9.6f *UIadaptation.getXY().y/2);
			}
			
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = visibleLength; 
			
			// Content length is tile count times tile height; the scroll bar length matches the
			// visible height.
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv1 * tileHeightlv1; 			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = visibleLength; 
			
			// Scrolling is reset to the top without firing scroll events.
			panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0); 
			
		}
		else if(upLvNum == 2)
		{
			
			// Grey is used for result "0"; "1" and "3" are red, while empty and "2" keep the
			// prefab's colour; any other value leaves info1 to info3 unset.
			Color color = new Color(0.4f, 0.4f, 0.4f, 1); 
			
			string s = "{\"data\":" + str +"}"; 
			
			MyJson.JsonNode_Object jList = MyJson.Parse(s) as MyJson.JsonNode_Object; 
			
			IList<MyJson.IJsonNode> list = jList["data"].AsList(); 
			
			tileNumlv2 = list.Count; 
			
			for(int i = 1; i <= tileNumlv2; i++)
			{
				
				GameObject tile = Instantiate(tileInstantiatelv2) as GameObject; 
				
				tileListlv2.Add(tile); 
				
				tile.transform.parent = contentlv2.transform; 
				
				// Same layout as level 1 with 0.9 spacing, e.g. tile 3 is centred at 3.778 - 0.45
				// - 1.8 = 1.528.
				tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv2/2 - (i-1)*tileHeightlv2, 0); 
				
				tile.transform.localScale = new Vector3(1, 1, 1); 
				
				IDictionary<string, MyJson.IJsonNode> dict = list[i-1].asDict(); 
				
				string e = string.Empty; 
				
				e = "Result"; 
				
				string result = dict[e].ToString(); 
				
				if(result.Equals(string.Empty))
				{
					
					setElement(tile , "info3" , string.Empty); 
					
					e = "Type"; 
					
					setElement(tile , "info1" , dict[e].ToString()); 
					
					e = "Time"; 
					
					setElement(tile , "info2" , dict[e].ToString()); 
				}
				else if(result.Equals("0"))
				{
					
					setElement(tile , "info3" , "待录成绩", color); 
					
					e = "Type"; 
					
					setElement(tile , "info1" , dict[e].ToString(), color); 
					
					e = "Time"; 
					
					setElement(tile , "info2" , dict[e].ToString(), color); 
					
				}
				else if(result.Equals("1"))
				{
					
					setElement(tile , "info3" , "缺考", Color.red); 
					
					e = "Type"; 
					
					setElement(tile , "info1" , dict[e].ToString(), Color.red); 
					
					e = "Time"; 
					
					setElement(tile , "info2" , dict[e].ToString(), Color.red); 
					
				}
				else if(result.Equals("2"))
				{
					
					setElement(tile , "info3" , string.Empty); 
					
					e = "Type"; 
					
					setElement(tile , "info1" , dict[e].ToString()); 
					
					e = "Time"; 
					
					setElement(tile , "info2" , dict[e].ToString()); 
				}
				else if(result.Equals("3"))
				{
					
					setElement(tile , "info3" , "不及格", Color.red); 
					
					e = "Type"; 
					
					setElement(tile , "info1" , dict[e].ToString(), Color.red); 
					
					e = "Time"; 
					
					setElement(tile , "info2" , dict[e].ToString(), Color.red); 
				}
				
				dict = null; 
				
			}
			
			list.Clear(); 
			
			list = null; 

			jList.Clear(); 
			
			jList = null; 
			
			contentlv2.transform.localPosition = Vector3.zero; 
			
			float visibleLength = 0; 
			
			if(UIadaptation.getXY().x <= UIadaptation.getXY().y)
			{
				visibleLength = contentlv2.transform.TransformPoint( new Vector3(0 , titleDownPosY , 0) ).y - ( -4.8f);
				
				visibleLength = visibleLength / UIadaptation.getXY().x; 
				
			}
			else
			{
				
				visibleLength = contentlv2.transform.TransformPoint( new Vector3(0 , titleDownPosY , 0) ).y - ( -9.6f *UIadaptation.getXY().y /2);
			}
			
			
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = visibleLength; 
						
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv2 * tileHeightlv2; 
			
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = visibleLength; 
			
			panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0); 
			
			
		}
		
		// Hides the spinner whichever branch ran, including when upLvNum matched neither.
		progress.SetActive(false);
		
	}
	
	/// <summary>
	/// Sets the text first, then tints the same child TextMesh.
	/// </summary>
	void setElement(GameObject tile, string eleName, string content, Color c)
	{
		
		setElement(tile, eleName, content); 
		
		tile.transform.FindChild(eleName).GetComponent<TextMesh>().color = c; 
		
	}
	
	
	void setElement(GameObject tile, string eleName, string content)
	{
		
		tile.transform.FindChild(eleName).GetComponent<TextMesh>().text = content; 
		
		// Names of 7 or more characters shrink to 6 / length of the current X scale, e.g. 8
		// characters scale by 0.75; the rule multiplies the prefab's existing scale.
		if(eleName.Equals("XM"))
		{
			Transform t = tile.transform.FindChild(eleName); 
			
			if(content.Length >= 7)
			{
				
				t.transform.localScale = new Vector3(t.transform.localScale.x * 6 / content.Length, t.transform.localScale.x * 6 / content.Length, 1); 
			}
		}
		else if(eleName.Equals("GKDWNAME"))
		{
			
			Transform t = tile.transform.FindChild(eleName); 
			
			// The rendered width divided by getXY().x sets the background to 60 + 100 * width with
			// a fixed height of 46, e.g. a width of 1.5 gives 210.
			float l = t.GetComponent<TextMesh>().renderer.bounds.size.x / UIadaptation.getXY().x; 
			
			tile.transform.FindChild("GKDWNAMEbg").GetComponent<tk2dSlicedSprite>().dimensions = new Vector2( 60 + l * 100, 46); 
			
		}
	}
	
	/// <summary>
	/// Marks a drag in progress; the next item press resets it.
	/// </summary>
	void onScroll()
	{
		
		isScroll = true; 
		
	}
	
	void onButtonCall(tk2dUIItem source)
	{
		
		// The call button's parent is the tile, so its MOBILE label holds the number passed to the
		// Android bridge.
		string num = source.transform.parent.FindChild("MOBILE").GetComponent<TextMesh>().text; 
		
		GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendPhoneNum(num); 
		
	}
	
	void onButtonTime(tk2dUIItem source)
	{
		// A tap that ends a drag is ignored, and so is any tap while the request spinner is shown.
		if(isScroll)
		{
			return; 
		}
		
		if(!progress.activeSelf)
		{
			
			title.gameObject.SetActive(true); 
			
			inputBG.SetActive(false); 
			
			buttonReflesh.SetActive(false); 
			
			// source is the buttonPerson child, so the name is read from its parent tile.
			title.text = "计时数据 - " + source.transform.parent.FindChild("XM").GetComponent<TextMesh>().text; 
			
			// Input stays locked during the 0.15 s slide; the callback unlocks it and switches to
			// level 21, and this view starts no request.
			LockScreen.getInstance().lockAll(); 
			
			upL2_p2.transform.DOLocalMoveX( 0 , 0.15f, false).OnComplete(() =>
			                                                  {
				
				LockScreen.getInstance().unlockAll(); 
				
				upLvNum = 21; 
				
				
			});
			
		}
		
	}
	
	void onButtonPerson(tk2dUIItem source)
	{
		
		if(isScroll)
		{
			return; 
		}
		
		if(!progress.activeSelf)
		{
			
			title.gameObject.SetActive(true); 
			
			inputBG.SetActive(false); 
			
			buttonReflesh.SetActive(false); 
			
			// Here source is the tile itself, so XM and SFZMHM are its direct children.
			title.text = source.transform.FindChild("XM").GetComponent<TextMesh>().text; 
			
			LockScreen.getInstance().lockAll(); 
			
			lv2Code = source.transform.FindChild("SFZMHM").GetComponent<TextMesh>().text; 
			
			// The level becomes 2 only after the slide ends, so the request started in the
			// callback sends its reply to analysisJson's level-2 branch.
			upL2.transform.DOLocalMoveX( 0 , 0.15f, false).OnComplete(() =>
			                                                          {
				
				LockScreen.getInstance().unlockAll(); 
				
				upLvNum = 2; 
				
				progress.SetActive(true); 
				
				onButtonRefleshlv2(); 
				
			});
			
		}
		
	}
	
	void onButtonItemDown(tk2dUIItem source)
	{
		isScroll = false; 
		
	}
	
	
	/// <summary>
	/// Each level undoes one step: level 1 slides the whole panel out and destroys it; levels 2 and
	/// 21 restore the search bar, slide their layer back to X 6.4 and return to level 1.
	/// </summary>
	void onButtonBack()
	{
		
		if(TouchScreenKeyboard.visible == true)
		{
		
			keyboard.active = false; 
		}
		
		if(upLvNum == 1)
		{
			
			// Stops any pending request so no reply is handled after the panel starts closing.
			StopCoroutine("sendHttp"); 
			
			LockScreen.getInstance().lockAll(); 
			
			transform.DOLocalMoveX( 6.4f , 0.15f , false).OnComplete(() => 
			                                                  {
				
				LockScreen.getInstance().unlockAll();
				
				keyMonitor.getInstance().CurrentReceiver = saveKeyGo; 
				
				// The saved receiver is restored before the object is destroyed, so key input is
				// not left pointing at a dead object.
				Destroy(this.gameObject); 
				
				
			} );
			
		}
		else if(upLvNum == 2)
		{
			

			StopCoroutine("sendHttp"); 
			
			progress.SetActive(false); 
			
			title.gameObject.SetActive(false); 
			
			inputBG.SetActive(true); 
			
			buttonReflesh.SetActive(true); 
			
			upL2.transform.DOLocalMoveX( 6.4f , 0.15f , false).OnComplete(() => 
			                                                             {
				
				LockScreen.getInstance().unlockAll();
				
				// clearData runs while upLvNum is still 2, so the level-2 tiles are removed before
				// the level returns to 1.
				clearData(); 
				
				upLvNum = 1; 
				
				
			} );
			
		}
		else if(upLvNum == 21)
		{
			StopCoroutine("sendHttp"); 
			
			progress.SetActive(false); 
			
			title.gameObject.SetActive(false); 
			
			inputBG.SetActive(true); 
			
			buttonReflesh.SetActive(true); 
			
			upL2_p2.transform.DOLocalMoveX( 6.4f , 0.15f , false).OnComplete(() => 
			                                                                 {
				
				LockScreen.getInstance().unlockAll();
				
				// At level 21 clearData removes nothing, so the level-1 tiles stay listed.
				clearData(); 
				
				upLvNum = 1; 
				
				
			} );
			
		}
		
	}
	
}
