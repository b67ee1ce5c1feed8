/*
 * Shows a two-tab sound panel, where type picks the light tab (1) or the voice tab (2); the voice
 * tab sits in a scrollable area. Every button in buttonLights and buttonVoices tints while
 * pressed, and on click plays the clip named after the item through AudioManagerScript. While the
 * clip plays, one shared playVoice animation covers that item until the clip length runs out. init
 * and onBack bracket the panel's life: they take and give back the keyMonitor receiver, lock the
 * screen during slides, and destroy the object after it slides out.
 */
using UnityEngine;
using DG.Tweening;

public class PanelVoice : MonoBehaviour {

	/// <summary>
	/// The receiver that was active before this panel, given back by onBack.
	/// </summary>
	private GameObject caller;
	
	public GameObject panelLight;
	public GameObject panelVoice;
	
	public GameObject pTop;
	
	public GameObject buttonLight;
	public GameObject buttonVoice;
	
	public GameObject[] buttonLights;
	public GameObject[] buttonVoices;
	
	public GameObject playVoiceInstantiate;
	private GameObject playVoice;
	
	public Color buttonPress;
	
	/// <summary>
	/// The "button" child of the item now playing, or null when nothing plays; it selects which of
	/// the three cases onButtonPress takes.
	/// </summary>
	private GameObject currentButton;

	private int type = 2;
	
	/// <summary>
	/// Start always opens the voice tab.
	/// </summary>
	void Start () {
		init(2);
	}
	
	void UIAdjustment() {						//UI调整，
		if (UIadaptation.getXY().x <= UIadaptation.getXY().y) {
			gameObject.transform.localScale = new Vector3(UIadaptation.getOnly(), UIadaptation.getOnly(), 1);
		}else {
			
		}
		transform.localPosition = new Vector3(6.4f, UIadaptation.getXY().y * 4.8f, -2);
		// The visible length runs from pTop's y down to the screen bottom at -4.8 times getXY().y,
		// measured in panelVoice's local space so the scroll area ends at the bottom edge.
		float length = pTop.transform.localPosition.y - panelVoice.transform.InverseTransformPoint(new Vector3(0, -4.8f * UIadaptation.getXY().y, 0)).y;
		panelVoice.GetComponent<tk2dUIScrollableArea>().VisibleAreaLength = length;
	}

	/**KeyMonitor-------------------------------------------------*/
	void setCurrentGO() {
		caller = keyMonitor.getInstance().CurrentReceiver;
		keyMonitor.getInstance().CurrentReceiver = gameObject;
	}
	void onKeyCode(KeyCode kc) {
		if(kc == KeyCode.A || kc == KeyCode.Escape) {
			onBack();
		}
	}
	/**KeyMonitor-------------------------------------------------*/
	
	
	void init(int type) {
		this.type = type;
		// Input stays locked until the slide-in from x 6.4 finishes.
		LockScreen.getInstance().lockAll();
		setCurrentGO();
		UIAdjustment();
		if (this.type == 1) {
			buttonLight.GetComponent<tk2dSprite>().SetSprite("title1_selected");
			panelLight.transform.localPosition = Vector3.zero;
			panelVoice.transform.localPosition = new Vector3(6.4f, panelVoice.transform.localPosition.y, 0);
		}else {
			buttonVoice.GetComponent<tk2dSprite>().SetSprite("title2_selected");
			panelVoice.transform.localPosition = new Vector3(0, panelVoice.transform.localPosition.y, 0);
			panelLight.transform.localPosition = new Vector3(6.4f, 0, 0);
		}
		transform.localPosition = new Vector3(6.4f, UIadaptation.getXY().y * 4.8f, -2);
		transform.DOLocalMoveX(0, 0.15f).OnComplete(()=>{
			//panel动画结束
			LockScreen.getInstance().unlockAll();
		});				//UI出现
	}
	
