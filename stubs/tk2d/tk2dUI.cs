// Stand-in for 2D Toolkit's UI (tk2dUIManager, tk2dUIItem, tk2dUIScrollableArea, tk2dUIScrollbar):
// touches reach a button as down, up and click events and messages, unless input is off.
using System;
using UnityEngine;

public class tk2dUIManager {
	static readonly tk2dUIManager instance = new tk2dUIManager();
	public static tk2dUIManager Instance { get { return instance; } }
	public bool InputEnabled = true;
}

public class tk2dUIItem : MonoBehaviour {
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "";
	public string SendMessageOnUpMethodName = "";
	public string SendMessageOnClickMethodName = "";

	public event Action OnDown, OnUp, OnClick;
	public event Action<tk2dUIItem> OnDownUIItem, OnUpUIItem, OnClickUIItem;

	// The player's touch: false when input is off and nothing happened.
	public bool touchDown() {
		if (!tk2dUIManager.Instance.InputEnabled) return false;
		OnDown?.Invoke();
		OnDownUIItem?.Invoke(this);
		send(SendMessageOnDownMethodName);
		return true;
	}

	public void touchUp(bool click) {
		OnUp?.Invoke();
		OnUpUIItem?.Invoke(this);
		send(SendMessageOnUpMethodName);
		if (!click || destroyed) return;
		OnClick?.Invoke();
		OnClickUIItem?.Invoke(this);
		send(SendMessageOnClickMethodName);
	}

	void send(string methodName) {
		if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName)) sendMessageTarget.SendMessage(methodName, this);
	}
}

public class tk2dUIScrollbar : MonoBehaviour {
	public float scrollBarLength;
}

// A vertical list: contentContainer moves up by Value times the part of the content not in view.
public class tk2dUIScrollableArea : MonoBehaviour {
	public GameObject contentContainer;
	public tk2dUIScrollbar scrollBar;
	public float VisibleAreaLength;
	public float ContentLength;
	public GameObject SendMessageTarget;
	public string SendMessageOnScrollMethodName = "";
	public event Action<tk2dUIScrollableArea> OnScroll;
	[SerializeField] float percent;

	public float Value {
		get { return percent; }
		set {
			SetScrollPercentWithoutEvent(value);
			OnScroll?.Invoke(this);
			if (SendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnScrollMethodName)) SendMessageTarget.SendMessage(SendMessageOnScrollMethodName, this);
		}
	}

	public void SetScrollPercentWithoutEvent(float value) {
		percent = Math.Max(0, Math.Min(1, value));
		if (contentContainer == null) return;
		Vector3 p = contentContainer.transform.localPosition;
		contentContainer.transform.localPosition = new Vector3(p.x, percent * Math.Max(0, ContentLength - VisibleAreaLength), p.z);
	}
}
