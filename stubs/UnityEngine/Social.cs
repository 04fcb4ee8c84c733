// Stand-in for UnityEngine.Social (UnityEngine.SocialPlatforms): the games service API. Until a
// platform is activated (the Play Games stand-in), sign-in is refused.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }

		void Authenticate (Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }

		void ReportProgress (string achievementID, double progress, Action<bool> callback);

		void ShowAchievementsUI ();
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		private class Local : ISocialPlatform, ILocalUser
		{
			public ILocalUser localUser {
				get { return this; }
			}

			public bool authenticated {
				get { return false; }
			}

			public void Authenticate (Action<bool> callback)
			{
				// Sign-in always fails in this stub, unlike Unity's default local platform, which
				// signs the user in and reports success.
				callback (false);
			}

			public void ReportProgress (string achievementID, double progress, Action<bool> callback)
			{
				callback (false);
			}

			public void ShowAchievementsUI ()
			{
			}
		}

		public static ISocialPlatform Active = new Local ();

		public static ILocalUser localUser {
			get { return Active.localUser; }
		}

		public static void ReportProgress (string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress (achievementID, progress, callback);
		}

		public static void ShowAchievementsUI ()
		{
			Active.ShowAchievementsUI ();
		}
	}
}
