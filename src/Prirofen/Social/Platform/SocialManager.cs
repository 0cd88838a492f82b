using System.Collections;
using UnityEngine;

namespace Prirofen.Social.Platform
{
	/// <summary>
	/// The social platform (Facebook). SOCIAL_LOGIN_COMPLETE is posted once the platform is ready,
	/// one frame after Start, and the login flow waits for it.
	/// </summary>
	public class SocialManager : MonoSingleton<SocialManager>
	{
		public const string PLATFORM_FACEBOOK = "facebook";

		private bool connected = false;

		protected override void Start()
		{
			base.Start();
			StartCoroutine(InitPlatform());
		}

		private IEnumerator InitPlatform()
		{
			yield return null;
			Notification.Post("SOCIAL_LOGIN_COMPLETE");
		}

		/// <summary>
		/// Needs the player signed in to Facebook; the server connect follows with its token.
		/// </summary>
		public void Login(GSAccount.LoginResultCallback callback)
		{
			if (Facebook.Unity.AccessToken.CurrentAccessToken == null)
			{
				callback(false);
				return;
			}

			GSAccount.LoginFacebook(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, (success) =>
			{
				connected = success;
				callback(success);
			});
		}

		public bool IsConnected()
		{
			return connected;
		}

		public string Platform()
		{
			return PLATFORM_FACEBOOK;
		}
	}
}