	void OnEnable() {
		// Each handler added here is removed in OnDisable, so toggling the object never attaches a
		// handler twice.
		for (int i = 0; i <= buttonLights.Length - 1; i++) {
			buttonLights[i].GetComponent<tk2dUIItem>().OnDownUIItem += onButtonDown;
			buttonLights[i].GetComponent<tk2dUIItem>().OnUpUIItem += onButtonUp;
			buttonLights[i].GetComponent<tk2dUIItem>().OnClickUIItem += onButtonPress;
		}
		for (int i = 0; i <= buttonVoices.Length - 1; i++) {
			buttonVoices[i].GetComponent<tk2dUIItem>().OnDownUIItem += onButtonDown;
			buttonVoices[i].GetComponent<tk2dUIItem>().OnUpUIItem += onButtonUp;
			buttonVoices[i].GetComponent<tk2dUIItem>().OnClickUIItem += onButtonPress;
		}
	}
	void OnDisable() {
		for (int i = 0; i <= buttonLights.Length - 1; i++) {
			buttonLights[i].GetComponent<tk2dUIItem>().OnDownUIItem -= onButtonDown;
			buttonLights[i].GetComponent<tk2dUIItem>().OnUpUIItem -= onButtonUp;
			buttonLights[i].GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonPress;
		}
		for (int i = 0; i <= buttonVoices.Length - 1; i++) {
			buttonVoices[i].GetComponent<tk2dUIItem>().OnDownUIItem -= onButtonDown;
			buttonVoices[i].GetComponent<tk2dUIItem>().OnUpUIItem -= onButtonUp;
			buttonVoices[i].GetComponent<tk2dUIItem>().OnClickUIItem -= onButtonPress;
		}
	}
	
	void onButtonDown(tk2dUIItem source) {
		source.GetComponent<tk2dSlicedSprite>().color = buttonPress;
	}
	void onButtonUp(tk2dUIItem source) {
		source.GetComponent<tk2dSlicedSprite>().color = Color.white;
	}
	
	void onButtonPress(tk2dUIItem source) {
		GameObject button = source.transform.FindChild("button").gameObject;
		GameObject t = source.transform.FindChild("t").gameObject;
		// Three cases: with nothing playing this item starts, the same item stops, and another
		// item replaces the current one.
		if (currentButton == null) {
			//按钮消失，动画播放
			currentButton = button;
			if (playVoice == null) {
				playVoice = GameObject.Instantiate(playVoiceInstantiate) as GameObject;
			}
			playVoice.SetActive(true);
			//设置播放动画按钮不可见，并消失
			button.GetComponent<MeshRenderer>().enabled = false;
			t.SetActive(false);
			// play returns the clip duration, which is reused below as the tween length.
			float voiceTime = AudioManagerScript.getInstance().play(source.name);
			//判断点击的位置
			if (type == 1) {
				//点击的是灯光音箱
				playVoice.transform.parent = panelLight.transform;
			}else {
				//点击的是语音音箱
				playVoice.transform.parent = panelVoice.GetComponent<tk2dUIScrollableArea>().contentContainer.transform;
			}
			// playVoice is parented under the active tab's container so it scrolls with the items,
			// then takes the pressed item's local position.
			playVoice.transform.localPosition = source.transform.localPosition;
			playVoice.GetComponent<tk2dSpriteAnimator>().PlayFromFrame(1);
			// The Z-scale tween serves only as a timer of voiceTime seconds; its OnComplete
			// restores the button and clears currentButton.
			playVoice.transform.DOScaleZ(1, voiceTime).OnComplete(()=>{
				//按钮恢复
				button.GetComponent<MeshRenderer>().enabled = true;
				t.SetActive(true);
				//隐藏动画
				playVoice.SetActive(false);
				//清空判断
				currentButton = null;
			});
		}else if(currentButton.Equals(button)) {
			//与当前按钮相同，停止播放
			AudioManagerScript.getInstance().stop();
			//按钮恢复
			button.GetComponent<MeshRenderer>().enabled = true;
			t.SetActive(true);
			//隐藏动画
			playVoice.SetActive(false);
			//不再执行动画
			playVoice.transform.DOKill();
			//清空判断
			currentButton = null;
		}else {
			//与当前按钮不同，切换播放
			if (playVoice == null) {
				playVoice = GameObject.Instantiate(playVoiceInstantiate) as GameObject;
			}
			// Completing the old tween runs its OnComplete, which restores the previous button,
			// hides playVoice and clears currentButton, so the new state must be set after this
			// call.
			playVoice.transform.DOKill(true);
			currentButton = button;
			playVoice.SetActive(true);
			//设置播放动画按钮不可见，并消失
			button.GetComponent<MeshRenderer>().enabled = false;
			t.SetActive(false);
			float voiceTime = AudioManagerScript.getInstance().play(source.name);
			//判断点击的位置
			if (type == 1) {
				//点击的是灯光音箱
				playVoice.transform.parent = panelLight.transform;
			}else {
				//点击的是语音音箱
				playVoice.transform.parent = panelVoice.GetComponent<tk2dUIScrollableArea>().contentContainer.transform;
			}
			playVoice.transform.localPosition = source.transform.localPosition;
			playVoice.GetComponent<tk2dSpriteAnimator>().PlayFromFrame(1);
			playVoice.transform.DOScaleZ(1, voiceTime).OnComplete(()=>{
				//按钮恢复
				button.GetComponent<MeshRenderer>().enabled = true;
				t.SetActive(true);
				//隐藏动画
				playVoice.SetActive(false);
				//清空判断
				currentButton = null;
			});
		}
	}
	
