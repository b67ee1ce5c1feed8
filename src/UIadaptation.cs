/*
 * Computes factors that fit a 640x960 design into the screen; the limiting side gets 1. getXY
 * returns both factors, and getOnly returns only the one that may be below 1. The HaveKeyboard
 * variants use the sizes captured at class load.
 */
using UnityEngine;


public class UIadaptation {
	/// <summary>
	/// Starts at 0; only the HaveKeyboard methods subtract it.
	/// </summary>
	public static int statusBarHeight = 0;
    public static int wSave = Screen.width;
    public static int hSave= Screen.height;

	/// <summary>
	/// On a 1080x1920 screen, 960*1080 = 1,036,800 is less than 640*1920 = 1,228,800, so x =
	/// 0.84375 and y = 1.
	/// </summary>
	public static Vector2 getXY(){
		float w = 640;
		float h = 960;
		
		float _w = h * Screen.width;
		float _h = w * Screen.height;
		
		float x = 1;
		float y = 1;
		
		if (_w >= _h) {
			x = 1;
			y = _h / _w;
		} else {
			y = 1;
			x = _w / _h;
		}
		return new Vector2 (x,y);
	}
	public static float getOnly(){
		float w = 640;
		float h = 960;
		
		float _w = h * Screen.width;
		float _h = w * Screen.height;
		
		float x;
		float y;
		
		if (_w >= _h) {
			x = 1;
			y = _h / _w;
			return y;
		} else {
			y = 1;
			x = _w / _h;
			return x;
		}
	}
	
	/// <summary>
	/// Uses the sizes captured at class load and minus statusBarHeight, so later Screen changes from
	/// an open keyboard do not alter the result.
	/// </summary>
	public static Vector2 getXYHaveKeyboard(){
		float w = 640;
		float h = 960;
		
		float _w = h * wSave;
		float _h = w * (hSave - statusBarHeight);//有底标,去掉statusBarHeight
		
		float x = 1;
		float y = 1;
		
		if (_w >= _h) {
			x = 1;
			y = _h / _w;
		} else {
			y = 1;
			x = _w / _h;
		}
		return new Vector2 (x,y);
	}
	public static float getOnlyHaveKeyboard(){
		float w = 640;
		float h = 960;
		
		float _w = h * wSave;
		float _h = w * (hSave - statusBarHeight);//有底标,去掉statusBarHeight
		
		float x;
		float y;
		
		if (_w >= _h) {
			x = 1;
			y = _h / _w;
			return y;
		} else {
			y = 1;
			x = _w / _h;
			return x;
		}
	}
}
