/*
 * Slides a panel in, takes over key input and, once it is in place, opens a web view of
 * StaticValue.htmlUrl below the top bar. Back or A/Escape tears the view down, restores the
 * previous key receiver and destroys the panel.
 */
using UnityEngine;

using DG.Tweening;

public class PanelHtml : MonoBehaviour {
	
	private GameObject caller;
  	public WebViewBehavior webview = null;
	private bool isShowWebview = false;
	
	public BoxCollider htmlBox;
	
	public GameObject pTop;
	
	public GameObject upL1;
	
	void Start () {
		UIAdjustment();
		setCurrentGO();
		init();
	}
	void init(){
		transform.DOLocalMoveX(0f, 0.15f).OnComplete(() =>
		{
			LockScreen.getInstance().unlockAll();
			onWebView();
		});
		
	}
	
	void UIAdjustment(){			
		if(UIadaptation.getXY().x<=UIadaptation.getXY().y){
			upL1.transform.localScale=new Vector3(UIadaptation.getOnly(),UIadaptation.getOnly(),1);
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera=Camera.main.camera;
		}
		else{
			upL1.GetComponent<tk2dCameraAnchor>().AnchorCamera=Camera.main.camera;
		}
	}
	
	private void setCurrentGO(){
		caller=keyMonitor.getInstance().CurrentReceiver;
		keyMonitor.getInstance().CurrentReceiver=this.gameObject;
	}
	
	private void onKeyCode(KeyCode kc){
		if(kc==KeyCode.A||kc==KeyCode.Escape){
			onButtonBack();
		}
	}
	
	private void onWebView(){
		isShowWebview = true;
		// Uses a web view assigned in the editor, else adds one.
		if(webview == null) {
			webview = gameObject.AddComponent<WebViewBehavior>();
		}
		// Screen y counts from the bottom, so the gap above pTop is the top margin: a height of
		// 1920 with pTop at 1776 gives 144 px.
		Vector3 v3Point=Camera.main.WorldToScreenPoint(pTop.transform.position);
		int topBarHeight=Screen.height-(int)v3Point.y;
		webview.SetMargins(0,topBarHeight,0,0);
		webview.LoadURL(StaticValue.htmlUrl);
		webview.SetVisibility(true);
	}
	
	void onButtonBack()
	{
		if(webview!=null){
			webview.OnDestroy();
		}
		webview=null;
		
		keyMonitor.getInstance().CurrentReceiver=caller;
		
		Destroy(this.gameObject);
	}
}
