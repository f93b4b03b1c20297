using System.Collections.Generic;

namespace doodleRope {
	/// <summary>
	/// Facebook state of the game: this run's score, the best posted, and what FBGraph loaded.
	/// </summary>
	public static class GameStateManager {
		public static int Score;
		public static int HighScore;

		public static string username;
		public static List<string> friends = new List<string>();
		/// <summary>Best score per player name, as the graph answered.</summary>
		public static Dictionary<string, int> scores = new Dictionary<string, int>();
	}
}
