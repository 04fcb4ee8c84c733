// Stand-in for UniWebView's demo component UniWebDemo: shows an alert in its web view (logged).
using UnityEngine;

public class UniWebDemo : MonoBehaviour
{
	public void ShowAlertInWebview (float time, bool first)
	{
		Debug.Log ("[UniWebDemo] Alert: " + time + (first ? " (first)" : ""));
	}
}
