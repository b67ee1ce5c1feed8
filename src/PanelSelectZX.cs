/*
 * Shows the branch selection list as a sliding panel. Start lays out the buttons and scroll area,
 * highlights the branch saved in PlayerPrefs under "fxName", takes over key input and slides the
 * panel in. A click highlights the button, saves its GameObject name as the branch, passes it to
 * Role.setDBName and broadcasts zxChangeDone without the "dalvivik" prefix. MsgZX and PanelMenuZX
 * handle that broadcast. Leaving requires a chosen branch; the panel then slides out, restores the
 * saved key receiver and destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class PanelSelectZX : MonoBehaviour {

	public GameObject contentlv1;

	public GameObject upL1;


	public GameObject panel_scorlllv1;//子页面的



	public GameObject[] buttons;
	private int tileNumlv1 = 0;
	private float tileHeightlv1 = 0.83f;
	private float titleDownPosY = 3.778f;
	/// <summary>
	/// Holds either a child name under contentlv1 or "none"; the highlight and back logic look
	/// children up by it.
	/// </summary>
	private string dbName = "none";

	public Color selectColor;

	/// <summary>
	/// The key receiver active before this panel opened, given back on exit.
	/// </summary>
	GameObject saveKeyGo;

	object[] obsToDestroy;
	
	// Use this for initialization
	void Start () {
		//调节坐标
		UIAdjustment ();
		
		analysisJson ();
		
		setCurrentKeyGO ();
		//初始化界面
		init ();
		

	}

	void UIAdjustment(){
	
		
		
		if (UIadaptation.getXY ().x <= UIadaptation.getXY ().y) {

			upL1.transform.localScale = new Vector3 (UIadaptation.getOnly(), UIadaptation.getOnly(),1);
			
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera;
			upL1.GetComponent<tk2dCameraAnchor>().ForceUpdateTransform();
		} else {

			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main.camera;
			upL1.GetComponent<tk2dCameraAnchor>().ForceUpdateTransform();
		}
	}

	void setCurrentKeyGO(){
		//设置自己为当前按键监听
		saveKeyGo = keyMonitor.getInstance ().CurrentReceiver;
		keyMonitor.getInstance().CurrentReceiver = gameObject;
	}

	void destroyGO(object[] obs){
		
		// Objects handed in here are destroyed once the slide-in completes, after the screen is
		// unlocked.
		obsToDestroy = obs;
	}

	void onKeyCode(KeyCode kc){
		if (kc == KeyCode.Escape || kc == KeyCode.A) {
			
			onButtonBack();

		}
	}


	void init(){
		
		// Starts 6.4 units to the right (640 pixels at 100 per unit) and slides to 0 in 0.15 s,
		// overriding the position set in analysisJson.
		transform.localPosition = new Vector3 (640f / 100f, 0, -4f);
		transform.DOLocalMoveX (0, 0.15f).OnComplete(delegate {
			//此时锁死的window已经关闭，解锁锁死
			LockScreen.getInstance().unlockAll();
			
			if(obsToDestroy != null){
				for(int i = 0; i <= obsToDestroy.Length - 1 ;i++){
					
					Destroy(obsToDestroy[i] as GameObject);
				}
			}
			
		});
		
	}

	
	/// <summary>
	/// 分析Json
	/// </summary>
	void analysisJson(){

		transform.localPosition = new Vector3 (0, 0, -4f);


		for (int i=1; i <= buttons.Length; i++) {
				
			// Buttons stack downward from titleDownPosY, each centred half a tile below its top.
			// Button 1 sits at 3.778-0.415 = 3.363 and button 2 at 2.533.
			buttons[i-1].transform.localPosition = new Vector3 (0,titleDownPosY-tileHeightlv1/2-(i-1)*tileHeightlv1,0);
			buttons[i-1].GetComponent<tk2dUIItem>().OnClickUIItem += onButton;
			}


		
		tileNumlv1 = buttons.Length;
		contentlv1.transform.localPosition = Vector3.zero;



		
		float L1_V_L = 0;
		if (UIadaptation.getXY ().x <= UIadaptation.getXY ().y) {
			// The visible length runs from the list top to the screen bottom. In the narrow case
			// the bottom is -4.8 and the length is divided by x; otherwise the bottom is -9.6*y/2.
			L1_V_L = contentlv1.transform.TransformPoint(new Vector3 (0,titleDownPosY,0)).y - -4.8f;
			L1_V_L /= UIadaptation.getXY().x;
		} else {
			L1_V_L = contentlv1.transform.TransformPoint(new Vector3 (0,titleDownPosY,0)).y - (-9.6f*UIadaptation.getXY ().y/2);
		}	
		panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = L1_V_L;
		
		
		
		
		panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().ContentLength = tileNumlv1 * tileHeightlv1;
		panel_scorlllv1.GetComponent<tk2dUIScrollableArea>().scrollBar.scrollBarLength = L1_V_L;
		panel_scorlllv1.GetComponent<tk2dUIScrollableArea> ().SetScrollPercentWithoutEvent (0);


		dbName = PlayerPrefs.GetString ("fxName", "none");

		if (dbName.Equals ("none")) {

					} else {
					contentlv1.transform.FindChild (dbName).GetComponent<tk2dSlicedSprite> ().color = selectColor;
					}
		
	}


	void onButton(tk2dUIItem source){


		source.gameObject.GetComponent<tk2dSlicedSprite> ().color = selectColor;
		// The previous highlight is reset to white only if a branch had been chosen before.
		if (dbName.Equals ("none")) {
					
				} else {
						contentlv1.transform.FindChild (dbName).GetComponent<tk2dSlicedSprite> ().color = Color.white;
				
				}


		dbName = source.transform.name;
		PlayerPrefs.SetString ("fxName", dbName);
		Role.GetInstance.setDBName (dbName);

		//通知
		Messenger.Broadcast<string> ("zxChangeDone", dbName.Replace ("dalvivik", string.Empty));

		//返回
		onButtonBack ();
	}
	void onButtonBack(){

				// With no branch chosen, a toast asks for one and the panel stays open, so back
				// cannot leave until a choice is made.
				if (dbName.Equals ("none")) {
			GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("请选择分校",ToastGravity.ToastGravityBottom);
					
				} else {

			// The toast text comes from the "name" child of the chosen button.
			string fenxiaoName = contentlv1.transform.Find(dbName + "/name").GetComponent<TextMesh>().text;
			GameObject.FindGameObjectWithTag("android").GetComponent<AndroidUnityInteraction>().sendToast("已切换至"+fenxiaoName,ToastGravity.ToastGravityBottom);
						//切换动画
						//此时锁死的window已经关闭，锁死当前
						LockScreen.getInstance ().lockAll ();
						transform.DOLocalMoveX (640 / 100f, 0.15f).OnComplete (delegate {
								//此时锁死的window已经关闭，解锁锁死
								LockScreen.getInstance ().unlockAll ();
								keyMonitor.getInstance ().CurrentReceiver = saveKeyGo;
								Destroy (gameObject);
						});
				}
		
	}	
}
