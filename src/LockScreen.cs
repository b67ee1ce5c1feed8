using UnityEngine;

/// <summary>
/// 锁屏: switches the UI's touch input off (lockAll) and on again (unlockAll).
/// </summary>
public class LockScreen : MonoBehaviour {
	private static LockScreen instance;

	public static LockScreen getInstance() {
		return instance;
	}

	void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void lockAll() {
		tk2dUIManager.Instance.InputEnabled = false;
	}

	public void unlockAll() {
		tk2dUIManager.Instance.InputEnabled = true;
	}
}
