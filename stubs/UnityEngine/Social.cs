// Stand-in for the Unity engine: the Social API (UnityEngine.Social, UnityEngine.SocialPlatforms), which forwards to the active platform.
using System;

namespace UnityEngine.SocialPlatforms {
	public interface IUserProfile {
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile {
		IUserProfile[] friends { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
	}

	public interface IScore {
		long value { get; }
	}

	public interface ILeaderboard {
		string id { get; set; }
		IScore[] scores { get; }
		void SetUserFilter(string[] userIDs);
		void LoadScores(Action<bool> callback);
	}

	public interface IAchievement {
		string id { get; }
		double percentCompleted { get; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}

	public interface ISocialPlatform {
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		ILeaderboard CreateLeaderboard();
		void ShowLeaderboardUI();
	}
}

namespace UnityEngine {
	using UnityEngine.SocialPlatforms;

	// There is no default platform: Active is null until one is set (PlayGamesPlatform.Activate does).
	public static class Social {
		public static ISocialPlatform Active { get; set; }
		/// <summary>
		/// With Active null, each member here throws NullReferenceException. Unity's Social.Active
		/// instead falls back to a default platform.
		/// </summary>
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}
