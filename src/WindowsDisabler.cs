/*
 * Deactivates its own GameObject at Start on Windows desktop, Windows Store, Windows Phone 8 and
 * macOS players, and leaves it active on every other platform.
 */
using UnityEngine;

public class WindowsDisabler : MonoBehaviour {
	
	void Start () {
		if (Application.platform == RuntimePlatform.MetroPlayerARM || Application.platform == RuntimePlatform.MetroPlayerX64 ||
			Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WP8Player ||
			Application.platform == RuntimePlatform.MetroPlayerX86 || Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.OSXDashboardPlayer) {
			gameObject.SetActive(false);
		}
	}
}
