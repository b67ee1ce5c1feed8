/*
 * Shows a message panel whose text init sets, takes over key input on start, and on confirm or
 * A/Escape hands input back to the previous receiver and destroys itself.
 */
using UnityEngine;

using DG.Tweening;

public class PanelOutdate : MonoBehaviour {
    public GameObject text;

	private GameObject caller;
	
	void Start () {
		setCurrentGO();
	}
	
	void UIAdjustment(){			}
	
	private void setCurrentGO(){
		caller=keyMonitor.getInstance().CurrentReceiver;
		keyMonitor.getInstance().CurrentReceiver=this.gameObject;
	}
	
	private void onKeyCode(KeyCode kc){
		if(kc==KeyCode.A||kc==KeyCode.Escape){
			onButtonSure();
		}
	}
	
	void onButtonSure(){
		keyMonitor.getInstance().CurrentReceiver=caller;
		Destroy(this.gameObject);
	}

    void init(string day){
        text.GetComponent<TextMesh>().text = day;
    }
}
