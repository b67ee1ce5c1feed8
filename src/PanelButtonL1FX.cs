/*
 * Drives a drill-down statistics panel built from tk2d UI pieces. It slides in, fetches a summary
 * list over HTTP, and lets the user step into deeper lists, each on its own sliding layer: a
 * second-level list, a per-person list, a per-person record list, a timing layer and a separate
 * statistics list. The integer upLvNum records which layer is showing, and every refresh, parse,
 * clear, error and back step branches on it, so it must be set before a request starts. Requests
 * go through the sendHttp coroutine, which clears the current level's rows and hands the reply to
 * analysisJson to build rows, stack them in a column and size the scroll area. Tile clicks move
 * down a level and onButtonBack reverses one step. LockScreen holds input during each 0.15-second
 * slide, and the active state of progress doubles as a busy flag that blocks new clicks and
 * refreshes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static MyJson;
using DG.Tweening;

public class PanelButtonL1FX : MonoBehaviour {

    /// <summary>
    /// Busy indicator. While it is active, onButtonReflesh, onButtonInfo, onButtonTime and
    /// onButtonPerson return early; sendHttp, analysisJson or onError hides it when a reply is
    /// handled. Its child named "progress" is the part init spins.
    /// </summary>
    public GameObject progress;
    /// <summary>
    /// Prefabs cloned once per row in analysisJson, one per level: lv1, lv2, lv2_p2 (the statistics
    /// list), lv3 and lv4.
    /// </summary>
    public GameObject tileInstantiatelv1;
    public GameObject tileInstantiatelv2;
    public GameObject tileInstantiatelv2_p2;
    public GameObject tileInstantiatelv3;
    public GameObject tileInstantiatelv4;
    /// <summary>
    /// Parents for the cloned rows. analysisJson resets each to local position zero so rows laid
    /// out from titleDownPosY start at the top.
    /// </summary>
    public GameObject contentlv1;
    public GameObject contentlv2;
    public GameObject contentlv2_p2;
    public GameObject contentlv3;
    public GameObject contentlv4;
    /// <summary>
    /// Sliding layers, one per level. init parks upL2, upL2_p2, upL3, upL4 and upL4_p2 to the right
    /// at x = 6.4, and navigation tweens them between 6.4 and 0.
    /// </summary>
    public GameObject upL1;
    public GameObject upL2;
    public GameObject upL2_p2;
    public GameObject upL3;
    public GameObject upL4;
    public GameObject upL4_p2;

    /// <summary>
    /// Objects carrying the tk2dUIScrollableArea whose visible length, content length and scroll
    /// bar analysisJson sets after each load.
    /// </summary>
    public GameObject panel_scorlllv1;
    public GameObject panel_scorlllv2;
    public GameObject panel_scorlllv2_p2;
    public GameObject panel_scorlllv3;
    public GameObject panel_scorlllv4;

    /// <summary>
    /// Header text. It changes with the level and is restored by onButtonBack from allNum or
    /// titleName.
    /// </summary>
    public TextMesh title;
    /// <summary>
    /// Dismissible tip strips for levels 1, 2 and 3. Once onButtonClose destroys tip2 or tip3,
    /// Unity's overloaded null comparison makes them test as null in clearData and analysisJson.
    /// </summary>
    public GameObject tip1;
    public GameObject tip2;
    public GameObject tip3;

    /// <summary>
    /// Row counts from the last parse, multiplied by the row height to get ContentLength.
    /// </summary>
    private int tileNumlv1;
    private int tileNumlv2;
    private int tileNumlv2_p2;
    private int tileNumlv3;
    private int tileNumlv4;

    public GameObject buttonReflesh;
    public GameObject buttonStatistics;
    /// <summary>
    /// Key receiver that was current before this panel took over; it is handed back when the panel
    /// closes from level 1.
    /// </summary>
    private GameObject saveKeyGo;

    /// <summary>
    /// Rows currently on screen per level. clearData unsubscribes their handlers and destroys them
    /// before each list is emptied.
    /// </summary>
    private List<GameObject> tileListlv1 = new List<GameObject>();
    private List<GameObject> tileListlv2 = new List<GameObject>();
    private List<GameObject> tileListlv2_p2 = new List<GameObject>();
    private List<GameObject> tileListlv3 = new List<GameObject>();
    private List<GameObject> tileListlv4 = new List<GameObject>();

    /// <summary>
    /// Last highlighted row at level 1 and at level 2. On a new click its MeshRenderer is switched
    /// off and the clicked row's is switched on, so one row per level shows as selected.
    /// </summary>
    private GameObject numGO;
    private GameObject numGO2;

    /// <summary>
    /// Row pitch per level in local units. Row i is centred at titleDownPosY - height / 2 - (i - 1)
    /// * height, and the content length is count * height.
    /// </summary>
    private float tileHeightlv1 = 1.14f;
    private float tileHeightlv2 = 1.14f;
    private float tileHeightlv2_p2 = 0.75f;
    private float tileHeightlv3 = 3.2f;
    private float tileHeightlv4 = 0.9f;

    /// <summary>
    /// Local y of the top edge of the first row, shared by all levels. clearData sets 3.278 while a
    /// tip strip is showing and 3.778 once it is gone; the 0.5 difference matches the upward shift
    /// in onButtonClose.
    /// </summary>
    private float titleDownPosY = 3.278f;     

    /// <summary>
    /// Maps a level-1 row name (its 1-based index as text) to the first number of that row's data.
    /// A value of "0" makes onButtonInfo ignore the click.
    /// </summary>
    private Dictionary<string, string> codeDic = new Dictionary<string, string>();

    /// <summary>
    /// Current level: 1, 2, 3 and 4 are the drill-down lists, 21 is the statistics list and 41 is
    /// the timing layer, which loads nothing. It is set in each slide-in's OnComplete before the
    /// request, because clearData and analysisJson pick their branch from it.
    /// </summary>
    private int upLvNum = 1;
    
    /// <summary>
    /// Query values for the level 4, 2 and 3 requests, copied from the clicked row. lv2Code comes
    /// from a level-1 row name, lv3Code from a level-2 row name (its GKDWID), and lv4Code from a
    /// level-3 row's SFZMHM text. lv2Code is also sent with the level-3 request.
    /// </summary>
    private string lv4Code;
    private string lv2Code = "1";
    private string lv3Code = "1";

    /// <summary>
    /// True once onScroll has run since the last press on a row; click handlers then ignore the
    /// release so a drag does not navigate.
    /// </summary>
    private bool isScroll;

    /// <summary>
    /// Level-1 row label saved when entering level 2 and put back into the title when leaving level
    /// 4 or 41.
    /// </summary>
    private string titleName;

    /// <summary>
    /// Total parsed from the level-1 reply. It stays empty until a level-1 load succeeds, which
    /// onButtonBack checks when leaving level 21.
    /// </summary>
    private string allNum = string.Empty;

	// Use this for initialization
	void Start () {
        // Order matters here: the layers are scaled and anchored before init positions them, and
        // the key receiver is taken before any input can arrive.
        UIAdjustment();
        setCurrentKeyGO();
        init();
	}
	
	// Update is called once per frame
	void Update () {
        
	}

    /// <summary>
    /// When getXY().x does not exceed getXY().y, every layer is scaled uniformly by getOnly(). In
    /// both cases upL1 is anchored to the main camera.
    /// </summary>
    void UIAdjustment()
    {
        if (UIadaptation.getXY().x <= UIadaptation.getXY().y)
        {
            upL1.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1f);
            upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera;
            upL2.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1f);
            upL2_p2.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1f);
            upL3.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1f);
            upL4.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1f);
            upL4_p2.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1f);
        }
        else
        {
            upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera;
        }
    }

    /// <summary>
    /// Makes this object the keyMonitor receiver so onKeyCode gets key presses, and keeps the
    /// previous receiver for onButtonBack to hand back.
    /// </summary>
    void setCurrentKeyGO()
    {
        saveKeyGo = keyMonitor.getInstance().CurrentReceiver;
        keyMonitor.getInstance().CurrentReceiver = this.gameObject;
    }

    void onKeyCode(KeyCode kc)
    {
        // A and Escape both step back one level, or close the panel at level 1.
        if (kc == KeyCode.A || kc == KeyCode.Escape)
        {
            onButtonBack();
        }
    }

    void init()
    {
        // Slides the panel in; the unlockAll in OnComplete releases the input lock only once the
        // slide ends.
        transform.DOLocalMoveX(0, 0.15f).OnComplete(()=>{
            LockScreen.getInstance().unlockAll();

            // Parks the deeper layers off screen at x = 6.4, level with upL1. The z values are -2
            // for upL2 and upL2_p2, -4 for upL3, and -5 for upL4 and upL4_p2, giving each depth of
            // the drill-down its own z.
            upL2.transform.localPosition = new Vector3(6.4f, upL1.transform.localPosition.y, -2f);
            upL2_p2.transform.localPosition = new Vector3(6.4f, upL1.transform.localPosition.y, -2f);
            upL3.transform.localPosition = new Vector3(6.4f, upL1.transform.localPosition.y, -4f);
            upL4.transform.localPosition = new Vector3(6.4f, upL1.transform.localPosition.y, -5f);
            upL4_p2.transform.localPosition = new Vector3(6.4f, upL1.transform.localPosition.y, -5f);

            // Starts the level-1 request. The coroutine runs here only to its first yield, so the
            // spinner below is active before any reply is handled.
            onButtonRefleshlv1();
            
            progress.SetActive(true);
            // Turns the child a full turn per second, looping without end (-1); the tween keeps
            // running while the object is hidden.
            progress.transform.FindChild("progress").DOLocalRotate(new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360).SetLoops(-1);

        });
    }

    /// <summary>
    /// Refresh button. It is ignored while a request is in flight; otherwise it shows the spinner
    /// and reissues the request for the current level.
    /// </summary>
    void onButtonReflesh()
    {
        if (progress.activeSelf)
        {
            return;
        }
        progress.SetActive(true);

        if (upLvNum == 1)
        {
            onButtonRefleshlv1();
        }
        else if (upLvNum == 2)
        {
            onButtonRefleshlv2();
        }
        else if (upLvNum == 21)
        {
            onButtonRefleshlv2_p2();
        }
        else if (upLvNum == 3)
        {
            onButtonRefleshlv3();
        }
        else if (upLvNum == 4)
        {
            onButtonRefleshlv4();
        }
    }

    void onButtonRefleshlv1()
    {
        string gkdwId = Role.GetInstance.Info[Role.GKDWID];
        string dbName = Role.GetInstance.Info[Role.DBName];

        string url = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal_By_GW_Master_NewOldCnt?sDBName=" + dbName;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal_By_GW_Master_NewOldCnt?sDBName=" + dbName;
        }
        else
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal_By_GW_Master_NewOldCnt?sDBName=" + dbName;
        }
        // Started by name so onButtonBack and onButtonStatistics can cancel it with
        // StopCoroutine("sendHttp").
        StartCoroutine("sendHttp", url);
    }

    void onButtonRefleshlv2()
    {
        string dbName = Role.GetInstance.Info[Role.DBName];
        string url = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // lv2Code is the level-1 row index text set in onButtonInfo, or "1" before any row was
            // clicked.
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal_For_Master_NewOldCnt?sGWDM=" + lv2Code + "&sDBName=" + dbName;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal_For_Master_NewOldCnt?sGWDM=" + lv2Code + "&sDBName=" + dbName;
        }
        else
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal_For_Master_NewOldCnt?sGWDM=" + lv2Code + "&sDBName=" + dbName;
        }

        StartCoroutine("sendHttp", url);
    }

    void onButtonRefleshlv2_p2()
    {
        string jypId = string.Empty;
        string dbName = Role.GetInstance.Info[Role.DBName];
        string jlyId = Role.GetInstance.Info[Role.JLYID];
        string url = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal3years?sDBName=" + dbName + "&sGKDWID=" + jypId + "&sJLY=" + jlyId;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal3years?sDBName=" + dbName + "&sGKDWID=" + jypId + "&sJLY=" + jlyId;
        }
        else
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentTotal3years?sDBName=" + dbName + "&sGKDWID=" + jypId + "&sJLY=" + jlyId;
        }

        StartCoroutine("sendHttp", url);
    }

    void onButtonRefleshlv3()
    {
        string dbName = Role.GetInstance.Info[Role.DBName];
        string url = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Sends both lv3Code (the level-2 row's GKDWID) and lv2Code from the earlier level-1
            // click.
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentDetail_NewOldCnt3years?sGKDWID=" + lv3Code + "&sDBName=" + dbName + "&sJDCode=" + lv2Code;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentDetail_NewOldCnt3years?sGKDWID=" + lv3Code + "&sDBName=" + dbName + "&sJDCode=" + lv2Code;
        }
        else
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentDetail_NewOldCnt3years?sGKDWID=" + lv3Code + "&sDBName=" + dbName + "&sJDCode=" + lv2Code;
        }

        StartCoroutine("sendHttp", url);
    }

    void onButtonRefleshlv4()
    {
        string dbName = Role.GetInstance.Info[Role.DBName];
        string url = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // lv4Code is the SFZMHM text read from the clicked level-3 row in onButtonPerson.
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentFlow?sSFZMHM=" + lv4Code + "&sDBName=" + dbName;
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentFlow?sSFZMHM=" + lv4Code + "&sDBName=" + dbName;
        }
        else
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentFlow?sSFZMHM=" + lv4Code + "&sDBName=" + dbName;
        }
        StartCoroutine("sendHttp", url);
    }

    /// <summary>
    /// Downloads url and routes the outcome. A transport error goes to onError; otherwise the
    /// current level is cleared and the payload is checked, then either reported or parsed.
    /// </summary>
    IEnumerator sendHttp(string url)
    {
        WWW www = new WWW(url);
        // Yields until Unity's WWW download finishes.
        while (!www.isDone)
        {
            yield return www;
        }
        // Transport failures leave the existing rows in place.
        if (www.error != null)
        {
            onError(www.error);
        }
        else
        {
            // Rows of the current level are removed before the body is inspected, so an "error" or
            // no-data reply still leaves the list empty.
            clearData();

            string str = www.text;
            // MyTool.getJsonStringFromXml extracts the payload. The text "error" and any payload
            // starting with "1" are handled as a connection error and a no-data reply: each shows
            // a bottom toast and ends the busy state.
            string json = MyTool.getJsonStringFromXml(str);
            if (json.Equals("error"))
            {
                progress.SetActive(false);
                GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);              
            }
            else if (json.StartsWith("1"))
            {
                progress.SetActive(false);
                GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("无信息", ToastGravity.ToastGravityBottom);              
            }
            else
            {
                // analysisJson hides the spinner itself once the rows are built.
                analysisJson(json);
            }
        }
    }

    /// <summary>
    /// Shows the connection-error toast, logs the detail and hides the spinner for the levels that
    /// issue requests.
    /// </summary>
    void onError(string error)
    {
        GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);       

        Debug.Log(error);
        if (upLvNum == 1)
        {
            progress.SetActive(false);
        }
        else if (upLvNum == 2)
        {
            progress.SetActive(false);
        }
        else if (upLvNum == 21)
        {
            progress.SetActive(false);
        }
        else if (upLvNum == 3)
        {
            progress.SetActive(false);
        }
        else if (upLvNum == 4)
        {
            progress.SetActive(false);
        }
    }

    /// <summary>
    /// Tears down the rows of the level in upLvNum and resets titleDownPosY for the next layout.
    /// Callers must run it while upLvNum still names the level being cleared.
    /// </summary>
    void clearData()
    {
        if (upLvNum == 1)
        {
            for (int i = 0; i <= tileListlv1.Count - 1; i++)
            {
                // Handlers are removed before Destroy. A new delegate for the same method and
                // target compares equal, so -= matches the one added in analysisJson.
                tileListlv1[i].GetComponent<tk2dUIItem>().OnClickUIItem -= new System.Action<tk2dUIItem>(onButtonInfo);
                tileListlv1[i].GetComponent<tk2dUIItem>().OnDownUIItem -= new System.Action<tk2dUIItem>(onButtonItemDown);
                Destroy(tileListlv1[i]);
            }

            tileListlv1.Clear();
            // codeDic is rebuilt on each level-1 load, since Dictionary.Add would throw on row
            // names "1", "2"… left from a previous load.
            codeDic.Clear();
        }
        else if (upLvNum == 2)
        {
            // While the tip strip still exists, it is hidden during the load and rows start at
            // 3.278. Once onButtonClose has destroyed it, the scroll panel is placed at y = -4.8
            // and rows start 0.5 higher, at 3.778.
            if (tip2 != null)
            {
                tip2.SetActive(false);

                titleDownPosY = 3.278f;
            }
            else
            {
                panel_scorlllv2.transform.localPosition = new Vector3(0, -4.8f, 0);

                titleDownPosY = 3.778f;
               
            }
            for (int i = 0; i <= tileListlv2.Count - 1; i++)
            {
                tileListlv2[i].GetComponent<tk2dUIItem>().OnClickUIItem -= new System.Action<tk2dUIItem>(onButtonInfo);
                tileListlv2[i].GetComponent<tk2dUIItem>().OnDownUIItem -= new System.Action<tk2dUIItem>(onButtonItemDown);
                Destroy(tileListlv2[i]);
            }

            tileListlv2.Clear();
        }
        else if (upLvNum == 21)
        {
            titleDownPosY = 3.778f;

            // Statistics rows carry no click handlers, so destroying them is enough.
            for (int i = 0; i <= tileListlv2_p2.Count - 1; i++)
            {
                Destroy(tileListlv2_p2[i]);
            }

            tileListlv2_p2.Clear();
        }
        else if (upLvNum == 3)
        {
            if (tip3 != null)
            {
                tip3.SetActive(false);

                titleDownPosY = 3.278f;
            }
            else
            {
                panel_scorlllv3.transform.localPosition = new Vector3(0, -4.8f, 0);
                              
                titleDownPosY = 3.778f;
            }

            for (int i = 0; i <= tileListlv3.Count - 1; i++)
            {
                // Level-3 rows have subscriptions on the row itself and on its buttonCall and
                // buttonPerson children, mirroring those added in analysisJson.
                tileListlv3[i].transform.FindChild("buttonCall").GetComponent<tk2dUIItem>().OnClickUIItem -= new System.Action<tk2dUIItem>(onButtonCall);
                tileListlv3[i].transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnClickUIItem -= new System.Action<tk2dUIItem>(onButtonTime);
                tileListlv3[i].transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnDownUIItem -= new System.Action<tk2dUIItem>(onButtonItemDown);


                tileListlv3[i].GetComponent<tk2dUIItem>().OnClickUIItem -= new System.Action<tk2dUIItem>(onButtonPerson);
                tileListlv3[i].GetComponent<tk2dUIItem>().OnDownUIItem -= new System.Action<tk2dUIItem>(onButtonItemDown);
                Destroy(tileListlv3[i]);
            }

            tileListlv3.Clear();
        }
        else if (upLvNum == 4)
        {
            titleDownPosY = 3.778f;

            // Level-4 rows, like statistics rows, have no handlers to remove.
            for (int i = 0; i <= tileListlv4.Count - 1; i++)
            {
                Destroy(tileListlv4[i]);
            }

            tileListlv4.Clear();
        }
        else if (upLvNum == 41)
        {
            // The timing layer creates no rows; only the layout origin is reset.
            titleDownPosY = 3.778f;
        }
    }

    /// <summary>
    /// Builds the rows for the current level from the payload, then resets the content position and
    /// sizes the scroll area, ending by hiding the spinner. Level 1 and 21 payloads are delimited
    /// text; levels 2, 3 and 4 are JSON arrays.
    /// </summary>
    void analysisJson(string str)
    {
        if (upLvNum == 1)
        {
            // Level-1 text is entries split by ';' after dropping the final character, each entry
            // "label:a,b,c". The last three pieces are not rows, and the first of them carries the
            // total after ':'. Example: "X:5,2,3;Y:0,0,0;T:5;p;q;" trims to five pieces, so
            // tileNumlv1 = 2 and allNum becomes "5".
            str = str.Substring(0, str.Length - 1);

            string[] arr = str.Split(';');
            tileNumlv1 = arr.Length - 3;              

            for (int i = 1; i <= tileNumlv1; i++)
            {
                string[] cell = arr[i - 1].Split(':');

                GameObject tile = (GameObject)Instantiate(tileInstantiatelv1);
                tileListlv1.Add(tile);
                tile.transform.parent = contentlv1.transform;
                // The 1-based index becomes the row's name; onButtonInfo reads it back as lv2Code
                // and as the codeDic key.
                tile.name = i.ToString();
                // Example with titleDownPosY 3.278 and height 1.14: row 1 sits at y 2.708, row 2
                // at 1.568 and row 3 at 0.428.
                tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv1 / 2 - (i - 1) * (tileHeightlv1), 0);
                tile.transform.localScale = new Vector3(1f, 1f, 1f);

                tile.GetComponent<tk2dUIItem>().OnClickUIItem += new System.Action<tk2dUIItem>(onButtonInfo);
                tile.GetComponent<tk2dUIItem>().OnDownUIItem += new System.Action<tk2dUIItem>(onButtonItemDown);

                string eleName = "name";
                string content = cell[0];
                setElement(tile, eleName, content);

                eleName = "nameState";
                // The same label goes into "nameState", which setElement does not rescale;
                // onButtonInfo copies it into the title.
                setElement(tile, eleName, cell[0]);

                // arr2[0] is shown as the count and stored in codeDic; info2 shows arr2[2] before
                // arr2[1]. Example: "X:5,2,3" gives "5人" and "( 3 / 2 )".
                string[] arr2 = cell[1].Split(',');
                codeDic.Add(i.ToString(), arr2[0]);

                eleName = "info1";
                setElement(tile, eleName, arr2[0] + "人");

                eleName = "info2";
                setElement(tile, eleName, "( " + arr2[2] + " / " + arr2[1] + " )");
            }

            string[] arr3 = arr[arr.Length - 3].Split(':');
            allNum  = arr3[1];
            title.text = "进度统计-在学" + allNum;

            // Content returns to zero so the scroll offset of a previous load does not carry over.
            contentlv1.transform.localPosition = Vector3.zero;

            // Visible length is measured from the world y of the list top down to a bottom edge.
            // When x <= y it is top minus -4.8, then divided by getXY().x. Otherwise the
            // expression parses as top + 4.8 * getXY().y, because the unary minus binds to 9.6
            // before the multiply and divide. Example: top at world y 3.0 with x = 1 gives 7.8.
            float visibleAreaLength = 0;
            if (UIadaptation.getXY().x <= UIadaptation.getXY().y)
            {
                visibleAreaLength = contentlv1.transform.TransformPoint(new Vector3(0f, titleDownPosY, 0f)).y - -4.8f;
                visibleAreaLength /= UIadaptation.getXY().x;
            }
            else
            {
                visibleAreaLength = contentlv1.transform.TransformPoint(new Vector3(0f, titleDownPosY, 0f)).y - -9.6f * UIadaptation.getXY().y / 2;
            }
            panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = visibleAreaLength;
            // ContentLength is rows times pitch; for example, 10 rows at 1.14 give 11.4. The
            // scroll bar length matches the visible length, and the position returns to the top
            // without raising scroll events.
            panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv1 * tileHeightlv1;
            panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = visibleAreaLength;

            panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);

            tip1.SetActive(true);
        }
        else if (upLvNum == 2)
        {
            // The reply is a bare JSON array. Wrapping it as {"data": ...} lets MyJson.Parse
            // return an object whose "data" entry can be read as a list.
            str = "{\"data\":" + str + "}";
            JsonNode_Object json = MyJson.Parse(str) as JsonNode_Object;
            IList<IJsonNode> list = json["data"].AsList();

            tileNumlv2 = list.Count;

            for (int i = 1; i <= tileNumlv2; i++)
            {
                GameObject tile = (GameObject)Instantiate(tileInstantiatelv2);
                tileListlv2.Add(tile);
                tile.transform.parent = contentlv2.transform;
                tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv2 / 2 - (i - 1) * (tileHeightlv2), 0);
                tile.transform.localScale = new Vector3(1f, 1f, 1f);

                tile.GetComponent<tk2dUIItem>().OnClickUIItem += new System.Action<tk2dUIItem>(onButtonInfo);
                tile.GetComponent<tk2dUIItem>().OnDownUIItem += new System.Action<tk2dUIItem>(onButtonItemDown);

                IDictionary<string, IJsonNode> dict = list[i - 1].asDict();

                string eleName = string.Empty;
                eleName = "GKDWNAME";
                string content = dict[eleName].ToString();
                setElement(tile, eleName, content);

                eleName = "info1";
                setElement(tile, eleName, dict["rs"].ToString() + "人");

                eleName = "info2";
                setElement(tile, eleName, "( " + dict["LastYear"].ToString() + " / " + dict["CurrentYear"].ToString() + " )");

                eleName = "GKDWID";
                // The row name is the GKDWID value, which onButtonInfo later passes on as lv3Code.
                tile.name = dict[eleName].ToString();
            }

            list.Clear();
            json.Clear();

            contentlv2.transform.localPosition = Vector3.zero;

            float visibleAreaLength = 0;
            if (UIadaptation.getXY().x <= UIadaptation.getXY().y)
            {
                visibleAreaLength = contentlv2.transform.TransformPoint(new Vector3(0f, titleDownPosY, 0f)).y - -4.8f;
                visibleAreaLength /= UIadaptation.getXY().x;
            }
            else
            {
                visibleAreaLength = contentlv2.transform.TransformPoint(new Vector3(0f, titleDownPosY, 0f)).y - -9.6f * UIadaptation.getXY().y / 2;
            }

            panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = visibleAreaLength;
            panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv2 * tileHeightlv2;
            panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = visibleAreaLength;

            panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);


            // The tip shows again only if it has not been closed.
            if (tip2 != null)
            {
                tip2.SetActive(true);
            }
        }
        else if (upLvNum == 21)
        {
            // Statistics text uses the same ';' and ':' format as level 1, but every piece is a
            // row: "a:b" puts a in info1 and b in info2.
            str = str.Substring(0, str.Length - 1);

            string[] arr = str.Split(';');
            tileNumlv2_p2 = arr.Length;

            for (int i = 1; i <= tileNumlv2_p2; i++)
            {
                string[] cell = arr[i - 1].Split(':');

                GameObject tile = (GameObject)Instantiate(tileInstantiatelv2_p2);
                tileListlv2_p2.Add(tile);
                tile.transform.parent = contentlv2_p2.transform;
                tile.name = i.ToString();
                tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv2_p2 / 2 - (i - 1) * (tileHeightlv2_p2), 0);
                tile.transform.localScale = new Vector3(1f, 1f, 1f);

                string eleName = "info1";
                setElement(tile, eleName, cell[0]);

                eleName = "info2";
                setElement(tile, eleName, cell[1]);
            }

            contentlv2_p2.transform.localPosition = Vector3.zero;

            float visibleAreaLength = 0;
            if (UIadaptation.getXY().x <= UIadaptation.getXY().y)
            {
                visibleAreaLength = contentlv2_p2.transform.TransformPoint(new Vector3(0f, titleDownPosY, 0f)).y - -4.8f;
                visibleAreaLength /= UIadaptation.getXY().x;
            }
            else
            {
                visibleAreaLength = contentlv2_p2.transform.TransformPoint(new Vector3(0f, titleDownPosY, 0f)).y - -9.6f * UIadaptation.getXY().y / 2;
            }

            panel_scorlllv2_p2.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = visibleAreaLength;
            panel_scorlllv2_p2.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv2_p2 * tileHeightlv2_p2;
            panel_scorlllv2_p2.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = visibleAreaLength;

            panel_scorlllv2_p2.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
        }
        else if (upLvNum == 3)
        {
            str = "{\"data\":" + str + "}";
            JsonNode_Object json = MyJson.Parse(str) as JsonNode_Object;
            IList<IJsonNode> list = json["data"].AsList();

            tileNumlv3 = list.Count;

            for (int i = 1; i <= tileNumlv3; i++)
            {
                GameObject tile = (GameObject)Instantiate(tileInstantiatelv3);
                tileListlv3.Add(tile);
                tile.transform.parent = contentlv3.transform;
                tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv3 / 2 - (i - 1) * (tileHeightlv3), 0);
                tile.transform.localScale = new Vector3(1f, 1f, 1f);

                // Each row has three touch targets: buttonCall dials, buttonPerson opens the
                // timing layer, and the row itself opens level 4. Presses on the row and on
                // buttonPerson reset isScroll.
                tile.transform.FindChild("buttonCall").GetComponent<tk2dUIItem>().OnClickUIItem += new System.Action<tk2dUIItem>(onButtonCall);
                tile.transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnClickUIItem += new System.Action<tk2dUIItem>(onButtonTime);             
                tile.transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnDownUIItem += new System.Action<tk2dUIItem>(onButtonItemDown);

                tile.GetComponent<tk2dUIItem>().OnClickUIItem += new System.Action<tk2dUIItem>(onButtonPerson);
                tile.GetComponent<tk2dUIItem>().OnDownUIItem += new System.Action<tk2dUIItem>(onButtonItemDown);

                IDictionary<string, IJsonNode> dict = list[i - 1].asDict();

                // CurrentYear "0" shows the row background, and "2" also tints it (255, 234, 209).
                // Other values leave the renderer as the prefab has it.
                if (dict["CurrentYear"].ToString().Equals("0"))
                {
                    tile.GetComponent<MeshRenderer>().enabled = true;
                }
                else if (dict["CurrentYear"].ToString().Equals("2"))
                {
                    tile.GetComponent<tk2dSlicedSprite>().color = new Color(255 / 255f, 234 / 255f, 209 / 255f);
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

                // The unit name gets " - " plus jlcbh appended when jlcbh is non-empty; setElement
                // then widens the "gkdwnamebg" sprite to fit.
                eleName = "gkdwname";
                if (dict["jlcbh"].ToString().Equals(string.Empty))
                {
                    setElement(tile, eleName, dict[eleName].ToString());
                }
                else
                {
                    setElement(tile, eleName, dict[eleName].ToString() + " - " + dict["jlcbh"].ToString());
                }
            }

            list.Clear();
            json.Clear();

            contentlv3.transform.localPosition = Vector3.zero;

            float visibleAreaLength = 0;
            if (UIadaptation.getXY().x <= UIadaptation.getXY().y)
            {
                visibleAreaLength = contentlv3.transform.TransformPoint(new Vector3(0f, titleDownPosY, 0f)).y - -4.8f;
                visibleAreaLength /= UIadaptation.getXY().x;
            }
            else
            {
                visibleAreaLength = contentlv3.transform.TransformPoint(new Vector3(0f, titleDownPosY, 0f)).y - -9.6f * UIadaptation.getXY().y / 2;
            }

            panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = visibleAreaLength;
            panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv3 * tileHeightlv3;
            panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = visibleAreaLength;

            panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);


            if (tip3 != null)
            {
                tip3.SetActive(true);
            }
        }
        else if (upLvNum == 4)
        {
            // Grey used for rows whose Result is "0".
            Color c = new Color(0.4f, 0.4f, 0.4f, 1f);

            str = "{\"data\":" + str + "}";
            JsonNode_Object json = MyJson.Parse(str) as JsonNode_Object;
            IList<IJsonNode> list = json["data"].AsList();

            tileNumlv4 = list.Count;


            for (int i = 1; i <= tileNumlv4; i++)
            {
                GameObject tile = (GameObject)Instantiate(tileInstantiatelv4);
                tileListlv4.Add(tile);
                tile.transform.parent = contentlv4.transform;
                tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv4 / 2 - (i - 1) * (tileHeightlv4), 0);
                tile.transform.localScale = new Vector3(1f, 1f, 1f);

                IDictionary<string, IJsonNode> dict = list[i - 1].asDict();

                string eleName = string.Empty;
                // Result picks the style. "" and "2" give no info3 label and default colours; "0"
                // gives a grey label; "1" and "3" give red labels. Any other value leaves the
                // row's texts as in the prefab.
                eleName = "Result";
                string result = dict[eleName].ToString();

                if (result.Equals(string.Empty))
                {
                    setElement(tile, "info3", string.Empty);

                    eleName = "Type";
                    setElement(tile, "info1", dict[eleName].ToString());

                    eleName = "Time";
                    setElement(tile, "info2", dict[eleName].ToString());
                }
                else if (result.Equals("0"))
                {
                    setElement(tile, "info3", "待录成绩", c);

                    eleName = "Type";
                    setElement(tile, "info1", dict[eleName].ToString(), c);

                    eleName = "Time";
                    setElement(tile, "info2", dict[eleName].ToString(), c);

                }
                else if (result.Equals("1"))
                {
                    setElement(tile, "info3", "缺考", Color.red);

                    eleName = "Type";
                    setElement(tile, "info1", dict[eleName].ToString(), Color.red);

                    eleName = "Time";
                    setElement(tile, "info2", dict[eleName].ToString(), Color.red);

                }
                else if (result.Equals("2"))
                {
                    setElement(tile, "info3", string.Empty);

                    eleName = "Type";
                    setElement(tile, "info1", dict[eleName].ToString());

                    eleName = "Time";
                    setElement(tile, "info2", dict[eleName].ToString());
                }
                else if (result.Equals("3"))
                {
                    setElement(tile, "info3", "不及格", Color.red);

                    eleName = "Type";
                    setElement(tile, "info1", dict[eleName].ToString(), Color.red);

                    eleName = "Time";
                    setElement(tile, "info2", dict[eleName].ToString(), Color.red);

                }
            }

            list.Clear();
            json.Clear();

            contentlv4.transform.localPosition = Vector3.zero;

            float visibleAreaLength = 0;
            if (UIadaptation.getXY().x <= UIadaptation.getXY().y)
            {
                visibleAreaLength = contentlv4.transform.TransformPoint(new Vector3(0f, titleDownPosY, 0f)).y - -4.8f;
                visibleAreaLength /= UIadaptation.getXY().x;
            }
            else
            {
                visibleAreaLength = contentlv4.transform.TransformPoint(new Vector3(0f, titleDownPosY, 0f)).y - -9.6f * UIadaptation.getXY().y / 2;
            }

            panel_scorlllv4.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = visibleAreaLength;
            panel_scorlllv4.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv4 * tileHeightlv4;
            panel_scorlllv4.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = visibleAreaLength;

            panel_scorlllv4.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
        }


        progress.SetActive(false);
    }
    
    /// <summary>
    /// Sets the text through the other overload, including its resizing, then colours the same
    /// TextMesh.
    /// </summary>
    void setElement(GameObject tile,string eleName,string content,Color c)
    {
        setElement(tile,eleName,content);
        tile.transform.FindChild(eleName).GetComponent<TextMesh>().color = c;
    }

    /// <summary>
    /// Writes content into the child TextMesh named eleName and resizes a few known fields; the
    /// child must exist. The scale changes multiply the current scale, so they assume a freshly
    /// cloned row.
    /// </summary>
    void setElement(GameObject tile, string eleName, string content)
    {
        tile.transform.FindChild(eleName).GetComponent<TextMesh>().text = content;

        //设置字长
        if (eleName.Equals("XM"))
        {
            Transform cellTransform = tile.transform.FindChild(eleName);

            // Text of seven or more characters is scaled by 6 / length on both axes. Example: 8
            // characters at scale 1 give 0.75. The y scale is derived from the x scale.
            if (content.Length >= 7)
            {
                cellTransform.transform.localScale = new Vector3(cellTransform.transform.localScale.x * 6 / content.Length,
                    cellTransform.transform.localScale.x * 6 / content.Length, 1);
            }

        }
        else if (eleName.Equals("gkdwname"))
        {
            Transform cellTransform = tile.transform.FindChild(eleName);

            // Rendered width is divided by getXY().x, and the background becomes 60 + width * 100
            // wide and 46 high. Example: width 1.2 gives 180.
            float nameL = cellTransform.GetComponent<TextMesh>().renderer.bounds.size.x/UIadaptation.getXY().x;

            tile.transform.FindChild("gkdwnamebg").GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(60 + nameL * 100, 46);
        }
        else if (eleName.Equals("name"))
        {
            Transform cellTransform = tile.transform.FindChild(eleName);

            // Level-1 labels of five or more characters are scaled by 4 / length. Example: 6
            // characters at scale 1 give about 0.667.
            if (content.Length >= 5)
            {
                cellTransform.transform.localScale = new Vector3(cellTransform.transform.localScale.x * 4 / content.Length,
                    cellTransform.transform.localScale.x * 4 / content.Length, 1);
            }

        }
    }

    /// <summary>
    /// Marks that the current press turned into a scroll, so the click that ends it is ignored.
    /// </summary>
    void onScroll()
    {
        isScroll = true;
    }

    /// <summary>
    /// Each press on a row clears the scroll flag before any dragging can set it.
    /// </summary>
    void onButtonItemDown(tk2dUIItem source)
    {
        isScroll = false;
    }

    /// <summary>
    /// Handles a click on a level-1 or level-2 row: it highlights the row, records its code and
    /// slides in the next layer, whose OnComplete sets upLvNum and starts the request. Clicks at
    /// other levels do nothing.
    /// </summary>
    void onButtonInfo(tk2dUIItem source)
    {
        if (isScroll)
        {
            return;
        }

        if (upLvNum == 1)
        {
            string lv2Code = source.gameObject.name;

            // Rows whose count is "0" do not open. The key is present because codeDic entries and
            // row names are created together.
            if (codeDic[lv2Code].Equals("0"))
            {
                return;
            }


            if (progress.activeSelf)
            {
                return;
            }

            // Turns off the previous selection's highlight so only the clicked row stays lit.
            if (numGO != null)
            {
                numGO.GetComponent<MeshRenderer>().enabled = false;
            }
            source.GetComponent<MeshRenderer>().enabled = true;
            buttonStatistics.SetActive(false);
            buttonReflesh.SetActive(true);
            numGO = source.gameObject;

            // The label is also stored in titleName, so leaving level 4 or 41 can restore it.
            this.title.text = this.titleName = source.transform.FindChild("nameState").GetComponent<TextMesh>().text;
		
            // Input stays locked until the slide finishes. upLvNum changes only then, so any event
            // during the slide still sees level 1.
            LockScreen.getInstance().lockAll();

            this.lv2Code = lv2Code;
            upL2.transform.DOLocalMoveX(0, 0.15f).OnComplete(()=>{
                LockScreen.getInstance().unlockAll();
                upLvNum = 2;
                progress.SetActive(true);
                onButtonRefleshlv2();
            });
        }
        else if (upLvNum == 2)
        {
            // At level 2 the row name is the GKDWID set in analysisJson.
            string lv3Code = source.gameObject.name;

            if (progress.activeSelf)
            {
                return;
            }
            LockScreen.getInstance().lockAll();

            if (numGO2 != null)
            {
                numGO2.GetComponent<MeshRenderer>().enabled = false;
            }
            source.GetComponent<MeshRenderer>().enabled = true;
            numGO2 = source.gameObject;

            this.lv3Code = lv3Code;
            upL3.transform.DOLocalMoveX(0, 0.15f).OnComplete(()=>{
                LockScreen.getInstance().unlockAll();
                upLvNum = 3;
                progress.SetActive(true);
                onButtonRefleshlv3();
            });
        }
    }

    /// <summary>
    /// Reads the MOBILE text from the button's parent row and hands it to
    /// AndroidUnityInteraction.sendPhoneNum.
    /// </summary>
    void onButtonCall(tk2dUIItem source)
    {
        string phone = source.transform.parent.FindChild("MOBILE").GetComponent<TextMesh>().text;
        Debug.Log(phone);
        GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendPhoneNum(phone);

    }

    /// <summary>
    /// Opens the timing layer for the row's person. Unlike level 4 it issues no request, and
    /// upLvNum becomes 41 when the slide ends. Both header buttons are hidden there.
    /// </summary>
    void onButtonTime(tk2dUIItem source)
    {
        if (isScroll)
        {
            return;
        }

        if (progress.activeSelf)
        {
            return;
        }

        buttonStatistics.SetActive(false);
        buttonReflesh.SetActive(false);

        // source is the buttonPerson child, so XM is looked up on its parent row.
        this.title.text = "计时数据 - " + source.transform.parent.FindChild("XM").GetComponent<TextMesh>().text;
		
        LockScreen.getInstance().lockAll();

        upL4_p2.transform.DOLocalMoveX(0, 0.15f).OnComplete(()=>{
            LockScreen.getInstance().unlockAll();
            upLvNum = 41;

        });
    }

    void onButtonPerson(tk2dUIItem source)
    {
        if (isScroll)
        {
            return;
        }

        if (progress.activeSelf)
        {
            return;
        }

        buttonStatistics.SetActive(false);
        buttonReflesh.SetActive(false);

        // source is the row itself, so XM and SFZMHM are its direct children.
        this.title.text = source.transform.FindChild("XM").GetComponent<TextMesh>().text;
		
        LockScreen.getInstance().lockAll();

        this.lv4Code = source.transform.FindChild("SFZMHM").GetComponent<TextMesh>().text;
        upL4.transform.DOLocalMoveX(0, 0.15f).OnComplete(()=>{
            LockScreen.getInstance().unlockAll();
            upLvNum = 4;
            progress.SetActive(true);
            onButtonRefleshlv4();
        });
    }

    /// <summary>
    /// Steps back one level. Each branch cancels a pending request and slides the current layer
    /// back to x = 6.4. When the slide ends it unlocks input, clears the level just left (upLvNum
    /// still names it), then sets the parent level.
    /// </summary>
    void onButtonBack()
    {    
        LockScreen.getInstance().lockAll();

        if (upLvNum == 1)
        {
            // At level 1 the whole panel slides out, the previous key receiver is restored and the
            // panel object is destroyed.
            StopCoroutine("sendHttp");

            this.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(()=>{
                LockScreen.getInstance().unlockAll();
                keyMonitor.getInstance().CurrentReceiver = saveKeyGo;
		
                Destroy(this.gameObject);
            });
        }
        else if (upLvNum == 2)
        {
            StopCoroutine("sendHttp");
            progress.SetActive(false);

            // Restores the level-1 title and header buttons. Level-1 rows were never cleared, so
            // no reload is needed.
            title.text = "进度统计-在学" + allNum;
            buttonStatistics.SetActive(true);
            buttonReflesh.SetActive(false);

            upL2.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(()=>{            
                LockScreen.getInstance().unlockAll();
                clearData();
                upLvNum = 1;
            });
        }
        else if (upLvNum == 21)
        {
            StopCoroutine("sendHttp");
            progress.SetActive(false);

            // allNum is still empty if no level-1 load has succeeded.
            if (allNum.Equals(string.Empty))
            {
                title.text = "进度统计";
            }
            else
            {
                title.text = "进度统计-在学" + allNum;
            }
            buttonStatistics.SetActive(true);
            buttonReflesh.SetActive(false);

            upL2_p2.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(()=>{
                LockScreen.getInstance().unlockAll();
                clearData();
                upLvNum = 1;
            });
        }
        else if (upLvNum == 3)
        {
            // Level-2 rows and the title stay as they were; only the level-3 rows are removed.
            StopCoroutine("sendHttp");
            progress.SetActive(false);

            upL3.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(()=>{
                LockScreen.getInstance().unlockAll();
                clearData();
                upLvNum = 2;

            });
        }
        else if (upLvNum == 4)
        {
            StopCoroutine("sendHttp");
            progress.SetActive(false);

            // Returns to level 3 with the refresh button shown and the level-1 label as the title.
            title.text = this.titleName;
            buttonStatistics.SetActive(false);
            buttonReflesh.SetActive(true);
            upL4.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(()=>{
                LockScreen.getInstance().unlockAll();
                clearData();
                upLvNum = 3;
            });
        }
        else if (upLvNum == 41)
        {
            StopCoroutine("sendHttp");
            progress.SetActive(false);

            // Leaving 41 calls clearData while upLvNum is 41, which only resets titleDownPosY
            // because the timing layer created no rows.
            title.text = this.titleName;
            buttonStatistics.SetActive(false);
            buttonReflesh.SetActive(true);
            upL4_p2.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(()=>{
                LockScreen.getInstance().unlockAll();
                clearData();
                upLvNum = 3;
            });
        }
    }

    /// <summary>
    /// Dismisses the tip strip of the current level. The scroll panel moves up 0.5 over 0.1
    /// seconds, the tip is destroyed when the move ends, and the visible and scroll-bar lengths
    /// grow by the same 0.5.
    /// </summary>
    void onButtonClose()
    {
        if (upLvNum == 1)
        {
            panel_scorlllv1.transform.DOLocalMoveY(0.5f, 0.1f).SetRelative(true).OnComplete(()=>{
                Destroy(tip1);
            });

            panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength += 0.5f;
            panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength += 0.5f;
        }
        else if (upLvNum == 2)
        {
            // Later layouts start 0.5 higher to use the freed space; clearData picks the same
            // value once the tip is gone.
            titleDownPosY = 3.778f;

            panel_scorlllv2.transform.DOLocalMoveY(0.5f, 0.1f).SetRelative(true).OnComplete(()=>{
                Destroy(tip2);
            });

            panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength += 0.5f;
            panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength += 0.5f;
        }
        else if (upLvNum == 3)
        {
            titleDownPosY = 3.778f;

            panel_scorlllv3.transform.DOLocalMoveY(0.5f, 0.1f).SetRelative(true).OnComplete(()=>{
                Destroy(tip3);
            });

            panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength += 0.5f;
            panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength += 0.5f;
        }
    }

    /// <summary>
    /// Opens the statistics list. It swaps the header buttons, cancels any request still running
    /// and slides upL2_p2 in; when the slide ends, it sets upLvNum to 21 and loads the list.
    /// </summary>
    void onButtonStatistics()
    {
        buttonStatistics.SetActive(false);
        buttonReflesh.SetActive(true);
        LockScreen.getInstance().lockAll();

        // A level-1 request may still be running. Stopping it here keeps its reply from being
        // parsed as level-21 data once upLvNum changes.
        if (progress.activeSelf)
        {
            StopCoroutine("sendHttp");
            progress.SetActive(false);
        }

        title.text = "统计";

        upL2_p2.transform.DOLocalMoveX(0, 0.15f).OnComplete(()=>{
            LockScreen.getInstance().unlockAll();
            upLvNum = 21;
            progress.SetActive(true);
            onButtonRefleshlv2_p2();

        });
    }
}
