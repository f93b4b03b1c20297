// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): keeps each event in GameAnalytics.events and logs it; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK {
	public enum GAProgressionStatus { Start, Complete }

	public enum GAErrorSeverity { Error }

	public enum GAResourceFlowType { Source, Sink }

	public static class GameAnalytics {
		/// <summary>Every event asked for in this process, oldest first, e.g. "Design:Facebook:Login".</summary>
		public static List<string> events = new List<string>();

		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score) { add("Progression:" + status + ":" + progression01 + ":" + score); }
		public static void NewErrorEvent(GAErrorSeverity severity, string message) { add("Error:" + severity + ":" + message); }
		public static void NewDesignEvent(string eventName) { add("Design:" + eventName); }
		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) { add("Resource:" + flowType + ":" + currency + ":" + amount + ":" + itemType + ":" + itemId); }
		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature) { add("Business:" + currency + ":" + amount + ":" + itemType + ":" + itemId + ":" + cartType + ":" + signature); }

		private static void add(string e) {
			events.Add(e);
			Debug.Log("[GameAnalytics] " + e);
		}
	}
}
