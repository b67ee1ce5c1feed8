/*
 * Starts the app and bridges Unity to native code through UnityControl. Start fixes the frame rate
 * and resolution, sets the soft-input mode and keeps this object alive across scenes. It then
 * writes the app type and storage mode into StaticValue and loads a login scene chosen by that
 * type. On Android and iPhone the inspector's apkType is ignored, JIAO_LIAN_YUAN is forced and the
 * server base address is set. On other platforms the inspector type is used, saved prefs may be
 * wiped first, and PlayerPrefs storage is forced. The public methods forward to UnityControl, some
 * naming a GameObject and method so native code can reply by callback.
 */
using UnityEngine;

public class AndroidUnityInteraction : MonoBehaviour
{
	public APK_TYPE apkType = APK_TYPE.JIAO_XUE_BANG;
	public bool isDeleteData = false ;
	public bool isPlayerPrefs = false ;//默认非本机存储
	
	// Use this for initialization
	void Start ()
	{
		Application.targetFrameRate = 60 ;
		Screen.SetResolution(Screen.width,Screen.height,false);
		this.setSoftInputMode();
		// Called before LoadLevel below, so this object survives the scene switch and its
		// forwarding methods stay reachable in later scenes.
		DontDestroyOnLoad(this);

		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ){
			StaticValue.apkType = APK_TYPE.JIAO_LIAN_YUAN ;
			StaticValue.isPlayerPrefs = isPlayerPrefs;
			StaticValue.HttpHead = "https://schoolservice.pelronor.cn/" ;
		}else{
			if(isDeleteData){
				PlayerPrefs.DeleteAll();
			}
			StaticValue.apkType = apkType ;
			// Because this is forced to true here, the isPlayerPrefs field only has an effect on
			// Android and iPhone.
			StaticValue.isPlayerPrefs = true ;
		}
		
		// Any type not matched by the first three tests falls through to loginZX.
		if(StaticValue.apkType == APK_TYPE.JIAO_XUE_BANG){
			Application.LoadLevel("login");
		}else if(StaticValue.apkType == APK_TYPE.FEN_XIAO_XIAO_ZHANG){
			Application.LoadLevel("loginFX");
		}else if(StaticValue.apkType == APK_TYPE.JIAO_LIAN_YUAN){
			Application.LoadLevel("loginJLY");
		}else{
			Application.LoadLevel("loginZX");
		}
	}
	

	// Update is called once per frame
	void Update ()
	{
		
	}

	void onGetStatusBarHeigh(string h){
		// The native side passes the height as text, for example "72" sets statusBarHeight to 72;
		// int.Parse throws FormatException on text that is not a number.
		UIadaptation.statusBarHeight = int.Parse(h) ;
	}

	void setSoftInputMode(){//此方法用于控制输入法的调用
		UnityControl.SetSoftInputMode();
	}

	//程序进入后台或返回前台
	void OnApplicationPause(bool paused) {
		// 进入后台  发送友盟统计日志
		if(paused){
			// The pause flag is passed unchanged: true when the app goes to the background and
			// false when it returns.
			UnityControl.SendUMengMobclick(paused) ;
		}else{
			UnityControl.SendUMengMobclick(paused) ;
		}
	}

	//使用Android中Toast弹出提示语句，在此可提供外部调用
	//参数1：提示内容
	//参数2：提示框显示的位置，默认为不填写时在底部显示，ToastGravity分为底部ToastGravityBottom、顶部ToastGravityTop以及中间ToastGravityCenter
	public void sendToast(string str, ToastGravity tg = ToastGravity.ToastGravityBottom)
	{
		UnityControl.Toast(str, tg);
	}

	//调用拨打电话功能
	//参数1：需要拨打的电话号码
	public void sendPhoneNum(string num)
	{
		// The number is dialled only when the "call" permission check returns true; otherwise the
		// request is dropped without any message.
		bool hasKey = UnityControl.GetPermissions( "call", string.Empty );
		if( hasKey ){
			UnityControl.TellPhone(num) ;
		}
	}

	//使用浏览器打开指定链接
	//参数1：需要打开的连接
	public void sendOpenBrowser(string url)
	{
		UnityControl.OpenBrowser(url) ;
	}

	//获取验证码  无返回值  结果以回调的方式返回
	//参数1：当前发起获取验证码的Unity物体的名字
	//参数2：回调的方法名
	public void sendGetPhoneCode(string senderName, string functionName)
	{
		// No value comes back here; the code arrives later when the native side invokes
		// functionName on the GameObject named senderName.
		UnityControl.GetPhoneCode(senderName, functionName) ;
	}

	//显示Alert弹出对话框  点击后的结果以回调的方式返回
	//参数1：当前发起alert事件的Unity物体的名字
	//参数2：回调的方法名
	public void sendShowAlert(string senderName, string functionName)
	{
		UnityControl.ShowAlert(senderName, functionName) ;
	}
	
	//获取友盟插件的更新最新情况
	public void sendGetUMengUpdate(){
		UnityControl.GetUMengUpdate();
	}

	//获取APP版本号
	public string sendGetAppVersion(){
		// Unlike the callback-based methods, this returns the version directly.
		return UnityControl.GetAppVersion();
	}
	
	//设置友盟消息推送
	//参数1：消息接收到时回调的Unity物体的名字
	//参数2：回调的方法名
	public void sendSetUMengPush(string msgName, string functionName, string UserSFZH, string sDBName){
		UnityControl.SetUMengPush( msgName, functionName, UserSFZH, sDBName);
	}
	
	public void sendSwitchNotification(string state){
		UnityControl.SwitchNotification(state);
	}
	
	//返回主界面
	public void sendBackToHome(string str){
		UnityControl.BackToHome(str);
	}

	//获取状态栏高度  结果以回调的方式返回高度数值
	public void sendGetStatusBarHeight(string senderName, string functionName){
		UnityControl.GetStatusBarHeight(senderName,functionName) ;
	}

	//把字符串复制到剪贴板
	public void sendCopyToClipboard(string str)
	{
		UnityControl.SendCopyToClipboard(str);
	}
	
}
