// Stand-in for Google Play Games (PlayGamesPlatform): the games service behind UnityEngine.Social.
// Sign-in is refused unless a test allows it (Servers.SocialServer.SignInAllowed).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		private static ISocialPlatform before;
		private bool signedIn;

		// Stand-in only: the games service's record of reported achievements (id -> progress).
		public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double> ();

		public static PlayGamesPlatform Instance { get; private set; }

		static PlayGamesPlatform ()
		{
			Engine.Resetters.Add (delegate {
				if (Instance != null) {
					Social.Active = before;
				}
				Instance = null;
				Achievements.Clear ();
			});
		}

		public static PlayGamesPlatform Activate ()
		{
			if (Instance == null) {
				before = Social.Active;
				Instance = new PlayGamesPlatform ();
			}
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser {
			get { return this; }
		}

		public bool authenticated {
			get { return signedIn; }
		}

		public void Authenticate (Action<bool> callback)
		{
			signedIn = Servers.SocialServer.SignInAllowed;
			Debug.Log ("[PlayGames] Sign-in " + (signedIn ? "accepted" : "refused"));
			callback (signedIn);
		}

		// Stand-in only (a sign-out made in the service's own UI).
		public void SignOut ()
		{
			signedIn = false;
		}

		public void ReportProgress (string achievementID, double progress, Action<bool> callback)
		{
			if (signedIn) {
				Achievements [achievementID] = progress;
				Debug.Log ("[PlayGames] Achievement " + achievementID + " = " + progress);
			}
			callback (signedIn);
		}

		public void ShowAchievementsUI ()
		{
			Debug.Log ("[PlayGames] Achievements UI: " + Achievements.Count + " reported");
		}
	}
}
