/*
 * Runs a rotating header banner. init asks a web service for banner entries, analysisJson stores
 * the displayable ones in list and starts getPng for web images, and checkDownloadDone, once every
 * image has reported, renumbers the entries 1..n, builds one page each, adds page dots and starts
 * auto-rotation. touchLeft and touchRight slide pages by one width, and startLoop calls touchLeft
 * on a timer. A tap opens an entry's link through panel_htmlInstantiate, while a tap flagged by
 * onDownBanner enlarges head2 (onButtonOn) until onButtonOff restores it. If downloads finish
 * while head2 is enlarged, page building waits for onButtonOff.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class PanelTitle : MonoBehaviour {
	public GameObject panelMenu;
	public GameObject InstantiateDot;
	public GameObject moveContent;
	public GameObject InstantiateSp;
	public GameObject[] arraySp;
	public GameObject[] arrayDot;
	/// <summary>
	/// Page size in header pixels; positions and collider sizes divide these by 100 to get local
	/// units.
	/// </summary>
	float headHeight;
	float headWidth;
	public GameObject localHead;
	public GameObject head1;
	public GameObject head2;
	public GameObject mask;
	/// <summary>
	/// Scale that onButtonOff tweens head2 back to.
	/// </summary>
	float head2Scale;
	bool isShowHead2;
	Vector3 head2Save;
	Title defaultTitle;
	/// <summary>
	/// Set when downloads finished while head2 was enlarged, so onButtonOff reruns
	/// checkDownloadDone.
	/// </summary>
	bool isCheck;
	bool isDownloadDone;
	bool isTouchBanner;
	Vector2 v2TouchDown;
	bool isMove;
	/// <summary>
	/// Count of displayable non-"0" entries; getPng raises downloadWeb once per finished image,
	/// success or failure, until the two match.
	/// </summary>
	int sumWeb;
	int sumLocal;
	int downloadWeb;
	public GameObject panel_htmlInstantiate;

	float pageSpeed = 0.4f;
	float pageFlip = 3.4f;
	int maxPage = 1;
	int currentPage = 1;

	/// <summary>
	/// Keyed first by the server's Sequence, then renumbered by checkDownloadDone to page numbers
	/// 1..maxPage; layout and touchClick look entries up by page number.
	/// </summary>
	Dictionary<int,Title> list = new Dictionary<int, Title>();

	void Start(){
		UIAdjustment ();
	}

	void UIAdjustment(){
		// When getXY's x is not above its y, width scales by getOnly and height stays 209;
		// otherwise width stays 640 and height shrinks. Example: getOnly 0.9 gives num 0.96,
		// height 209 - 96 = 113, head2Scale 113/209 ≈ 0.54.
		if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
			localHead.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(640f * UIadaptation.getOnly(),209f);
			headHeight = 209f;
			headWidth = 640f * UIadaptation.getOnly();
			head2Scale = UIadaptation.getOnly();
			head1.transform.localScale = new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1);
			head1.transform.localPosition = new Vector3(head1.transform.localPosition.x * UIadaptation.getOnly(),head1.transform.localPosition.y,0);
			head2.transform.localScale = new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1);
			head2.transform.localPosition = new Vector3(head2.transform.localPosition.x * UIadaptation.getOnly(),head2.transform.localPosition.y,0);
		} else {
			float num = 9.6f * (1 - UIadaptation.getOnly());
			localHead.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(640, 209f - num * 100);
			headHeight = 209f - num * 100;
			headWidth = 640;
			head2Scale = localHead.GetComponent<tk2dSlicedSprite>().dimensions.y/209f;
			head1.transform.localScale = new Vector3(head2Scale,head2Scale,1);
			head1.transform.localPosition = new Vector3(head1.transform.localPosition.x,head1.transform.localPosition.y * head2Scale,0);
			head2.transform.localScale = new Vector3(head2Scale,head2Scale,1);
			head2.transform.localPosition = new Vector3(head2.transform.localPosition.x,head2.transform.localPosition.y * head2Scale,0);
		}
	}

	void onKeyCode(KeyCode kc){
		if ((kc == KeyCode.A) || (kc == KeyCode.Escape)) {
			if (isShowHead2) {
				onButtonOff();
			}
		}
	}

	void onButtonOn(){
		stopLoop ();
		// Dots drop to sorting order -18 while head2 is enlarged; onButtonOff restores -15.
		if (arrayDot.Length > 0) {
			for (int i = 1; i <= maxPage; i++) {
				arrayDot[i-1].GetComponent<tk2dSlicedSprite>().SortingOrder = -18;
			}
		}

		keyMonitor.getInstance().CurrentReceiver = this.gameObject;
		isShowHead2 = true;
		LockScreen.getInstance ().lockAll ();
		// World position saved so onButtonOff can tween head2 back to it.
		head2Save = head2.transform.position;
		// The mask button stays disabled and the screen locked until the zoom-in tween completes.
		mask.GetComponent<tk2dButton> ().enabled = false;

		head2.transform.DOScale (new Vector3(3 * UIadaptation.getXY().x, 3 * UIadaptation.getXY().x, 1), 0.2f);
		head2.transform.DOMove (new Vector3(0,0.8f,-2), 0.2f).OnComplete (() => {
			mask.SetActive(true);
			mask.GetComponent<tk2dButton> ().enabled = true;
			LockScreen.getInstance ().unlockAll ();	
			});
	}

	void onButtonOff(){
		keyMonitor.getInstance ().CurrentReceiver = panelMenu;
		LockScreen.getInstance ().lockAll ();
		mask.SetActive(false);
		head2.transform.DOScale (new Vector3(head2Scale,head2Scale,1), 0.2f);
		// isShowHead2 is cleared before the deferred checkDownloadDone, otherwise that call would
		// only set isCheck again.
		head2.transform.DOMove (head2Save, 0.2f).OnComplete (() => {
			isShowHead2 = false;
			if (isCheck) {
				isCheck = false;
				checkDownloadDone();
			}
			startLoop();
			if (arrayDot.Length > 0) {
				for (int i = 1; i <= maxPage; i++) {
					arrayDot[i-1].GetComponent<tk2dSlicedSprite>().SortingOrder = -15;
				}
			}
			LockScreen.getInstance ().unlockAll ();	
			});
	}

	/// <summary>
	/// defaultTitle is the entry used whenever no banner data arrives; linktoswitch is set here
	/// only for the listed apkType values.
	/// </summary>
	void init(){
		defaultTitle = new Title ();
		defaultTitle.type = "0";
		defaultTitle.id = 1;
		defaultTitle.imageurl = string.Empty;
		if (StaticValue.apkType == APK_TYPE.JIAO_LIAN_YUAN || StaticValue.apkType == APK_TYPE.FEN_XIAO_XIAO_ZHANG) {
			defaultTitle.linktoswitch = "0";
		} else if (StaticValue.apkType == APK_TYPE.KE_LONG) {
			defaultTitle.linktoswitch = "1";
		}
		defaultTitle.linkto = "https://banners.example/res/banner/banner1/";
		string url = StaticValue.HttpHead+ "MobileWP.asmx/GetImgRotation?sRoleID=" + Role.GetInstance.Info[Role.RoleID];
		StartCoroutine ("getJson", url);
	}

	IEnumerator getJson(string url){
		WWW www = new WWW (url);

		// Yields until the request completes.
		while (!www.isDone) {
			yield return www;
		}

		// On a request error there is one page, localHead with the default entry;
		// checkDownloadDone is not run, so no dots or rotation.
		if (www.error != null) {
			arraySp = new GameObject[1];
			arraySp[0] = localHead;
			list.Add(defaultTitle.id,defaultTitle);
			isDownloadDone = true;
			Debug.Log("getJson : " + www.error);
		} else {
			string json = MyTool.getJsonStringFromXml(www.text);
			// A body starting with "1" or "0", or one that can't be read, is treated as having no
			// banner data and takes the same single-page fallback.
			if (json.Equals("error") || json.StartsWith("1") || json.StartsWith("0")) {
				arraySp = new GameObject[1];
				arraySp[0] = localHead;
				list.Add(defaultTitle.id,defaultTitle);
				isDownloadDone = true;
			} else {
				analysisJson (json);
			}
		}
	}

	/// <summary>
	/// Every call increments downloadWeb exactly once, so checkDownloadDone's count test passes
	/// only after the last image. A failed entry is removed from list, leaving a gap in the keys
	/// that checkDownloadDone closes by renumbering.
	/// </summary>
	IEnumerator getPng(Title title){
		WWW www = new WWW (title.imageurl);

		while (!www.isDone) {
			yield return www;
		}

		if (www.error != null) {
			list.Remove(title.id);
			title.dispose();
			title = null;
			downloadWeb++;
			checkDownloadDone();
		} else {
			Texture2D t2d = www.texture;
			Sprite s = Sprite.Create (t2d, new Rect (0, 0, t2d.width, t2d.height), new Vector2 (0.5f, 0.5f));
			title.sp = s;
			downloadWeb++;
			checkDownloadDone();
		}
	}

	void analysisJson(string str){
		// Wraps the array in an object so the parser can read it under "data".
		string name = "{\"data\":" + str + "}";
		MyJson.JsonNode_Object jsonObj = MyJson.Parse (name) as MyJson.JsonNode_Object;
		IList<MyJson.IJsonNode> dataList = jsonObj ["data"].AsList ();
		for (int i=1; i<=dataList.Count; i++) {
			IDictionary<string,MyJson.IJsonNode> d = dataList [i-1].asDict ();
			string str1 = d ["ImgDisplaySwitch"].ToString ();
			// Only entries with ImgDisplaySwitch "1" are kept; Type "0" counts as local, any other
			// Type as web.
			if (str1.Equals("1")) {
				string type = d ["Type"].ToString ();
				if(type.Equals("0")){
					sumLocal++;
					Title lTitle = new Title ();
					lTitle.type = d ["Type"].ToString ();
					lTitle.id = int.Parse(d ["Sequence"].ToString ());
					lTitle.imageurl = d ["ImgURL"].ToString ();
					lTitle.linkto = d ["LinkTo"].ToString ();
					lTitle.linktoswitch = d ["LinkToSwitch"].ToString ();
					list.Add(lTitle.id,lTitle);
				}else{
					sumWeb++;
					Title lTitle = new Title ();
					lTitle.type = d ["Type"].ToString ();
					lTitle.id = int.Parse(d ["Sequence"].ToString ());
					lTitle.imageurl = d ["ImgURL"].ToString ();
					lTitle.linkto = d ["LinkTo"].ToString ();
					lTitle.linktoswitch = d ["LinkToSwitch"].ToString ();
					list.Add(lTitle.id,lTitle);
				}
			}
		}
		if (sumWeb == 0)
			checkDownloadDone ();
		else {
			// Looks up keys 1..list.Count, so Sequence values are expected to run from 1 without
			// gaps; only Type "1" entries get a download.
			for (int j = 1; j <= list.Count; j++) {
				if (list[j].type.Equals("1")) {
					StartCoroutine ("getPng",list[j]);
				}
			}
		}
	}

	void checkDownloadDone(){
		// Returns without effect until every web download has reported.
		if (downloadWeb == sumWeb) {
			if(isShowHead2){
				isCheck = true;
			}else{
				if (sumWeb == 0) {
					arraySp = new GameObject[1];
					arraySp [0] = localHead;
					// No page shown at all: the local page takes the default entry.
					if (list.Count == 0) {
						list.Add(defaultTitle.id,defaultTitle);
					}
					isDownloadDone = true;
				} else {
					int webSP = 0;
					int localSP = 0;
					if (list.Count > 0) {
						foreach (KeyValuePair<int,Title> kvp in list) {
							if (kvp.Value.type.Equals ("1")) {
								webSP++;
							} else {
								localSP++;
							}
						}
						// localHead is destroyed when no local entry survives.
						if (localSP == 0) {
							Destroy (localHead);
						}
						maxPage = webSP + localSP;
						arraySp = new GameObject[webSP + localSP];
						if (webSP > 0) {
							int index = 1;
							// Walks old keys in ascending order and assigns compact page numbers.
							// Example: keys {1, 3, 4} after entry 2 failed become 1, 2, 3. Web
							// entries get a new InstantiateSp copy; local entries use localHead.
							for (int i=1; i<=sumLocal+sumWeb; i++) {
								if (list.ContainsKey (i)) {
									Title t = list[i];
									t.id = index;
									list.Remove (i);
									list.Add (index, t);
									if (t.type.Equals ("1")) {
										arraySp[index-1] = (GameObject)Instantiate(InstantiateSp);
									} else {
										arraySp [index - 1] = localHead;
									}
									index++;
								}
							}
							isDownloadDone = true;
						} else {
							// Only local entries are left, and they share localHead: one page, the
							// first of them as page 1.
							maxPage = 1;
							// Finds the lowest surviving key to serve as page 1.
							int first = 1;
							while (!list.ContainsKey(first)) {
								first++;
							}
							list[1] = list[first];
							arraySp = new GameObject[1];
							arraySp [0] = localHead;
							isDownloadDone = true;
						}
					} else {
						arraySp = new GameObject[1];
						arraySp [0] = localHead;
						list.Add(defaultTitle.id,defaultTitle);
						isDownloadDone = true;
					}
				}
				// Page i sits at x = (i-1) * headWidth/100 so pages line up side by side. A web
				// sprite is scaled to fill the page: headWidth 640 with a 1280-pixel texture gives
				// x scale 0.5, and dividing the collider size by that scale keeps it page-sized. y
				// = -headHeight/200 drops it half a page height. The object name is the page
				// number that touchClick parses.
				if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
					for (int i = 1; i <= arraySp.Length; i++) {
						if (list [i].type.Equals ("1")) {
							arraySp [i - 1].GetComponent<SpriteRenderer> ().sprite = list[i].sp;
							arraySp [i - 1].transform.parent = this.transform;
							arraySp [i - 1].transform.localScale = new Vector3 (headWidth / list[i].sp.texture.width, headHeight / list[i].sp.texture.height, 0);
							arraySp [i - 1].GetComponent<BoxCollider> ().size = new Vector3 (headWidth / 100 / arraySp [i - 1].transform.localScale.x,headHeight / 100 / arraySp [i - 1].transform.localScale.y, 0);
							arraySp [i - 1].transform.localPosition = new Vector3 ((i - 1) * headWidth / 100, -headHeight/200, 0);
							arraySp [i - 1].gameObject.name = i.ToString ();
							arraySp [i - 1].GetComponent<tk2dUIItem> ().OnDownUIItem += onDownTitle;
							arraySp [i - 1].GetComponent<tk2dUIItem> ().OnUpUIItem += onUpTitle;
						} else {
							arraySp [i - 1].transform.localPosition = new Vector3 ((i - 1) * headWidth / 100, 0, 0);
							arraySp [i - 1].gameObject.name = i.ToString ();
						}
					}
				} else {
					for (int i = 1; i <= arraySp.Length; i++) {
						if (list [i].type.Equals ("1")) {
							arraySp [i - 1].GetComponent<SpriteRenderer> ().sprite = list[i].sp;
							arraySp [i - 1].transform.parent = this.transform;
							arraySp [i - 1].transform.localScale = new Vector3 (headWidth / list[i].sp.texture.width, headHeight / list[i].sp.texture.height, 0);
							arraySp [i - 1].GetComponent<BoxCollider> ().size = new Vector3 (headWidth / 100 / arraySp [i - 1].transform.localScale.x,headHeight / 100 / arraySp [i - 1].transform.localScale.y, 0);
							arraySp [i - 1].transform.localPosition = new Vector3 ((i - 1) * headWidth / 100, -headHeight/200, 0);
							arraySp [i - 1].gameObject.name = i.ToString ();
							arraySp [i - 1].GetComponent<tk2dUIItem> ().OnDownUIItem += onDownTitle;
							arraySp [i - 1].GetComponent<tk2dUIItem> ().OnUpUIItem += onUpTitle;
						} else {
							arraySp [i - 1].transform.localPosition = new Vector3 ((i - 1) * headWidth / 100, 0, 0);
							arraySp [i - 1].gameObject.name = i.ToString ();
						}
					}
				}
				// Dots and rotation only appear with two or more pages.
				if (maxPage >= 2) {
					startLoop ();
					arrayDot = new GameObject[maxPage];
					float dotSize = 0.09f;
					float dotpad = 0.07f;
					for (int i = 1; i <= maxPage; i++) {
						arrayDot [i - 1] = (GameObject)Instantiate (InstantiateDot);
						arrayDot [i - 1].transform.parent = this.transform;
						// Centres the dot row within a 6.4-wide span starting at -3.2. Example, 3
						// dots: row width 3*0.09 + 2*0.07 = 0.41, margin (6.4 - 0.41)/2 = 2.995,
						// so the dots sit at x = -0.16, 0 and 0.16.
						arrayDot [i - 1].transform.localPosition = new Vector3 (-3.2f + (6.4f -maxPage * dotSize - (maxPage - 1) * dotpad)/2  + (i - 1) * dotpad + (i - 1) * dotSize + dotSize / 2, -headHeight/100 + dotSize, 0);
					}
					arrayDot [currentPage - 1].GetComponent<tk2dSlicedSprite> ().SetSprite ("yellowdot");
				}
			}
		}
	}

	void startLoop(){
		// The Z-scale tween is used as a timer: after a pageFlip delay plus a pageFlip-long tween
		// (6.8 s with the defaults) it calls touchLeft. Killing first keeps only one timer;
		// stopLoop kills every tween on this transform.
		DOTween.Kill (this.transform);
		transform.DOScaleZ (1f, pageFlip).SetDelay (pageFlip).OnStepComplete (() => {
			touchLeft(); });
	}

	void stopLoop(){
		DOTween.Kill (this.transform);
	}

	void onDownTitle(tk2dUIItem item){
		v2TouchDown = Input.mousePosition;
	}

	void onUpTitle(tk2dUIItem item){
		// A horizontal move of 2 pixels or more is a swipe: rightwards shows the previous page,
		// leftwards the next. Otherwise a press flagged by onDownBanner enlarges head2, and a
		// plain tap opens the link.
		Vector2 disTouch = new Vector2 (Input.mousePosition.x, Input.mousePosition.y) - v2TouchDown;
		if (disTouch.x >= 2) {
			isTouchBanner = false;
			touchRight ();
		} else if (disTouch.x <= -2) {
			isTouchBanner = false;
			touchLeft ();
		} else if (isTouchBanner) {
			isTouchBanner = false;
			touchCode();
		} else {
			isTouchBanner = false;
			touchClick(item);
		}
	}

	void onDownBanner(tk2dUIItem item){
		isTouchBanner = true;
	}

	void touchLeft(){
		// Ignored while a slide runs or when there is only one page.
		if (isMove || maxPage == 1) {
			return;
		}
		isMove = true;
		// Wraps around: with 3 pages, page 3 is followed by page 1.
		int rightPage = currentPage + 1 > maxPage ? 1 : currentPage + 1;
		// The next page is placed one width to the right, and both pages move under moveContent,
		// which slides one width left. On completion they return to this transform, which keeps
		// their world positions, and moveContent resets to 0 for the next slide.
		arraySp [rightPage - 1].transform.localPosition = new Vector3 (headWidth / 100f, arraySp [rightPage - 1].transform.localPosition.y, 0);
		arraySp [rightPage - 1].transform.parent = moveContent.transform;
		arraySp [currentPage - 1].transform.parent = moveContent.transform;
		moveContent.transform.DOLocalMoveX (-headWidth / 100, pageSpeed).SetRelative ().OnComplete (() => {
			arraySp [rightPage - 1].transform.parent = this.transform;
			arraySp [currentPage - 1].transform.parent = this.transform;
			moveContent.transform.localPosition = new Vector3 (0, 0, 0);
			isMove = false;
			// Moves the yellow dot to the new page and restarts the timer.
			arrayDot [currentPage - 1].GetComponent<tk2dSlicedSprite> ().SetSprite ("whitedot");
			currentPage = rightPage;
			arrayDot [currentPage - 1].GetComponent<tk2dSlicedSprite> ().SetSprite ("yellowdot");
			startLoop ();
		});
	}

	void touchRight(){
		if (isMove || maxPage == 1) {
			return;
		}
		isMove = true;
		// Mirror of touchLeft: the previous page wraps from 1 to maxPage and enters from the left.
		int leftPage = currentPage- 1 < 1 ? maxPage : currentPage - 1;
		arraySp [leftPage - 1].transform.localPosition = new Vector3 (-headWidth / 100f, arraySp [leftPage - 1].transform.localPosition.y, 0);
		arraySp [leftPage - 1].transform.parent = moveContent.transform;
		arraySp [currentPage - 1].transform.parent = moveContent.transform;
		moveContent.transform.DOLocalMoveX (headWidth / 100, pageSpeed).SetRelative ().OnComplete (() => {
			arraySp [leftPage - 1].transform.parent = this.transform;
			arraySp [currentPage - 1].transform.parent = this.transform;
			moveContent.transform.localPosition = new Vector3 (0, 0, 0);
			isMove = false;
			arrayDot [currentPage - 1].GetComponent<tk2dSlicedSprite> ().SetSprite ("whitedot");
			currentPage = leftPage;
			arrayDot [currentPage - 1].GetComponent<tk2dSlicedSprite> ().SetSprite ("yellowdot");
			startLoop ();
		});
	}
	/// <summary>
	/// Before downloads finish, defaultTitle's link is used instead of the page's entry. The URL
	/// goes into StaticValue.htmlUrl before the panel is created, and the screen is locked.
	/// </summary>
	void touchClick(tk2dUIItem item){
		if (isDownloadDone) {
			int id = int.Parse(item.gameObject.name);
			if (list [id].linktoswitch.Equals("1")) {
				string htmlUrl = list [id].linkto;
				StaticValue.htmlUrl = htmlUrl;
				LockScreen.getInstance ().lockAll ();
				Instantiate (panel_htmlInstantiate);
			}
		} else {
			if (defaultTitle.linktoswitch.Equals ("1")) {
				string htmlUrl = defaultTitle.linkto;
				StaticValue.htmlUrl = htmlUrl;
				LockScreen.getInstance ().lockAll ();
				Instantiate (panel_htmlInstantiate);
			}
		}
	}

	/// <summary>
	/// Ignored during a slide so head2 does not zoom while pages are moving.
	/// </summary>
	void touchCode(){
		if (isMove) {
			return;
		}
		onButtonOn ();
	}
}
