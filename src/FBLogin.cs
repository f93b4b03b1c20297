using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace doodleRope {
	/// <summary>
	/// Facebook login: read permissions first, the publish permission on a second prompt.
	/// </summary>
	public static class FBLogin {
		private static readonly List<string> _readPermissions = new List<string>() { "public_profile", "user_friends" };
		private static readonly List<string> _publishPermissions = new List<string>() { "publish_actions" };

		public static bool isLoggedIn {
			get { return FB.IsLoggedIn; }
		}

		public static bool HavePublishActions {
			get { return FB.IsLoggedIn && AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"); }
		}

		/// <summary>The callback runs when the SDK answers, whether or not login succeeded.</summary>
		public static void PromptForLogin(Action callback) {
			FB.LogInWithReadPermissions(_readPermissions, result => answer(result, callback));
		}

		public static void PromptForPublish(Action callback) {
			FB.LogInWithPublishPermissions(_publishPermissions, result => answer(result, callback));
		}

		public static void logOut() {
			FB.LogOut();
		}

		private static void answer(FBResult result, Action callback) {
			if (result.Error != null) {
				Console.warning("FBLogin: " + result.Error);
			}
			if (callback != null) {
				callback();
			}
		}
	}
}
