/*
 * Three static methods each send one Graph API GET request and, when the answer carries no error,
 * copy what it returns into GameStateManager's static fields. A failed request leaves those fields
 * as they were. GetScores also compares each entry's user id with the current access token's user
 * id to pick out the player's own score.
 */
using System.Collections.Generic;
using Facebook.Unity;

namespace doodleRope {
	/// <summary>
	/// Loads the player's name, friends and scores from the graph into GameStateManager.
	/// </summary>
	public static class FBGraph {
		public static void GetPlayerInfo() {
			FB.API("/me?fields=id,name", HttpMethod.GET, result => {
				if (result.Error == null) {
					GameStateManager.username = (string)result.ResultDictionary["name"];
				}
			});
		}

		public static void GetFriends() {
			FB.API("/me/friends?fields=id,name", HttpMethod.GET, result => {
				if (result.Error == null) {
					// A new list replaces the old one rather than clearing it, so a failed request
					// keeps the earlier friends.
					GameStateManager.friends = new List<string>();
					foreach (Dictionary<string, object> friend in (List<object>)result.ResultDictionary["data"]) {
						GameStateManager.friends.Add((string)friend["name"]);
					}
				}
			});
		}

		/// <summary>The player's own score becomes HighScore.</summary>
		public static void GetScores() {
			FB.API("/app/scores?fields=score,user", HttpMethod.GET, result => {
				if (result.Error != null) {
					return;
				}
				GameStateManager.scores = new Dictionary<string, int>();
				foreach (Dictionary<string, object> entry in (List<object>)result.ResultDictionary["data"]) {
					Dictionary<string, object> user = (Dictionary<string, object>)entry["user"];
					int score = (int)entry["score"];
					// Names are the keys, so two users who share a name end in one entry, and the
					// later one wins.
					GameStateManager.scores[(string)user["name"]] = score;
					// If the player's id is not among the entries, HighScore keeps its earlier
					// value.
					if ((string)user["id"] == AccessToken.CurrentAccessToken.UserId) {
						GameStateManager.HighScore = score;
					}
				}
				Console.trace("FBGraph::GetScores(): " + GameStateManager.scores.Count + ", HighScore=" + GameStateManager.HighScore);
			});
		}
	}
}
