// Stand-in for the web view plug-in: a web view that records its url, margins and visibility;
// no page is drawn.
using UnityEngine;

public class WebViewBehavior : MonoBehaviour {
	public string url;
	public int left, top, right, bottom;
	public bool visible;

	public void SetMargins(int left, int top, int right, int bottom) {
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}

	public void LoadURL(string url) { this.url = url; }

	public void SetVisibility(bool visibility) { visible = visibility; }

	// Closes the view: nothing is shown any more.
	public void OnDestroy() {
		visible = false;
		url = null;
	}
}
