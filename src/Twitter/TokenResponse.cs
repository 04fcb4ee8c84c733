using System.Text;

namespace Twitter
{
	/// <summary>
	/// Request token response.
	/// </summary>
	public class RequestTokenResponse
	{
		/// <summary>
		/// Gets or sets the token.
		/// </summary>
		/// <value>
		/// The token.
		/// </value>
		public string Token { get; set; }
		
		/// <summary>
		/// Gets or sets the token secret.
		/// </summary>
		/// <value>
		/// The token secret.
		/// </value>
		public string TokenSecret { get; set; }
	}
	
	/// <summary>
	/// Access token response.
	/// </summary>
	public class AccessTokenResponse
	{
		/// <summary>
		/// Gets or sets the token.
		/// </summary>
		/// <value>
		/// The token.
		/// </value>
		public string Token { get; set; }
		
		/// <summary>
		/// Gets or sets the token secret.
		/// </summary>
		/// <value>
		/// The token secret.
		/// </value>
		public string TokenSecret { get; set; }
		
		/// <summary>
		/// Gets or sets the user identifier.
		/// </summary>
		/// <value>
		/// The user identifier.
		/// </value>
		public string UserId { get; set; }
		
		/// <summary>
		/// Gets or sets the name of the screen.
		/// </summary>
		/// <value>
		/// The name of the screen.
		/// </value>
		public string ScreenName { get; set; }
		
		/// <summary>
		/// Gets a <see cref="AccessTokenResponse"/> structure from the saved preferences.
		/// </summary>
		/// <returns>
		/// A <see cref="AccessTokenResponse"/>.
		/// </returns>
		public static AccessTokenResponse FromPrefs()
		{
			// Each field is null when its key was never saved, so a fresh install yields an object
			// with all four fields null rather than a null result. Check Token for null before
			// use. These keys must match the ones used when the tokens are stored.
			return new AccessTokenResponse
			{
				Token = UnityEngine.PlayerPrefs.GetString("twitter_access_token", null),
				TokenSecret = UnityEngine.PlayerPrefs.GetString("twitter_access_token_secret", null),
				ScreenName = UnityEngine.PlayerPrefs.GetString("twitter_screen_name", null),
				UserId = UnityEngine.PlayerPrefs.GetString("twitter_user_id", null)
			};
		}
	}
}
