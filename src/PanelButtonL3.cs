/*
 * A single Unity panel that drills down through three scrolling lists fed by a web service, plus
 * one extra timing page. A search by car number fills level 1. Clicking a car loads level 2, and
 * clicking a row there loads level 3. A row's person button opens the page tracked as level 31.
 * upLvNum records the visible level, and every refresh, clear, parse and back step branches on it.
 * Each move slides a header in or out with a 0.15 s DOTween move, with the LockScreen locked for
 * the duration. The level number changes only in the tween's OnComplete.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class PanelButtonL3 : MonoBehaviour
{
    public GameObject title;
    public GameObject inputK;
    public GameObject buttonReflesh;
    public GameObject buttonSearch;
    public GameObject search;
    public GameObject progress;

    /// <summary>
    /// Shows the typed car number. OnGUI fills it while the touch keyboard is up, and its text is
    /// also used as the search query.
    /// </summary>
    public TextMesh inputString;

    /// <summary>
    /// Prefabs cloned by analysisJson, one per JSON row; each must contain child objects named like
    /// the JSON keys that setElement writes to.
    /// </summary>
    public GameObject tileInstantiatelv1;
    public GameObject tileInstantiatelv2;
    public GameObject tileInstantiatelv3;

    public GameObject contentlv1;
    public GameObject contentlv2;
    public GameObject contentlv3;

    /// <summary>
    /// Headers for each level; upL2, upL3 and upL3_p2 are parked at x = 6.4 by init and slid to x =
    /// 0 to show their level.
    /// </summary>
    public GameObject upL1;
    public GameObject panel_scorlllv1;
    public GameObject upL2;
    public GameObject panel_scorlllv2;
    public GameObject upL3;
    public GameObject upL3_p2;
    public GameObject panel_scorlllv3;

    //本页面所有的tileGameObject
    List<GameObject> tileListlv1 = new List<GameObject>();
    /// <summary>
    /// Tiles created for each level, kept so clearData can detach their click handlers and destroy
    /// them before a reload.
    /// </summary>
    List<GameObject> tileListlv2 = new List<GameObject>();
    List<GameObject> tileListlv3 = new List<GameObject>();

    /// <summary>
    /// Set by onInputTouch; OnGUI and the refresh and back methods use it only while
    /// TouchScreenKeyboard.visible is true.
    /// </summary>
    private TouchScreenKeyboard keyboard;
    private int tileNumlv1;
    private int tileNumlv2;
    private int tileNumlv3;
    /// <summary>
    /// The key receiver that was active before this panel took over, handed back when the panel
    /// closes from level 1.
    /// </summary>
    private GameObject saveKeyGo;

    /// <summary>
    /// Value of the SFZMHM child of the level 2 tile that was clicked, sent as sSFZMHM by
    /// onButtonRefleshlv3.
    /// </summary>
    private string lv3Code;

    //当前菜单级别
    int upLvNum = 1;

    /// <summary>
    /// Cleared on each item press; click handlers return early while it is true, so a press that
    /// turns into a scroll does not open a page.
    /// </summary>
    bool isScroll;

    /// <summary>
    /// The level 1 tile currently highlighted; its MeshRenderer is switched off when another car is
    /// chosen.
    /// </summary>
    GameObject carGO;
    /// <summary>
    /// Name of the clicked level 1 tile, which analysisJson sets from the row's CLBH value. Titles
    /// show it from its third character on.
    /// </summary>
    string carNum = string.Empty;

    /// <summary>
    /// Row heights in local units, e.g. 230 / 100 = 2.3; they give both tile spacing and
    /// ContentLength.
    /// </summary>
    float tileHeightlv1 = 230f / 100f;

    float tileHeightlv2 = 320f / 100f;

    float tileHeightlv3 = 90f / 100f;

    /// <summary>
    /// Local y of the top edge of every list. Row i (1-based) is centred at titleDownPosY - h / 2 -
    /// (i - 1) * h.
    /// </summary>
    float titleDownPosY = 3.778f;

    // Use this for initialization
    void Start()
    {
        // Layout comes first, then key input is claimed, then init slides the panel in and starts
        // the first search.
        UIAdjustment();
        setCurrentKeyGO();
        init();
    }

    private void setCurrentKeyGO()
    {
        // Remember the old receiver before replacing it, so onButtonBack can restore it just
        // before the panel is destroyed.
        saveKeyGo = keyMonitor.getInstance().CurrentReceiver;
        keyMonitor.getInstance().CurrentReceiver = gameObject;
    }

    void onKeyCode(KeyCode kc)
    {
        // Both A and Escape act like the back button.
        if (kc == KeyCode.A || kc == KeyCode.Escape)
        {
            onButtonBack();
        }
    }

    void UIAdjustment()
    {
        // When getXY().x <= getXY().y, all four headers get a uniform getOnly() scale; otherwise
        // only the camera anchor of upL1 is set.
        if (UIadaptation.getXY().x <= UIadaptation.getXY().y)
        {
            upL1.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1);
            upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera;
            upL2.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1);
            upL3.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1);
            upL3_p2.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1);
        }
        else
        {
            upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        if (TouchScreenKeyboard.visible)
        {
            // Keeps only what MyTool.getLetterAndNumberByRegex returns and shows at most 7
            // characters. For example, a 9-character result shows its first 7 and a 7-character
            // result is shown whole.
            string str = MyTool.getLetterAndNumberByRegex(keyboard.text);
            if (str.Length >= 8)
            {
                inputString.text = str.Substring(0, 7);
            }
            else
            {
                inputString.text = str;
            }
            if (keyboard.wasCanceled)
            {

            }
        }
        else
        {
        }
    }

    //初始化
    private void init()
    {
        // Header starts in search mode: search button and input box shown, refresh button and
        // title hidden.
        buttonSearch.SetActive(true);
        buttonReflesh.SetActive(false);
        title.SetActive(false);
        inputK.SetActive(true);
        // The panel slides to x = 0 first; the headers are parked and the first query sent only
        // when that tween completes.
        transform.DOLocalMoveX(0, 0.15f).OnComplete(() =>
        {
            LockScreen.getInstance().unlockAll();
            // Parks deeper headers off to the right at x = 6.4 at the same height as upL1, with z
            // of -2 and -4 to stack them in front.
            upL2.transform.localPosition = new Vector3(6.4f, upL1.transform.localPosition.y, -2);
            upL3.transform.localPosition = new Vector3(6.4f, upL1.transform.localPosition.y, -4);
            upL3_p2.transform.localPosition = new Vector3(6.4f, upL1.transform.localPosition.y, -4);
            // Emptying the text first makes the placeholder check in onButtonSearchv1 pass, so the
            // first query goes out with an empty sJLCBH. The prompt text is put back right after.
            inputString.text = string.Empty;
          
            onButtonSearchv1();
            inputString.text = "请输入车号";
            progress.SetActive(true);
            // The spinner child turns -360 degrees per second with SetLoops(-1), so it spins for
            // as long as progress is shown.
            progress.transform.FindChild("progress").DOLocalRotate(new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360).SetLoops(-1);
        });
    }

    void onInputDone(string str)
    {
        inputString.text = str;
    }

    void onInputTouch()
    {
        keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, true, false, false, false, "请输入车号");
    }

    void onButtonReflesh()
    {
        // While a request is in flight the progress object is active, so a second refresh is
        // ignored.
        if (progress.activeSelf)
        {
            return;
        }
        if (upLvNum == 1)//搜索汽车
        {
            onButtonSearchv1();
        }
        else if (upLvNum == 2)
        {
            onButtonRefleshlv2();
        }
        else if (upLvNum == 3)
        {
            onButtonRefleshlv3();
        }
    }


    void onButtonSearchv1()
    {
        // The field still holds the placeholder prompt, so no number was typed: a toast is shown
        // and no request is sent. The toast goes to the centre when the keyboard is up, otherwise
        // to the bottom.
        if (inputString.text.Equals("请输入车号"))
        {
            if (TouchScreenKeyboard.visible)
            {
                GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("请输入车号", ToastGravity.ToastGravityCenter);
            }
            else
            {
                GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("请输入车号", ToastGravity.ToastGravityBottom);
            }
            return;
        }
        progress.SetActive(true);

        string userCode = string.Empty;
        // sGKDWID is sent only for the XUN_LUO and JIAO_LIAN_YUAN builds; for every other build it
        // is empty.
        if (StaticValue.apkType == APK_TYPE.XUN_LUO || StaticValue.apkType == APK_TYPE.JIAO_LIAN_YUAN)
        {
            userCode = Role.GetInstance.Info[Role.GKDWID];
        }
        else
        {
            userCode = string.Empty;
        }
        string gkdw = Role.GetInstance.Info[Role.GKDWID];
        string dbName = Role.GetInstance.Info[Role.DBName];
        string url = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/GetJLCPB?sJLCBH=" + inputString.text + "&sGKDWID=" + userCode + "&sDBName=" + dbName;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/GetJLCPB?sJLCBH=" + inputString.text + "&sGKDWID=" + userCode + "&sDBName=" + dbName;
        }
        else
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/GetJLCPB?sJLCBH=" + inputString.text + "&sGKDWID=" + userCode + "&sDBName=" + dbName;
        }

        // Started by name so onButtonBack can cancel it with StopCoroutine("sendHttpSearch").
        StartCoroutine("sendHttpSearch", url);
        if (TouchScreenKeyboard.visible)
            keyboard.active = false;
    }

    /// <summary>
    /// Reloads the level 2 list for the car in carNum. It is called after the level 2 header slides
    /// in and from refresh.
    /// </summary>
    void onButtonRefleshlv2()
    {
        progress.SetActive(true);

        string userCode = string.Empty;
        if (StaticValue.apkType == APK_TYPE.XUN_LUO || StaticValue.apkType == APK_TYPE.JIAO_LIAN_YUAN)
        {
            userCode = Role.GetInstance.Info[Role.GKDWID];
        }
        else
        {
            userCode = string.Empty;
        }
        // Same rule for sGKDWID as the level 1 search.
        string dbName = Role.GetInstance.Info[Role.DBName];
        string url = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/GetJLCPB_Detail?sJLCBH=" + carNum + "&sGKDWID=" + userCode + "&sDBName=" + dbName;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/GetJLCPB_Detail?sJLCBH=" + carNum + "&sGKDWID=" + userCode + "&sDBName=" + dbName;
        }
        else
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/GetJLCPB_Detail?sJLCBH=" + carNum + "&sGKDWID=" + userCode + "&sDBName=" + dbName;
        }

        // Shares the coroutine name with level 3, so one StopCoroutine("sendHttpReflesh") in
        // onButtonBack cancels either.
        StartCoroutine("sendHttpReflesh", url);
        if (TouchScreenKeyboard.visible)
            keyboard.active = false;
    }

    /// <summary>
    /// Reloads level 3 for lv3Code; no sGKDWID is sent for this query.
    /// </summary>
    void onButtonRefleshlv3()
    {
        progress.SetActive(true);

        string dbName = Role.GetInstance.Info[Role.DBName];
        string url = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentFlow?sSFZMHM=" + lv3Code + "&sDBName=" + dbName;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentFlow?sSFZMHM=" + lv3Code + "&sDBName=" + dbName;
        }
        else
        {
            url = StaticValue.HttpHead + "MobileWP.asmx/Get_StudentFlow?sSFZMHM=" + lv3Code + "&sDBName=" + dbName;
        }

        StartCoroutine("sendHttpReflesh", url);
        if (TouchScreenKeyboard.visible)
            keyboard.active = false;
    }

    /// <summary>
    /// Waits for the WWW request, then turns the reply into tiles for whatever level upLvNum names
    /// when it finishes.
    /// </summary>
    IEnumerator sendHttpSearch(string url)
    {
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            yield return www;
        }
        // On a transport error clearData is not called, so the tiles already shown stay in place.
        if (www.error != null)
        {
            onError(www.error);
        }
        else
        {
            // Old tiles of the current level are removed before the reply is checked, so a reply
            // of "error" or "1..." leaves that list empty.
            clearData();
            string json = MyTool.getJsonStringFromXml(www.text);
            // MyTool.getJsonStringFromXml yields "error" on failure; a result starting with "1" is
            // treated as "no data". Either way the spinner is hidden and a toast is shown.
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
                analysisJson(json);
            }
        }
    }

    /// <summary>
    /// Same handling as sendHttpSearch; it exists under its own name so level 2 and 3 requests can
    /// be stopped apart from the level 1 search.
    /// </summary>
    IEnumerator sendHttpReflesh(string url)
    {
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
                GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("无信息", ToastGravity.ToastGravityBottom);
            }
            else
            {
                analysisJson(json);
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
    /// Only the list of the level in upLvNum is cleared, so callers must run it before changing the
    /// level. Level 31 builds no tiles and clears nothing.
    /// </summary>
    void clearData()
    {
        if (upLvNum == 1)
        {
            for (int i = 0; i <= tileListlv1.Count - 1; i++)
            {
                // Handlers are detached before Destroy, which runs at the end of the frame, so a
                // tile being removed cannot fire them in the meantime.
                tileListlv1[i].GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonInfo;
                tileListlv1[i].GetComponent<tk2dUIItem>().OnDownUIItem -= onButtonItemDown;
                Destroy(tileListlv1[i]);
            }
            tileListlv1.Clear();
            // The highlighted tile is among those destroyed, so the reference is dropped.
            carGO = null;
        }
        else if (upLvNum == 2)
        {
            for (int i = 0; i <= tileListlv2.Count - 1; i++)
            {
                // Mirrors the five subscriptions made in analysisJson for level 2 tiles.
                tileListlv2[i].transform.FindChild("buttonCall").GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonCall;
                tileListlv2[i].transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonTime;
                tileListlv2[i].transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnDownUIItem -= onButtonItemDown;
                tileListlv2[i].GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonPerson;
                tileListlv2[i].GetComponent<tk2dUIItem>().OnDownUIItem -= onButtonItemDown;
                Destroy(tileListlv2[i]);
            }
            tileListlv2.Clear();
        }
        else if (upLvNum == 3)
        {
            for (int i = 0; i <= tileListlv3.Count - 1; i++)
            {
                Destroy(tileListlv3[i]);
            }
            tileListlv3.Clear();
        }
        else if (upLvNum == 31)
        {

        }

    }

    void analysisJson(string str)
    {
        // The reply is expected to be a JSON array. Wrapping it as {"data": ...} lets MyJson parse
        // it as an object whose "data" member is read back as a list.
        string json = "{\"data\":" + str + "}";
        MyJson.JsonNode_Object jsonObj = MyJson.Parse(json) as MyJson.JsonNode_Object;
        IList<MyJson.IJsonNode> listData = jsonObj["data"].AsList();
        if (upLvNum == 1)
        {
            // Rows are numbered from 1 to match the position formula. For level 1, row 1 is
            // centred at 3.778 - 1.15 = 2.628 and row 2 at 0.328.
            tileNumlv1 = listData.Count;
            for (int i = 1; i <= tileNumlv1; i++)
            {
                GameObject tile = (GameObject)Instantiate(tileInstantiatelv1);
                tileListlv1.Add(tile);
                // Tiles are parented under the content object, which the scroll area moves, so
                // local positions scroll with it.
                tile.transform.parent = contentlv1.transform;
                tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv1 / 2 - (i - 1) * tileHeightlv1, 0);
                tile.transform.localScale = new Vector3(1, 1, 1);
                // The tile's own UI item opens level 2; the press event clears isScroll.
                tile.transform.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonInfo;
                tile.transform.GetComponent<tk2dUIItem>().OnDownUIItem += onButtonItemDown;

                // Every key read below must be present in the row; ob[name] is indexed directly.
                IDictionary<string, MyJson.IJsonNode> ob = listData[i - 1].asDict();

                string name = string.Empty;
                name = "CLBH"; setElement(tile, name, ob[name].ToString());
                name = "GKDWNAME"; setElement(tile, name, ob[name].ToString());
                name = "TBRS"; setElement(tile, name, ob[name].ToString());
                name = "shuliang"; setElement(tile, name, ob[name].ToString());
                name = "JLYXM"; setElement(tile, name, "【" + ob[name].ToString() + "】");
                name = "ZXRS"; setElement(tile, name, ob[name].ToString());

                // The tile name carries CLBH so onButtonInfo can read the car number from
                // source.transform.name.
                tile.name = ob["CLBH"].ToString();

                ob = null;
            }
            listData.Clear();
            listData = null;
            jsonObj.Clear();
            jsonObj = null;
            // The content returns to its origin before the visible length is measured, so the
            // measurement does not depend on the old scroll offset.
            contentlv1.transform.localPosition = Vector3.zero;
            float scrollLength = 0f;
            if (UIadaptation.getXY().x <= UIadaptation.getXY().y)
            {
                // Portrait: the visible length runs from the world y of the list top down to -4.8,
                // then is divided by getXY().x. Landscape uses 9.6 * getXY().y / 2 as the lower
                // bound.
                scrollLength = contentlv1.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -4.8f;
                scrollLength = scrollLength / UIadaptation.getXY().x;
            }
            else
            {
                scrollLength = contentlv1.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -(9.6f * UIadaptation.getXY().y / 2);
            }
            panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = scrollLength;
            // ContentLength is row count times row height, e.g. 5 cars * 2.3 = 11.5;
            // SetScrollPercentWithoutEvent(0) shows the top.
            panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv1 * tileHeightlv1;
            panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = scrollLength;
            panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
            progress.SetActive(false);
        }
        else if (upLvNum == 2)
        {
            tileNumlv2 = listData.Count;
            for (int i = 1; i <= tileNumlv2; i++)
            {
                GameObject tile = (GameObject)Instantiate(tileInstantiatelv2);
                tileListlv2.Add(tile);
                tile.transform.parent = contentlv2.transform;
                tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv2 / 2 - (i - 1) * tileHeightlv2, 0);
                tile.transform.localScale = new Vector3(1, 1, 1);
                // buttonCall dials the row's MOBILE value, buttonPerson opens the level 31 page,
                // and a tap on the tile itself opens level 3.
                tile.transform.FindChild("buttonCall").GetComponent<tk2dUIItem>().OnClickUIItem += onButtonCall;
                tile.transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnClickUIItem += onButtonTime;
                tile.transform.FindChild("buttonPerson").GetComponent<tk2dUIItem>().OnDownUIItem += onButtonItemDown;
                tile.GetComponent<tk2dUIItem>().OnClickUIItem += onButtonPerson;
                tile.GetComponent<tk2dUIItem>().OnDownUIItem += onButtonItemDown;

                IDictionary<string, MyJson.IJsonNode> ob = listData[i - 1].asDict();

                string name = string.Empty;
                name = "XM"; setElement(tile, name, ob[name].ToString());
                name = "SFZMHM"; setElement(tile, name, ob[name].ToString());
                name = "COD_NAME1"; setElement(tile, name, ob[name].ToString());
                name = "k1sj"; setElement(tile, name, ob[name].ToString());
                name = "MOBILE"; setElement(tile, name, ob[name].ToString());
                name = "DABH"; setElement(tile, name, ob[name].ToString());
                // The car number is appended from its third character on; setElement also sizes
                // the GKDWNAMEbg sprite to fit this text.
                name = "GKDWNAME"; setElement(tile, name, ob[name].ToString() + " - " + (carNum.Substring(2, carNum.Length - 2)));
                name = "XCKSSJ"; setElement(tile, name, ob[name].ToString());

                ob = null;
            }
            listData.Clear();
            listData = null;
            jsonObj.Clear();
            jsonObj = null;
            contentlv2.transform.localPosition = Vector3.zero;
            float scrollLength2 = 0f;
            if (UIadaptation.getXY().x <= UIadaptation.getXY().y)
            {
                scrollLength2 = contentlv2.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -4.8f;
                scrollLength2 = scrollLength2 / UIadaptation.getXY().x;
            }
            else
            {
                scrollLength2 = contentlv2.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -(9.6f * UIadaptation.getXY().y / 2);
            }
            panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = scrollLength2;
            panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv2 * tileHeightlv2;
            panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = scrollLength2;
            panel_scorlllv2.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
            progress.SetActive(false);
        }
        else if (upLvNum == 3)
        {
            // Level 3 tiles get no click handlers; they only display rows.
            Color grey = new Color(0.4f, 0.4f, 0.4f);
            tileNumlv3 = listData.Count;
            for (int i = 1; i <= tileNumlv3; i++)
            {
                GameObject tile = (GameObject)Instantiate(tileInstantiatelv3);
                tileListlv3.Add(tile);
                tile.transform.parent = contentlv3.transform;
                tile.transform.localPosition = new Vector3(0, titleDownPosY - tileHeightlv3 / 2 - (i - 1) * tileHeightlv3, 0);
                tile.transform.localScale = new Vector3(1, 1, 1);

                IDictionary<string, MyJson.IJsonNode> ob = listData[i - 1].asDict();

                string name = string.Empty;
                name = "Result";
                // Result chooses the label and colour. Empty and "2" show no label in default
                // colour. "0" is grey, and "1" and "3" are red, each with its own label. Any other
                // value leaves the tile's text from the prefab.
                string temp = ob[name].ToString();
                if (temp.Equals(string.Empty))
                {
                    setElement(tile, "info3", string.Empty);
                    name = "Type"; setElement(tile, "info1", ob[name].ToString());
                    name = "Time"; setElement(tile, "info2", ob[name].ToString());
                }
                else if (temp.Equals("0"))
                {
                    setElement(tile, "info3", "待录成绩", grey);
                    name = "Type"; setElement(tile, "info1", ob[name].ToString(), grey);
                    name = "Time"; setElement(tile, "info2", ob[name].ToString(), grey);
                }
                else if (temp.Equals("1"))
                {
                    setElement(tile, "info3", "缺考", Color.red);
                    name = "Type"; setElement(tile, "info1", ob[name].ToString(), Color.red);
                    name = "Time"; setElement(tile, "info2", ob[name].ToString(), Color.red);
                }
                else if (temp.Equals("2"))
                {
                    setElement(tile, "info3", string.Empty);
                    name = "Type"; setElement(tile, "info1", ob[name].ToString());
                    name = "Time"; setElement(tile, "info2", ob[name].ToString());
                }
                else if (temp.Equals("3"))
                {
                    setElement(tile, "info3", "不及格", Color.red);
                    name = "Type"; setElement(tile, "info1", ob[name].ToString(), Color.red);
                    name = "Time"; setElement(tile, "info2", ob[name].ToString(), Color.red);
                }
                ob = null;
            }
            listData.Clear();
            listData = null;
            jsonObj.Clear();
            jsonObj = null;
            contentlv3.transform.localPosition = Vector3.zero;
            float scrollLength3 = 0f;
            if (UIadaptation.getXY().x <= UIadaptation.getXY().y)
            {
                scrollLength3 = contentlv3.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -4.8f;
                scrollLength3 = scrollLength3 / UIadaptation.getXY().x;
            }
            else
            {
                scrollLength3 = contentlv3.transform.TransformPoint(new Vector3(0, titleDownPosY, 0)).y - -(9.6f * UIadaptation.getXY().y / 2);
            }
            panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = scrollLength3;
            panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv3 * tileHeightlv3;
            panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = scrollLength3;
            panel_scorlllv3.GetComponent<tk2dUIScrollableArea>().SetScrollPercentWithoutEvent(0);
            progress.SetActive(false);
        }
    }

    /// <summary>
    /// Sets text as the three-argument overload does, then colours that same child.
    /// </summary>
    void setElement(GameObject tile, string eleName, string content, Color c)
    {
        setElement(tile, eleName, content);
        tile.transform.FindChild(eleName).GetComponent<TextMesh>().color = c;
    }

    void setElement(GameObject tile, string eleName, string content)
    {
        tile.transform.FindChild(eleName).GetComponent<TextMesh>().text = content;
        // Text longer than 6 characters in the XM child is shrunk to fit 6. For example, 8
        // characters at scale 1 become 1 * 6 / 8 = 0.75. Both axes use the current x scale.
        if (eleName.Equals("XM"))
        {
            Transform child = tile.transform.FindChild(eleName);
            if ((content).Length > 6)
            {
                child.transform.localScale = new Vector3(child.transform.localScale.x * 6 / content.Length, child.transform.localScale.x * 6 / content.Length, 1);
            }

        }
        else if (eleName.Equals("GKDWNAME") && upLvNum == 2)
        {
            Transform child = tile.transform.FindChild(eleName);
            float du = child.GetComponent<TextMesh>().renderer.bounds.size.x / UIadaptation.getXY().x;
            tile.transform.FindChild("GKDWNAMEbg").GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(60f + du * 100, 46);
        }
    }

    //滚动
    void onScroll()
    {
        // Marks the current press as a drag so the click that follows is ignored by the tile
        // handlers.
        isScroll = true;
    }

    //呼叫学生
    void onButtonCall(tk2dUIItem source)
    {
        // The button is a child of the tile, so the number is read from its sibling MOBILE text.
        string phone = source.transform.parent.FindChild("MOBILE").GetComponent<TextMesh>().text;
        GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendPhoneNum(phone);
    }

    //计时详情
    void onButtonTime(tk2dUIItem source)
    {
        // No request is made here; level 31 only slides in its header and sets the title from the
        // parent tile's XM text.
        if (isScroll)
        {
            return;
        }
        if (progress.activeSelf)
        {
            return;
        }
        buttonReflesh.SetActive(false);
        title.GetComponent<TextMesh>().text = "计时数据 - " + source.transform.parent.FindChild("XM").GetComponent<TextMesh>().text;
        LockScreen.getInstance().lockAll();
        upL3_p2.transform.DOLocalMoveX(0, 0.15f).OnComplete(() =>
        {
            LockScreen.getInstance().unlockAll();
            // Set only after the slide ends, so a back press during the tween still sees level 2.
            upLvNum = 31;
        });
    }

    //学员
    void onButtonPerson(tk2dUIItem source)
    {
        // Here the source is the tile itself, so XM and SFZMHM are its direct children.
        if (isScroll)
        {
            return;
        }
        if (progress.activeSelf)
        {
            return;
        }
        buttonReflesh.SetActive(false);
        title.GetComponent<TextMesh>().text = source.transform.FindChild("XM").GetComponent<TextMesh>().text;
        LockScreen.getInstance().lockAll();
        lv3Code = source.transform.FindChild("SFZMHM").GetComponent<TextMesh>().text;
        upL3.transform.DOLocalMoveX(0, 0.15f).OnComplete(() =>
        {
            LockScreen.getInstance().unlockAll();
            // The level is set before onButtonRefleshlv3 so the reply's clearData and analysisJson
            // act on level 3.
            upLvNum = 3;
            progress.SetActive(true);
            onButtonRefleshlv3();
        });
    }


    //单个Item按下
    void onButtonItemDown(tk2dUIItem source)
    {
        // Each new press resets the scroll flag so a plain tap can open its target.
        isScroll = false;
    }

    //查看详情
    void onButtonInfo(tk2dUIItem source)
    {
        // Scroll and progress guards mirror the other click handlers.
        if (isScroll)
        {
            return;
        }
        carNum = source.transform.name;
        if (progress.activeSelf)
        {
            return;
        }
        // The previous highlight is turned off, and the chosen car's tile is highlighted by
        // enabling its renderer.
        if (carGO != null)
        {
            carGO.GetComponent<MeshRenderer>().enabled = false;
        }
        source.GetComponent<MeshRenderer>().enabled = true;
        carGO = source.gameObject;

        // The header switches to detail mode: the search box is hidden, and refresh plus a title
        // with the car number are shown.
        buttonSearch.SetActive(false);
        buttonReflesh.SetActive(true);
        title.SetActive(true);
        title.GetComponent<TextMesh>().text = "在学学员明细 - " + (carNum.Substring(2, carNum.Length - 2));
        inputK.SetActive(false);

        LockScreen.getInstance().lockAll();
        upL2.transform.DOLocalMoveX(0, 0.15f).OnComplete(() =>
        {
            LockScreen.getInstance().unlockAll();
            // upLvNum must be 2 before the request, since the reply is routed by it.
            upLvNum = 2;
            progress.SetActive(true);
            onButtonRefleshlv2();
        });
    }

    //返回
    void onButtonBack()
    {
        // Each level undoes the step that opened it, cancels its running request and hides the
        // spinner. Tiles are cleared in OnComplete while upLvNum still names the level being left,
        // and only then is the level lowered.
        if (TouchScreenKeyboard.visible)
        {
            keyboard.active = false;
        }
        LockScreen.getInstance().lockAll();
        if (upLvNum == 1)
        {
            // At level 1 the whole panel slides out, key input returns to the saved receiver and
            // the panel destroys itself.
            StopCoroutine("sendHttpSearch");
            transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(() =>
            {
                LockScreen.getInstance().unlockAll();
                keyMonitor.getInstance().CurrentReceiver = saveKeyGo;
                Destroy(gameObject);
            });
        }
        else if (upLvNum == 2)
        {
            StopCoroutine("sendHttpReflesh");
            // Going back to level 1 restores the search header at once. The level 1 tiles and the
            // car highlight stay as they were.
            buttonSearch.SetActive(true);
            buttonReflesh.SetActive(false);
            title.SetActive(false);
            inputK.SetActive(true);
            progress.SetActive(false);
            upL2.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(() =>
            {
                LockScreen.getInstance().unlockAll();
                clearData();
                upLvNum = 1;
            });
        }
        else if (upLvNum == 3)
        {
            StopCoroutine("sendHttpReflesh");
            // Back to level 2: the title is rebuilt from carNum since onButtonPerson overwrote it.
            buttonSearch.SetActive(false);
            buttonReflesh.SetActive(true);
            title.GetComponent<TextMesh>().text = "在学学员明细 - " + (carNum.Substring(2, carNum.Length - 2));
            progress.SetActive(false);
            upL3.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(() =>
            {
                LockScreen.getInstance().unlockAll();
                clearData();
                upLvNum = 2;
            });
        }
        else if (upLvNum == 31)
        {
            // Level 31 sends no request and builds no tiles, so clearData does nothing here; only
            // the header slides out and the level 2 title returns.
            StopCoroutine("sendHttp");
            progress.SetActive(false);
            title.GetComponent<TextMesh>().text = "在学学员明细 - " + (carNum.Substring(2, carNum.Length - 2));
            buttonSearch.SetActive(false);
            buttonReflesh.SetActive(true);
            upL3_p2.transform.DOLocalMoveX(6.4f, 0.15f).OnComplete(() =>
            {
                LockScreen.getInstance().unlockAll();
                clearData();
                upLvNum = 2;
            });
        }
    }
}
