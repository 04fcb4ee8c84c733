/*
 * Raises the static OnSocialLogout event when Social.localUser changes from authenticated to not
 * authenticated, polling in LateUpdate at most once per CHECK_EVERY_MS milliseconds.
 */
using System;
using UnityEngine;

public delegate void SocialLogoutHandler();

public class SocialLogoutEvent : MonoBehaviour {

	private readonly float CHECK_EVERY_MS = 900.0f;
	private DateTime lastCheck;
	/// <summary>
	/// Latches true once authentication is seen and is cleared when the event fires, so each logout
	/// raises it once.
	/// </summary>
	private bool userWasAuthorized;

	public static event SocialLogoutHandler OnSocialLogout;

	void LateUpdate()
	{
		DateTime now = DateTime.Now;
		double elapsedMs = (now - lastCheck).TotalMilliseconds;
		if(elapsedMs < CHECK_EVERY_MS)
		{
			return;
		}
		lastCheck = now;
	
		if(!userWasAuthorized)
		{
			userWasAuthorized = Social.localUser.authenticated;
		}
		else
		{
			if(!Social.localUser.authenticated)
			{
				userWasAuthorized = false;
				if(OnSocialLogout!=null) OnSocialLogout.Invoke();
			}
		}
	}
}
