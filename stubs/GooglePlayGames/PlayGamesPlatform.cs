// Stand-in for Google Play Games (GooglePlayGames): a local social platform; sign-in always succeeds as a local player, scores and achievement steps live in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
	public class PlayGamesUserProfile : IUserProfile {
		public string id { get; internal set; }
		public string userName { get; internal set; }
	}

	public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser {
		internal readonly List<IUserProfile> friendList = new List<IUserProfile>();
		public IUserProfile[] friends { get { return friendList.ToArray(); } }
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback) {
			authenticated = true;
			Debug.Log("[PlayGames] Authenticate: signed in as " + userName);
			// The callback runs at once, inside this call, and no sign-in screen is shown, unlike
			// the real platform, which answers later.
			callback(true);
		}

		public void LoadFriends(Action<bool> callback) {
			Debug.Log("[PlayGames] LoadFriends: " + friendList.Count);
			callback(authenticated);
		}
	}

	public class PlayGamesScore : IScore {
		public long value { get; internal set; }
		public string userID { get; internal set; }
	}

	public class PlayGamesLeaderboard : ILeaderboard {
		private string[] _userFilter;
		public string id { get; set; }
		public IScore[] scores { get; private set; } = new IScore[0];

		public void SetUserFilter(string[] userIDs) { _userFilter = userIDs; }

		/// <summary>Loads the best score of each user on this board (only the filtered users, if a filter is set), best first.</summary>
		public void LoadScores(Action<bool> callback) {
			Dictionary<string, long> board;
			PlayGamesPlatform.Instance.best.TryGetValue(id, out board);
			scores = (board ?? new Dictionary<string, long>())
				.Where(e => _userFilter == null || _userFilter.Contains(e.Key))
				.OrderByDescending(e => e.Value)
				.Select(e => (IScore)new PlayGamesScore { userID = e.Key, value = e.Value }).ToArray();
			Debug.Log("[PlayGames] LoadScores " + id + ": " + scores.Length);
			callback(true);
		}
	}

	public class PlayGamesPlatform : ISocialPlatform {
		private static PlayGamesPlatform _instance;
		private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser { id = "local", userName = "Player" };
		internal readonly Dictionary<string, Dictionary<string, long>> best = new Dictionary<string, Dictionary<string, long>>();
		/// <summary>Steps counted per achievement id.</summary>
		public readonly Dictionary<string, int> achievementSteps = new Dictionary<string, int>();

		public static PlayGamesPlatform Instance {
			get {
				if (_instance == null) _instance = new PlayGamesPlatform();
				return _instance;
			}
		}

		public ILocalUser localUser { get { return _localUser; } }

		public static PlayGamesPlatform Activate() {
			Debug.Log("[PlayGames] Activate");
			Social.Active = Instance;
			return Instance;
		}

		/// <summary>For tests: adds a friend with a score on a board.</summary>
		public void addFriend(string id, string userName, string board, long score) {
			_localUser.friendList.Add(new PlayGamesUserProfile { id = id, userName = userName });
			keepBest(board, id, score);
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			Debug.Log("[PlayGames] ReportScore " + score + " on " + board);
			if (_localUser.authenticated) keepBest(board, _localUser.id, score);
			callback(_localUser.authenticated);
		}

		public ILeaderboard CreateLeaderboard() { return new PlayGamesLeaderboard(); }

		public void IncrementAchievement(string id, int steps, Action<bool> callback) {
			int count;
			achievementSteps.TryGetValue(id, out count);
			// Steps are counted even when the local user is not signed in; only the callback
			// reports false.
			achievementSteps[id] = count + steps;
			Debug.Log("[PlayGames] IncrementAchievement " + id + " by " + steps + ": " + achievementSteps[id]);
			callback(_localUser.authenticated);
		}

		private string _defaultBoard;

		public void SetDefaultLeaderboardForUI(string board) {
			_defaultBoard = board;
			Debug.Log("[PlayGames] SetDefaultLeaderboardForUI " + board);
		}

		/// <summary>
		/// This only logs, whereas the real platform opens its leaderboard screen.
		/// </summary>
		public void ShowLeaderboardUI() { Debug.Log("[PlayGames] ShowLeaderboardUI " + _defaultBoard); }

		private void keepBest(string board, string userId, long score) {
			if (!best.ContainsKey(board)) best[board] = new Dictionary<string, long>();
			long old;
			if (!best[board].TryGetValue(userId, out old) || score > old) best[board][userId] = score;
		}
	}
}
