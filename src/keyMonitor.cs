using UnityEngine;

/// <summary>
/// 返回键监听: each back-key press (Escape or A) goes as onKeyCode to PanelUpdate when it is set,
/// else to CurrentReceiver.
/// </summary>
public class keyMonitor : MonoBehaviour {
	private static keyMonitor instance;

	public GameObject CurrentReceiver;
	public GameObject PanelUpdate;

	public static keyMonitor getInstance() {
		return instance;
	}

	void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			sendKey(KeyCode.Escape);
		} else if (Input.GetKeyDown(KeyCode.A)) {
			sendKey(KeyCode.A);
		}
	}

	private void sendKey(KeyCode kc) {
		GameObject receiver = PanelUpdate != null ? PanelUpdate : CurrentReceiver;
		if (receiver != null) {
			receiver.SendMessage("onKeyCode", kc);
		}
	}
}
