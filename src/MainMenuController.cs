/*
 * Sets every child Button's interactable flag off on hide and on on show, and starts a Facebook
 * login when the connect button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.cyvomex.tanks.controller.screen;
using ru.cyvomex.tanks.datahelpers;
using ru.cyvomex.tanks.audio;


public class MainMenuController : MonoBehaviour {

	public void OnHide () 
	{
		var buttons = GetComponentsInChildren<Button>();
		foreach (var button in buttons)
		{
			button.interactable = false;
		}
	}

	public void OnShow () 
	{
		var buttons = GetComponentsInChildren<Button>();
		foreach (var button in buttons)
		{
			button.interactable = true;
		}
	}

	/// <summary>
	/// Logs the user id and raw response only if the SDK reports a logged-in state after the
	/// attempt; otherwise nothing is logged.
	/// </summary>
	private void onFbLogin(FBResult response) {
		if(FB.IsLoggedIn) {
			Debug.Log("UserId: " + FB.UserId);
			Debug.Log("Response: " + response.Text);
		}		
	}
	
	
	public void OnClickConnectFacebook() {
		if(!FB.IsLoggedIn) {
			FB.Login("", onFbLogin);
		} else {
			Debug.Log("Already logged to Facebook");
		}
	}

    void Start()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