	void onButtonLight() {
		// Pressing the selected tab does nothing. Otherwise the light tab slides in from -6.4
		// while the voice tab leaves to 6.4, with input locked until the light slide ends.
		if (type == 1) {
			return;
		}
		type = 1;
		buttonLight.GetComponent<tk2dSprite>().SetSprite("title1_selected");
		buttonVoice.GetComponent<tk2dSprite>().SetSprite("title2");
		LockScreen.getInstance().lockAll();
		panelLight.transform.localPosition = new Vector3(-6.4f, 0, 0);
		panelLight.transform.DOLocalMoveX(0, 0.15f).OnComplete(()=>{
			//panel动画结束
			LockScreen.getInstance().unlockAll();
		});
		panelVoice.transform.DOLocalMoveX(6.4f, 0.15f);
	}
	void onButtonVoice() {
		// Mirrors onButtonLight: the voice tab moves from its current place to 0 while the light
		// tab leaves to -6.4.
		if (type == 2) {
			return;
		}
		type = 2;
		buttonVoice.GetComponent<tk2dSprite>().SetSprite("title2_selected");
		buttonLight.GetComponent<tk2dSprite>().SetSprite("title1");
		LockScreen.getInstance().lockAll();
		panelVoice.transform.DOLocalMoveX(0, 0.15f).OnComplete(()=>{
			//panel动画结束
			LockScreen.getInstance().unlockAll();
		});
		panelLight.transform.DOLocalMoveX(-6.4f, 0.15f);
	}
	
	void onBack() {
		//停止音箱播放，避免播完继续播放动画
		AudioManagerScript.getInstance().stop();
		if (playVoice != null) {
			//不再执行动画
			playVoice.transform.DOKill();
			playVoice.GetComponent<tk2dSpriteAnimator>().Stop();
		}
		
		LockScreen.getInstance().lockAll();
		//如果播放到语音音箱界面，而不播放灯光音箱，则需调整灯光音箱的位置
		if (type == 2) {
			panelLight.transform.localPosition = new Vector3(6.4f, 0, 0);
		}
		// Slides out to 6.4 times getXY().x. Only after the slide ends is the saved caller given
		// back the key receiver, input unlocked and the object destroyed.
		transform.DOLocalMoveX(6.4f * UIadaptation.getXY().x, 0.15f).OnComplete(()=>{
			//恢复通知，解锁全部，销毁自己
			keyMonitor.getInstance().CurrentReceiver = caller;
			LockScreen.getInstance().unlockAll();
			Destroy(gameObject);
		});
	}
}
