// Stand-in for the Facebook SDK (Facebook.Unity): login grants the asked permissions to a local user; the graph answers from what was posted. The token and the scores are kept in a file, as the device and Facebook keep them.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Facebook.Unity {
	/// <summary>
	/// Imitates the Facebook Unity SDK with no network or login dialog. Every asked permission is
	/// granted at once, whereas the real SDK prompts the user, who may decline, and answers graph
	/// calls from Facebook's servers.
	/// </summary>
	public enum HttpMethod { GET, POST }

	public class AccessToken {
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; internal set; }
		public List<string> Permissions { get; internal set; }
	}

	/// <summary>The answer to a login or graph call; Error is null on success.</summary>
	public class FBResult {
		public string Error { get; internal set; }
		public Dictionary<string, object> ResultDictionary { get; internal set; }
	}

	public static class FB {
		private const string userId = "local";
		private const string userName = "Player";
		private static readonly Dictionary<string, int> _scores = new Dictionary<string, int>();
		private static string _loadedFrom;

		private static string file { get { return Path.Combine(Application.persistentDataPath, "Facebook.txt"); } }

		public static bool IsLoggedIn { get { load(); return AccessToken.CurrentAccessToken != null; } }

		public static void LogInWithReadPermissions(List<string> permissions, Action<FBResult> callback) { logIn(permissions, callback); }

		public static void LogInWithPublishPermissions(List<string> permissions, Action<FBResult> callback) { logIn(permissions, callback); }

		public static void LogOut() {
			Debug.Log("[Facebook] LogOut");
			load();
			AccessToken.CurrentAccessToken = null;
			save();
		}

		/// <summary>Answers "me" (id, name), "me/friends" (none), "app/scores" (the scores posted) and a POST to "me/scores" (keeps the score), on a later frame.</summary>
		public static void API(string query, HttpMethod method, Action<FBResult> callback, Dictionary<string, string> formData = null) {
			Debug.Log("[Facebook] API " + method + " " + query);
			load();
			SdkLater.run(2, () => callback(graph(query.TrimStart('/').Split('?')[0], method, formData)));
		}

		private static void logIn(List<string> permissions, Action<FBResult> callback) {
			Debug.Log("[Facebook] LogIn asking " + string.Join(",", permissions));
			load();
			SdkLater.run(2, () => {
				AccessToken token = AccessToken.CurrentAccessToken ?? new AccessToken { UserId = userId, Permissions = new List<string>() };
				foreach (string permission in permissions) {
					if (!token.Permissions.Contains(permission)) token.Permissions.Add(permission);
				}
				AccessToken.CurrentAccessToken = token;
				save();
				Debug.Log("[Facebook] logged in with " + string.Join(",", token.Permissions));
				callback(new FBResult { ResultDictionary = new Dictionary<string, object>() });
			});
		}

		private static FBResult graph(string path, HttpMethod method, Dictionary<string, string> formData) {
			if (!IsLoggedIn) return new FBResult { Error = "not logged in" };
			Dictionary<string, object> answer = new Dictionary<string, object>();
			if (path == "me") {
				answer["id"] = userId;
				answer["name"] = userName;
			} else if (path == "me/friends") {
				answer["data"] = new List<object>();
			} else if (path == "me/scores" && method == HttpMethod.POST) {
				if (!AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions")) return new FBResult { Error = "publish_actions not granted" };
				_scores[userId] = int.Parse(formData["score"]);
				save();
				answer["success"] = true;
			} else if (path == "app/scores") {
				List<object> data = new List<object>();
				foreach (KeyValuePair<string, int> score in _scores) {
					// Every score entry carries the fixed name "Player" whatever its user id,
					// unlike the real graph, which returns each user's own name.
					data.Add(new Dictionary<string, object> { { "score", score.Value }, { "user", new Dictionary<string, object> { { "id", score.Key }, { "name", userName } } } });
				}
				answer["data"] = data;
			} else {
				return new FBResult { Error = "unknown graph path " + path };
			}
			Debug.Log("[Facebook] graph answered " + path);
			return new FBResult { ResultDictionary = answer };
		}

		/// <summary>Reads the token ("token", user id, permissions) and the scores ("score", user id, score) again when the data folder changes.</summary>
		private static void load() {
			if (_loadedFrom == file) return;
			_loadedFrom = file;
			AccessToken.CurrentAccessToken = null;
			_scores.Clear();
			if (!File.Exists(_loadedFrom)) return;
			foreach (string line in File.ReadAllLines(_loadedFrom)) {
				string[] part = line.Split('\t');
				if (part.Length != 3) continue;
				if (part[0] == "token") {
					AccessToken.CurrentAccessToken = new AccessToken { UserId = part[1], Permissions = new List<string>(part[2].Split(',', StringSplitOptions.RemoveEmptyEntries)) };
				} else if (part[0] == "score") {
					_scores[part[1]] = int.Parse(part[2]);
				}
			}
		}

		private static void save() {
			List<string> lines = new List<string>();
			AccessToken token = AccessToken.CurrentAccessToken;
			if (token != null) lines.Add("token\t" + token.UserId + "\t" + string.Join(",", token.Permissions));
			foreach (KeyValuePair<string, int> score in _scores) lines.Add("score\t" + score.Key + "\t" + score.Value);
			File.WriteAllLines(_loadedFrom, lines);
		}
	}
}
