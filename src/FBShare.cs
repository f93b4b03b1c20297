using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace doodleRope {
	/// <summary>
	/// Posts the player's score to Facebook.
	/// </summary>
	public static class FBShare {
		/// <summary>The callback, if given, runs when the graph answers.</summary>
		public static void PostScore(int score, Action callback) {
			Dictionary<string, string> formData = new Dictionary<string, string>() { { "score", "" + score } };
			FB.API("/me/scores", HttpMethod.POST, result => {
				Console.trace("FBShare::PostScore(): " + score + (result.Error == null ? "" : ", " + result.Error));
				if (callback != null) {
					callback();
				}
			}, formData);
		}
	}
}
