using UnityEngine;

namespace GA.Social
{
	/// <summary>
	/// Login through the phone's game platform: the stored account type says which one (Google Play
	/// or Game Center). The platform sign-in comes first, then the server connect.
	/// </summary>
	public static class SocialPlayerHelper
	{
		public static void Login(GSAccount.LoginResultCallback callback)
		{
			UnityEngine.Social.localUser.Authenticate((success) =>
			{
				if (!success)
				{
					callback(false);
					return;
				}

				if (PlayerPrefs.GetString("gs_account_type") == LoginProcess.ACCOUNT_TYPE_GC)
				{
					GSAccount.LoginGameCenter(UnityEngine.Social.localUser.id, callback);
				}
				else
				{
					GSAccount.LoginGooglePlay(UnityEngine.Social.localUser.id, callback);
				}
			});
		}
	}
}
