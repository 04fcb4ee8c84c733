/*
 * Opens the platform achievements UI from a button click, signing the local user in first if
 * needed; Start wires the click and sets the button image to the GooglePlay sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnAchievement:MonoBehaviour
{
	
	public Sprite GooglePlay;
	public Sprite GameCenter;
	
	private void onClick ()
	{
		Debug.Log ("Social.localUser.authenticated: " + Social.localUser.authenticated);
		if (Social.localUser.authenticated) {//login
			Social.ShowAchievementsUI ();
		} else {
			// Sign-in runs asynchronously, and the achievements UI opens only if the callback
			// reports success.
			Social.localUser.Authenticate ((res) => {
				Debug.Log ("Social.localUser.Authenticate: " + res);
				if (res) {
					Social.ShowAchievementsUI ();
				}
			});
		}
	}


	void Start ()
	{	
		GetComponent<Button> ().onClick.AddListener (onClick);
		GetComponent<Image> ().sprite = GooglePlay;
	}

}
