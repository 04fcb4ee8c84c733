using System;
using UnityEngine;

public class UniWebViewHelper {
	/// <summary>
	/// With error set to true, any call to this method fails to compile.
	/// </summary>
	[Obsolete("RunningOnRetinaIOS() is deprecated in ver1.7.0. Use ScreenHeight() and ScreenWidth() and set inset based on that instead.",true)]
	public static bool RunningOnRetinaIOS() {
		//
		// This method is deprecated due to iOS 7 run without status bar layout.
		// Use UniWebView.ScreenHeight instead.
		//
		return false;
	}

	/// <summary>
	/// Raw pixel sizes of the screen, not scaled by any canvas.
	/// </summary>
	public static int screenHeight {
		get {
			return Screen.height;
		}
	}

	public static int screenWidth {
		get {
			return Screen.width;
		}
	}
}
