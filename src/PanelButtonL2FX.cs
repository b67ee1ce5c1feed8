/*
 * A three-level drill-down list panel. It slides itself in, fetches a top-level list over HTTP and
 * fills level 1 with tiles. A tap on a tile slides the next level's container in and fetches that
 * level's list, keyed by the tapped tile's name. upLvNum records which level is showing and steers
 * the shared clearData and analysisJson to that level's tiles and content. The progress object
 * doubles as a busy flag: refreshes turn it on, and each fetch outcome turns it off. Back, from
 * the key or the button, stops the current fetch and slides the level out; at level 1 it hands
 * keyboard input back and destroys the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

/// <summary>
/// Lifecycle runs Start (layout, keyboard takeover, slide-in), then fetch/display cycles driven by
/// tile taps, ending in onButtonBack at level 1, which destroys this GameObject.
/// </summary>
public class PanelButtonL2FX : MonoBehaviour
{

    //动画进度条
    public GameObject progress;
    //标签预设
    public GameObject tileInstantiatelv1;
    /// <summary>
    /// Level 2 tile prefab; it needs a tk2dUIItem and children named GKDWNAME, pass and total for
    /// setElement.
    /// </summary>
    public GameObject tileInstantiatelv2;
    /// <summary>
    /// Level 3 row prefab, filled through children named xm and sfzh; rows get no click handlers.
    /// </summary>
    public GameObject tileInstantiatelv3;
    /// <summary>
    /// Placeholder row put into any level-3 section that received no data rows, so the section
    /// still takes up one row of height.
    /// </summary>
    public GameObject tileInstantiateBlanklv3;
    //标签列表
    private List<GameObject> tileListlv1 = new List<GameObject>();
    /// <summary>
    /// Live tiles per level; clearData destroys and empties the list for the current level only.
    /// </summary>
    private List<GameObject> tileListlv2 = new List<GameObject>();
    private List<GameObject> tileListlv3 = new List<GameObject>();
    //对应标签列表个数
    private int tileNumlv1;
    /// <summary>
    /// Tile counts from the last parse, used to compute scroll content length; level 3 also counts
    /// placeholder rows.
    /// </summary>
    private int tileNumlv2;
    private int tileNumlv3;
    //标签宽高
    private float tileHeightlv1 = 2.1f;
    /// <summary>
    /// Row pitch for level 2; level 2 positions tiles by their top edge, unlike level 1 which adds
    /// half a height.
    /// </summary>
    private float tileHeightlv2 = 0.72f;
    private float tileHeightlv3 = 0.74f;
    /// <summary>
    /// Vertical gap between a level-3 section header and its first row; ContentLength adds it four
    /// times, once per section.
    /// </summary>
    private float colorHeightlv3 = 0.5f;
    //内容位置
    public GameObject contentlv1;
    public GameObject contentlv2;
    public GameObject contentlv3;
    //标签滑动条中每项超出上滑动条位置
    private float titleDownPosY = 3.778f;
    /// <summary>
    /// Top y for level 2 tiles, measured in contentlv2's local space.
    /// </summary>
    private float titleDownPosYLv2 = 3.058f;
    //标签容器
    public GameObject upL1;
    public GameObject upL2;
    public GameObject upL3;
    //标签根容器
    public GameObject panel_scorlllv1;
    public GameObject panel_scorlllv2;
    public GameObject panel_scorlllv3;
    //当前容器层级
    int upLvNum = 1;
    /*检索条件*/
    private string lv2Code = "1";
    /// <summary>
    /// Codes for the next fetch, taken from a tapped tile's name: lv2Code at level 1, lv3Code at
    /// level 2; level 3 uses both.
    /// </summary>
    private string lv3Code = "1";
    /*=========*/

    //标志键盘接收对象
    GameObject saveKeyGo;

    /// <summary>
    /// Set by onScroll and cleared on each tile press; a click that arrives while it is true is
    /// ignored, so a drag is not taken as a tap.
    /// </summary>
    bool isScroll;

    // Use this for initialization
    void Start()
    {
        // Scaling and anchoring must be done before init starts the slide and the first layout,
        // since analysisJson measures world positions through these transforms.
        UIAdjustment();
        setCurrentKeyGO();
        init();
    }

    // Update is called once per frame
    void Update()
    {

    }

    //UI适配
    private void UIAdjustment()
    {
        // When getXY().x <= getXY().y, all three containers are uniformly scaled by getOnly() and
        // upL1 is anchored to the main camera; otherwise only the anchoring is done and the scale
        // stays as authored.
        if (UIadaptation.getXY().x <= UIadaptation.getXY().y)
        {
            upL1.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1);
            upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera;

            upL2.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1);
            upL3.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1);
        }
        else
        {
            upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera;
        }
    }

    //设置监听键盘的对象
    private void setCurrentKeyGO()
    {
        // The previous receiver is kept so onButtonBack can restore it just before this panel is
        // destroyed.
        saveKeyGo =  keyMonitor.getInstance().CurrentReceiver;
        keyMonitor.getInstance().CurrentReceiver = gameObject;
    }

    /// <summary>
    /// A and Escape both go through onButtonBack, so the keyboard follows the same level-by-level
    /// back path as the on-screen button.
    /// </summary>
    private void onKeyCode(KeyCode kc)
    {

        if (kc == KeyCode.A || kc == KeyCode.Escape)
        {
            onButtonBack();
        }
    }

    void init()
    {

        // The panel slides to x = 0 over 0.15 s. Only after that do the inner containers get
        // placed off to the right at x = 6.4 (z -2 and -3 so they draw in front), the first fetch
        // start and the spinner begin rotating; SetLoops(-1) repeats the rotation forever.
        transform.DOLocalMoveX(0, 0.15f).OnComplete(() =>
        {
            LockScreen.getInstance().unlockAll();
            //为其下层内容定位
            upL2.transform.localPosition = new Vector3(6.4f, upL1.transform.localPosition.y, -2);
            upL3.transform.localPosition = new Vector3(6.4f, upL1.transform.localPosition.y, -3);
            onButtonRefleshlv1();
            //加载动画
            progress.transform.FindChild("progress").DOLocalRotate(new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360).SetLoops(-1);
        });


        //初始化
        contentlv3.transform.FindChild("bujige").transform.localPosition = new Vector3(0, 50, 0);
        // Like bujige above, the four level-3 section headers are parked at y = 50, out of view,
        // until a level-3 response lays them out.
        contentlv3.transform.FindChild("quekao").transform.localPosition = new Vector3(0, 50, 0);
        contentlv3.transform.FindChild("jige").transform.localPosition = new Vector3(0, 50, 0);
        contentlv3.transform.FindChild("dailuru").transform.localPosition = new Vector3(0, 50, 0);
    }

    //刷新
    void onButtonReflesh()
    {
        // An active progress object means a fetch is already running, so a second refresh is
        // ignored.
        if (progress.activeSelf)
            return;
        progress.SetActive(true);
        if (upLvNum == 1)//刷新统计
        {
            onButtonRefleshlv1();
        }
        else if (upLvNum == 2)//刷新具体统计
        {
            onButtonRefleshlv2();
        }
        else if (upLvNum == 3)//刷新详细统计
        {
            onButtonRefleshlv3();
        }
    }

    //最外层刷新
    private void onButtonRefleshlv1()
    {
        progress.SetActive(true);
        string sGKDW = Role.GetInstance.Info[Role.GKDWID];
        string sDBName = Role.GetInstance.Info[Role.DBName];
        sGKDW = ""; 
        string url = "";
        if (Application.platform == RuntimePlatform.Android)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_ExamInfo_Test?" + "sGKDW=" + sGKDW + "&sDBName=" + sDBName;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_ExamInfo_Test?" + "sGKDW=" + sGKDW + "&sDBName=" + sDBName;
        }
        else
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_ExamInfo_Test?" + "sGKDW=" + sGKDW + "&sDBName=" + sDBName;
        }
        // The coroutine is started by name so onButtonBack can stop it with
        // StopCoroutine("sendHttplv1").
        StartCoroutine("sendHttplv1", url);
    }

    //中层刷新
    private void onButtonRefleshlv2()
    {
        progress.SetActive(true);
        string sGKDW = Role.GetInstance.Info[Role.GKDWID];
        string sDBName = Role.GetInstance.Info[Role.DBName];
        sGKDW = "";

        string url = "";
        if (Application.platform == RuntimePlatform.Android)
        {
            // lv2Code is the ID of the level-1 tile that was tapped, set in onButtonInfo.
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_ExamInfo_List_Test?" + "sGKDW=" + sGKDW + "&sDBName=" + sDBName + "&sKSJHID=" + lv2Code;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_ExamInfo_List_Test?" + "sGKDW=" + sGKDW + "&sDBName=" + sDBName + "&sKSJHID=" + lv2Code;
        }
        else
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_ExamInfo_List_Test?" + "sGKDW=" + sGKDW + "&sDBName=" + sDBName + "&sKSJHID=" + lv2Code;
        }
        StartCoroutine("sendHttplv2", url);
    }

    //最内层刷新
    private void onButtonRefleshlv3()
    {
        progress.SetActive(true);
        string sDBName = Role.GetInstance.Info[Role.DBName];

        string url = "";
        if (Application.platform == RuntimePlatform.Android)
        {
            // Here lv3Code, the tapped level-2 tile's GKDWID, goes in the sGKDW parameter, while
            // lv2Code from level 1 goes in sKSJHID.
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_ExamInfo_Detail_Test?" + "sGKDW=" + lv3Code + "&sDBName=" + sDBName + "&sKSJHID=" + lv2Code;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_ExamInfo_Detail_Test?" + "sGKDW=" + lv3Code + "&sDBName=" + sDBName + "&sKSJHID=" + lv2Code;
        }
        else
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_ExamInfo_Detail_Test?" + "sGKDW=" + lv3Code + "&sDBName=" + sDBName + "&sKSJHID=" + lv2Code;
        }
        StartCoroutine("sendHttplv3", url);
    }

    //最外层数据
    IEnumerator sendHttplv1(string url)
    {
        // Waits for the request. A transport error goes to onError. Otherwise the current level is
        // cleared before the body is checked, so even a "no data" reply leaves the level empty. A
        // body equal to "error", or one starting with "1", shows a toast and hides the spinner;
        // anything else is parsed as a JSON array by analysisJson, which hides the spinner itself.
        WWW www = new WWW(url);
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
            clearData();
            // The body is reduced to a string before the checks below; the rest of the code treats
            // it as a JSON array text.
            string json = MyTool.getJsonStringFromXml(www.text);		
            if (json.Equals("error"))
            {
                progress.SetActive(false);
                GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
            }
            else if (json.StartsWith("1"))
            {
                progress.SetActive(false);
                //msg
                GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("无考试信息", ToastGravity.ToastGravityBottom);
            }
            else
            {
                analysisJson(json);
            }
        }
    }

    //次外层数据
    IEnumerator sendHttplv2(string url)
    {
        // Same flow as sendHttplv1, except that a reply starting with "1" gives a different toast
        // text.
        WWW www = new WWW(url);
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
            clearData();
            string json = MyTool.getJsonStringFromXml(www.text);		
            if (json.Equals("error"))
            {
                progress.SetActive(false);
                GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
            }
            else if (json.StartsWith("1"))
            {
                progress.SetActive(false);
                //msg
                GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("无学员信息", ToastGravity.ToastGravityBottom);
            }
            else
            {
                analysisJson(json);
            }
        }
    }

    //最内层数据
    IEnumerator sendHttplv3(string url)
    {
        // Same flow for level 3; clearData here also restacks the four section headers into their
        // empty layout.
        WWW www = new WWW(url);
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
            clearData();
            string json = MyTool.getJsonStringFromXml(www.text);		//忽略xml
            if (json.Equals("error"))
            {
                progress.SetActive(false);
                GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
            }
            else if (json.StartsWith("1"))
            {
                progress.SetActive(false);
                //msg
                GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("无学员信息", ToastGravity.ToastGravityBottom);
            }
            else
            {
                analysisJson(json);
            }
        }
    }

    //连接错误
    void onError(string error)
    {
        // Shows the toast and hides the spinner; the tiles already on screen are left untouched.
        Debug.Log(error);
        GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("连接错误", ToastGravity.ToastGravityBottom);
        progress.SetActive(false);
    }

    //清除容器内所有数据
    void clearData()
    {
        // Works only on the level in upLvNum, so callers must change upLvNum after clearing the
        // level being left. Level 1 and 2 tiles are unsubscribed before being destroyed, because
        // analysisJson subscribed them; level 3 rows had no handlers.
        if (upLvNum == 1)
        {
            for (int i = 0; i <= tileListlv1.Count - 1; i++)
            {
                tileListlv1[i].GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonInfo;
                tileListlv1[i].GetComponent<tk2dUIItem>().OnDownUIItem -= onButtonInfoDown;
                // Destroy takes effect at the end of the frame, but the list is emptied at once,
                // so a following analysisJson starts from an empty list.
                UnityEngine.Object.Destroy(tileListlv1[i]);
            }
            tileListlv1.Clear();
        }
        else if (upLvNum == 2)
        {
            for (int i = 0; i <= tileListlv2.Count - 1; i++)
            {
                tileListlv2[i].GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonInfo;
                tileListlv2[i].GetComponent<tk2dUIItem>().OnDownUIItem -= onButtonInfoDown;
                UnityEngine.Object.Destroy(tileListlv2[i]);
            }
            tileListlv2.Clear();
        }
        else if (upLvNum == 3)
        {
            for (int i = 0; i <= tileListlv3.Count - 1; i++)
            {
                UnityEngine.Object.Destroy(tileListlv3[i]);
            }
            tileListlv3.Clear();
            Transform trs1 = contentlv3.transform.FindChild("bujige").transform;
            Transform trs2 = contentlv3.transform.FindChild("quekao").transform;
            Transform trs3 = contentlv3.transform.FindChild("jige").transform;
            Transform trs4 = contentlv3.transform.FindChild("dailuru").transform;
            // Empty layout from the top, in order dailuru, bujige, quekao, jige, each 0.5 + 0.74 =
            // 1.24 below the one before: 3.778, 2.538, 1.298, 0.058.
            trs4.localPosition = new Vector3(0, titleDownPosY, 0);
            trs1.localPosition = new Vector3(0, trs4.localPosition.y - colorHeightlv3 - tileHeightlv3, 0);
            trs2.localPosition = new Vector3(0, trs1.localPosition.y - colorHeightlv3 - tileHeightlv3, 0);
            trs3.localPosition = new Vector3(0, trs2.localPosition.y - colorHeightlv3 - tileHeightlv3, 0);
            trs1.FindChild("blank").transform.localPosition = new Vector3(0, -colorHeightlv3, 0);
            trs2.FindChild("blank").transform.localPosition = new Vector3(0, -colorHeightlv3, 0);
            trs3.FindChild("blank").transform.localPosition = new Vector3(0, -colorHeightlv3, 0);
            trs4.FindChild("blank").transform.localPosition = new Vector3(0, -colorHeightlv3, 0);
        }
    }

    //解析json
    void analysisJson(string str)
    {
        // The array is wrapped as {"data":[...]} so it parses as an object whose "data" entry can
        // be read as a list.
        string jsonString = "{\"data\":" + str + "}";
        MyJson.JsonNode_Object rootNode = MyJson.Parse(jsonString) as MyJson.JsonNode_Object;
        IList<MyJson.IJsonNode> dataList = rootNode["data"].AsList();
        if (upLvNum == 1)
        {
            tileNumlv1 = dataList.Count;
            for (int i = 1; i <= tileNumlv1; i++)
            {
                GameObject tile = UnityEngine.Object.Instantiate(tileInstantiatelv1) as GameObject;
                tileListlv1.Add(tile);
                tile.transform.parent = contentlv1.transform;
                // Tiles are centred on their row: y = 3.778 - 1.05 - (i - 1) * 2.1, which gives
                // 2.728 for the first tile and 0.628 for the second.
                tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv1 / 2 - (i - 1) * tileHeightlv1, 0);
                tile.transform.localScale = new Vector3(1, 1, 1);
                tile.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonInfo;
                tile.GetComponent<tk2dUIItem>().OnDownUIItem += onButtonInfoDown;
                // Every listed key must be present in each record; the indexer is used with no
                // presence check, and setElement needs a child of the same name.
                IDictionary<string, MyJson.IJsonNode> tempAll = dataList[i - 1].asDict();
                string key = string.Empty;
                key = "KS_DATE";
                setElement(tile, key, tempAll[key].ToString());
                key = "KS_CX";
                setElement(tile, key, tempAll[key].ToString());
                key = "KS_KEMU";
                setElement(tile, key, tempAll[key].ToString());
                key = "kszt";
                setElement(tile, key, tempAll[key].ToString());
                key = "ckrs";
                setElement(tile, key, tempAll[key].ToString());
                key = "ckpct";
                setElement(tile, key, tempAll[key].ToString());
                key = "bjgrs";
                setElement(tile, key, tempAll[key].ToString());
                key = "qkrs";
                setElement(tile, key, tempAll[key].ToString());
                // The tile's name holds the record ID; onButtonInfo reads it back as lv2Code for
                // the level-2 request.
                tile.name = tempAll["ID"].ToString();
                tempAll = null;
            }
            // The parsed tree is emptied once all tiles are filled; nothing later reads it.
            dataList.Clear();
            dataList = null;
            rootNode.Clear();
            rootNode = null;
            // The content is moved back to zero first, so the world-space top measured next is the
            // unscrolled one.
            contentlv1.transform.localPosition = Vector3.zero;
            float height1 = 0;
            // Visible height is the world y of the list top minus a lower bound: -4.8 in the first
            // case, divided afterwards by getXY().x; or -9.6 * getXY().y / 2 in the other case.
            if (UIadaptation.getXY().x <= UIadaptation.getXY().y)
            {
                height1 = contentlv1.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - (-4.8f);
                height1 /= UIadaptation.getXY().x;
            }
            else
            {
                height1 = contentlv1.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - (-9.6f * UIadaptation.getXY().y / 2);
            }
            panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = height1;
            // Content length is tile count times pitch; 5 tiles give 5 * 2.1 = 10.5.
            panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv1 * tileHeightlv1;
            //滚动条长度
            panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = height1;
            // Scrolls back to the top without raising the scroll event.
            panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
            progress.SetActive(false);
        }
        else if (upLvNum == 2)
        {
            tileNumlv2 = dataList.Count;
            for (int i = 1; i <= tileNumlv2; i++)
            {
                GameObject tile = UnityEngine.Object.Instantiate(tileInstantiatelv2) as GameObject;
                tileListlv2.Add(tile);
                tile.transform.parent = contentlv2.transform;
                // Tiles are placed by their top edge: y = 3.058 - (i - 1) * 0.72, giving 3.058 and
                // then 2.338.
                tile.transform.localPosition = new Vector3(0, titleDownPosYLv2 - (i - 1) * tileHeightlv2, 0);
                tile.transform.localScale = new Vector3(1, 1, 1);
                tile.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonInfo;
                tile.GetComponent<tk2dUIItem>().OnDownUIItem += onButtonInfoDown;
                IDictionary<string, MyJson.IJsonNode> tempAll = dataList[i - 1].asDict();
                string key = string.Empty;
                key = "GKDWNAME";
                setElement(tile, key, tempAll[key].ToString());
                key = "pass";
                setElement(tile, key, tempAll[key].ToString());
                key = "total";
                setElement(tile, key, tempAll[key].ToString());
                // GKDWID becomes the tile name and is later used as lv3Code.
                tile.name = tempAll["GKDWID"].ToString();
                tempAll = null;
            }
            dataList.Clear();
            dataList = null;
            rootNode.Clear();
            rootNode = null;
            contentlv2.transform.localPosition = Vector3.zero;
            float height2 = 0;
            if (UIadaptation.getXY().x <= UIadaptation.getXY().y)
            {
                height2 = contentlv2.transform.TransformPoint(new Vector3(0, titleDownPosYLv2, 0)).y - (-4.8f);
                height2 /= UIadaptation.getXY().x;
            }
            else
            {
                height2 = contentlv2.transform.TransformPoint(new Vector3(0, titleDownPosYLv2, 0)).y - (-9.6f * UIadaptation.getXY().y / 2);
            }
            panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = height2;
            panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv2 * tileHeightlv2;
            //滚动条长度
            panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = height2;
            panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
            progress.SetActive(false);
        }
        else if (upLvNum == 3)
        {
            // Flag-to-section mapping: "0" goes to dailuru (c4), "1" to quekao (c2), "2" to jige
            // (c3), "3" to bujige (c1). A record with any other flag produces no row but is still
            // counted in tileNumlv3. c5 is never incremented here.
            int c1 = 0, c2 = 0, c3 = 0, c4 = 0, c5 = 0;
            Transform trs1 = contentlv3.transform.FindChild("bujige").transform;
            Transform trs2 = contentlv3.transform.FindChild("quekao").transform;
            Transform trs3 = contentlv3.transform.FindChild("jige").transform;
            Transform trs4 = contentlv3.transform.FindChild("dailuru").transform;

            //初始化
            trs1.FindChild("blank").transform.position = new Vector3(0, 50, 0);
            trs2.FindChild("blank").transform.position = new Vector3(0, 50, 0);
            trs3.FindChild("blank").transform.position = new Vector3(0, 50, 0);
            trs4.FindChild("blank").transform.position = new Vector3(0, 50, 0);

            // dailuru is the top section; the other headers are stacked beneath it after the rows
            // are counted.
            trs4.localPosition = new Vector3(0, titleDownPosY, 0);

            tileNumlv3 = dataList.Count;
            for (int i = 1; i <= tileNumlv3; i++)
            {
                IDictionary<string, MyJson.IJsonNode> tempAll = dataList[i - 1].asDict();
                string key = string.Empty;
                key = "pass";
                string flag = tempAll[key].ToString();
                if (flag.Equals("0"))
                {
                    GameObject tile = UnityEngine.Object.Instantiate(tileInstantiatelv3) as GameObject;
                    tileListlv3.Add(tile);
                    key = "xm";
                    setElement(tile, key, tempAll[key].ToString());
                    key = "sfzh";
                    setElement(tile, key, tempAll[key].ToString());
                    c4++;
                    tile.transform.parent = trs4.transform;
                    // A row sits below its header by the gap plus its index: the first at -0.5,
                    // the second at -1.24.
                    tile.transform.localPosition = new Vector3(0, -(c4 - 1) * tileHeightlv3 - colorHeightlv3, 0);
                    tile.transform.localScale = new Vector3(1, 1, 1);
                }
                else if (flag.Equals("1"))
                {
                    GameObject tile = UnityEngine.Object.Instantiate(tileInstantiatelv3) as GameObject;
                    tileListlv3.Add(tile);
                    key = "xm";
                    setElement(tile, key, tempAll[key].ToString());
                    key = "sfzh";
                    setElement(tile, key, tempAll[key].ToString());
                    c2++;
                    tile.transform.parent = trs2.transform;
                    tile.transform.localPosition = new Vector3(0, -(c2 - 1) * tileHeightlv3 - colorHeightlv3, 0);
                    tile.transform.localScale = new Vector3(1, 1, 1);
                }
                else if (flag.Equals("2"))
                {
                    GameObject tile = UnityEngine.Object.Instantiate(tileInstantiatelv3) as GameObject;
                    tileListlv3.Add(tile);
                    key = "xm";
                    setElement(tile, key, tempAll[key].ToString());
                    key = "sfzh";
                    setElement(tile, key, tempAll[key].ToString());
                    c3++;
                    tile.transform.parent = trs3.transform;
                    tile.transform.localPosition = new Vector3(0, -(c3 - 1) * tileHeightlv3 - colorHeightlv3, 0);
                    tile.transform.localScale = new Vector3(1, 1, 1);
                }
                else if (flag.Equals("3"))
                {
                    GameObject tile = UnityEngine.Object.Instantiate(tileInstantiatelv3) as GameObject;
                    tileListlv3.Add(tile);
                    key = "xm";
                    setElement(tile, key, tempAll[key].ToString());
                    key = "sfzh";
                    setElement(tile, key, tempAll[key].ToString());
                    c1++;
                    tile.transform.parent = trs1.transform;
                    tile.transform.localPosition = new Vector3(0, -(c1 - 1) * tileHeightlv3 - colorHeightlv3, 0);
                    tile.transform.localScale = new Vector3(1, 1, 1);
                }
                tempAll = null;
            }
            dataList.Clear();
            dataList = null;
            rootNode.Clear();
            rootNode = null;
            // Each header goes below the previous one by that section's rows * 0.74 + 0.5. With c4
            // = 3, bujige goes to 3.778 - 2.22 - 0.5 = 1.058. An empty section keeps one row of
            // height and gets a placeholder.
            if (c4 != 0)
                trs1.localPosition = new Vector3(0, trs4.localPosition.y - c4 * tileHeightlv3 - colorHeightlv3, 0);
            else
            {
                trs1.localPosition = new Vector3(0, trs4.localPosition.y - 1 * tileHeightlv3 - colorHeightlv3, 0);
                GameObject tie = UnityEngine.Object.Instantiate(tileInstantiateBlanklv3) as GameObject;
                tileListlv3.Add(tie);
                tie.transform.parent = trs4.transform;
                tie.transform.localPosition = new Vector3(0, -colorHeightlv3, 0);
                tie.transform.localScale = new Vector3(1, 1, 1);
                // Placeholders are counted so that ContentLength covers them.
                tileNumlv3++;
            }
            if (c1 != 0)
                trs2.localPosition = new Vector3(0, trs1.localPosition.y - c1 * tileHeightlv3 - colorHeightlv3, 0);
            else
            {
                trs2.localPosition = new Vector3(0, trs1.localPosition.y- tileHeightlv3 - colorHeightlv3, 0);
                GameObject tie = UnityEngine.Object.Instantiate(tileInstantiateBlanklv3) as GameObject;
                tileListlv3.Add(tie);
                tie.transform.parent = trs1.transform;
                tie.transform.localPosition = new Vector3(0, -colorHeightlv3, 0);
                tie.transform.localScale = new Vector3(1, 1, 1);
                tileNumlv3++;
            }
            if (c2 != 0)
                trs3.localPosition = new Vector3(0, trs2.localPosition.y - c2 * tileHeightlv3 - colorHeightlv3, 0);
            else
            {
                trs3.localPosition = new Vector3(0, trs2.localPosition.y - tileHeightlv3 - colorHeightlv3, 0);
                GameObject tie = UnityEngine.Object.Instantiate(tileInstantiateBlanklv3) as GameObject;
                tileListlv3.Add(tie);
                tie.transform.parent = trs2.transform;
                tie.transform.localPosition = new Vector3(0, -colorHeightlv3, 0);
                tie.transform.localScale = new Vector3(1, 1, 1);
                tileNumlv3++;
            }
            // jige is the last section, so it has no header below to place; only its placeholder
            // is added.
            if (c3 == 0)
            {
                GameObject tie = UnityEngine.Object.Instantiate(tileInstantiateBlanklv3) as GameObject;
                tileListlv3.Add(tie);
                tie.transform.parent = trs3.transform;
                tie.transform.localPosition = new Vector3(0, -colorHeightlv3, 0);
                tie.transform.localScale = new Vector3(1, 1, 1);
                tileNumlv3++;
            }
            int tilesize = tileNumlv3 - c5;

            contentlv3.transform.localPosition = Vector3.zero;
            float height3 = 0;
            if (UIadaptation.getXY().x <= UIadaptation.getXY().y)
            {
                height3 = contentlv3.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - (-4.8f);
                height3 /= UIadaptation.getXY().x;
            }
            else
            {
                height3 = contentlv3.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - (-9.6f * UIadaptation.getXY().y / 2);
            }
            panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = height3;
            // Rows times pitch plus four gaps. Three data rows plus three placeholders give 6 *
            // 0.74 + 4 * 0.5 = 6.44.
            panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().ContentLength = tilesize * tileHeightlv3 + 4 * colorHeightlv3;
            //滚动条长度
            panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = height3;
            panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
            progress.SetActive(false);
        }
    }

    //给对应tile内对应text赋值
    void setElement(GameObject tile, string eleName, string content)
    {
        // The child must be named exactly like the JSON key; FindChild returning null makes this
        // line throw.
        tile.transform.FindChild(eleName).GetComponent<TextMesh>().text = content;
        if (eleName.Equals("xm"))
        {
            Transform xmTransform = tile.transform.FindChild(eleName);
            // Names of five or more characters are shrunk by 4 / length, both axes based on the
            // current x scale; at scale 1, 5 characters give 0.8 and 8 characters give 0.5.
            if (content.Length >= 5)
            {
                xmTransform.transform.localScale = new UnityEngine.Vector3(xmTransform.transform.localScale.x * 4 / content.Length, xmTransform.transform.localScale.x * 4 / content.Length, 1);
            }
        }
    }

    //滚动时
    void onScroll()
    {
        // Marks that a drag happened, so the click that ends it is dropped in onButtonInfo.
        isScroll = true;
    }

    //标签按下
    void onButtonInfoDown(tk2dUIItem source)
    {
        isScroll = false;
    }

    //标签触发跳转
    void onButtonInfo(tk2dUIItem source)
    {
        // A release that follows a scroll does not count as a tap.
        if (isScroll)
        {
            return;
        }

        //获取点击标签的检索代码
        string sJHID = source.name;
        // Taps are ignored while a fetch is running; this check comes before lockAll, so a screen
        // that has not been locked is not left locked.
        if (progress.activeSelf)
            return;
        // The screen stays locked until the slide finishes; each branch's OnComplete unlocks it.
        LockScreen.getInstance().lockAll();
        if (upLvNum == 2)
        {
            // lv2Code is kept from level 1, so the level-3 request uses both the level-1 and
            // level-2 selections.
            lv3Code = sJHID;
             //初始化
            contentlv3.transform.FindChild("bujige").transform.localPosition = new Vector3(0, 50, 0);
            contentlv3.transform.FindChild("quekao").transform.localPosition = new Vector3(0, 50, 0);
            contentlv3.transform.FindChild("jige").transform.localPosition = new Vector3(0, 50, 0);
            contentlv3.transform.FindChild("dailuru").transform.localPosition = new Vector3(0, 50, 0);
            // upLvNum changes only once the slide finishes and just before the fetch, so the
            // response clears and fills level 3 rather than level 2.
            upL3.transform.DOLocalMoveX(0, 0.15f).OnComplete(() =>
            {
                LockScreen.getInstance().unlockAll();
                upLvNum = 3;
                progress.SetActive(true);
                onButtonRefleshlv3();
            });
        }
        else if (upLvNum == 1)
        {
            lv2Code = sJHID;

            // Same pattern for level 1 to level 2: store the code, slide in, then switch the level
            // and fetch.
            upL2.transform.DOLocalMoveX(0, 0.15f).OnComplete(() =>
            {
                LockScreen.getInstance().unlockAll();
                upLvNum = 2;
                progress.SetActive(true);
                onButtonRefleshlv2();
            });
        }
    }

    //按下返回按钮
	void onButtonBack(){
		// The lock covers the 0.15 s slide and is released in every branch's OnComplete.
		LockScreen.getInstance ().lockAll ();
		if (upLvNum == 1) {
            // At level 1 the whole panel slides out; after that, keyboard input goes back to the
            // saved receiver and the panel is destroyed.
            StopCoroutine("sendHttplv1");
			transform.DOLocalMoveX(6.4f, 0.15f).OnComplete (() => {
				LockScreen.getInstance().unlockAll();
                keyMonitor.getInstance().CurrentReceiver = saveKeyGo;
				Destroy (gameObject);
			});
		}else if(upLvNum==2){
            StopCoroutine("sendHttplv2");
            // The stopped coroutine will never hide the spinner, so it is hidden here.
            progress.SetActive(false);
			upL2.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete (() => {
				LockScreen.getInstance().unlockAll();
				// Clearing runs while upLvNum is still 2, so level 2's tiles are removed and level
				// 1's list stays as it was.
				clearData();
				upLvNum=1;
			});
		}else if(upLvNum==3){
            StopCoroutine("sendHttplv3");
            progress.SetActive(false);
			upL3.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete (() => {
				LockScreen.getInstance().unlockAll();
				// Removes level 3's rows and placeholders; level 2's list is still there when
				// upLvNum drops back to 2.
				clearData();
				upLvNum=2;
			});
		}
	}
}
