// Stand-in for the Fyber SDK (FyberPlugin): rewarded video that fills unless Fyber.fill is false, answering on later frames.
using System;
using UnityEngine;

namespace FyberPlugin {
	public enum AdFormat { REWARDED_VIDEO }

	public class Settings { }

	public class VirtualCurrencyResponse { }

	public class VirtualCurrencyErrorResponse { }

	public class RequestError {
		public string Description { get; internal set; }
	}

	public class AdResult {
		public AdFormat AdFormat { get; internal set; }
		public string Status { get; internal set; }
		public string Message { get; internal set; }
		public override string ToString() { return "AdResult(" + AdFormat + ", " + Status + ", " + Message + ")"; }
	}

	public class Ad {
		public AdFormat AdFormat { get; internal set; }

		/// <summary>Plays the ad on later frames: AdStarted, then AdFinished watched to the end (closed early unless Fyber.watched).</summary>
		public void Start() {
			Debug.Log("[Fyber] Ad.Start " + AdFormat);
			bool watched = Fyber.watched;
			// Unlike the real SDK, which plays the video on screen, this stub shows nothing. It
			// raises AdStarted 2 frames later and AdFinished 30 frames later, with Fyber.watched
			// read when Start is called.
			SdkLater.run(2, () => FyberCallback.started(this));
			SdkLater.run(30, () => FyberCallback.finished(new AdResult { AdFormat = AdFormat, Status = "OK", Message = watched ? "CLOSE_FINISHED" : "CLOSE_ABORTED" }));
		}

		public override string ToString() { return "Ad(" + AdFormat + ")"; }
	}

	public static class FyberCallback {
		public static event Action<Ad> AdAvailable;
		public static event Action<Ad> AdStarted;
		public static event Action<AdResult> AdFinished;
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<RequestError> RequestFail;
		public static event Action<string> NativeError;
		public static event Action<VirtualCurrencyResponse> VirtualCurrencySuccess;
		public static event Action<VirtualCurrencyErrorResponse> VirtualCurrencyError;

		internal static void available(Ad ad) { log("AdAvailable", ad); if (AdAvailable != null) AdAvailable(ad); }
		internal static void notAvailable(AdFormat format) { log("AdNotAvailable", format); if (AdNotAvailable != null) AdNotAvailable(format); }
		internal static void started(Ad ad) { log("AdStarted", ad); if (AdStarted != null) AdStarted(ad); }
		internal static void finished(AdResult result) { log("AdFinished", result); if (AdFinished != null) AdFinished(result); }

		private static void log(string name, object arg) { Debug.Log("[Fyber] " + name + " " + arg); }
	}

	public static class FyberLogger {
		public static void EnableLogging(bool enable) { Debug.Log("[Fyber] EnableLogging " + enable); }
	}

	public class Fyber {
		/// <summary>For tests and the host: false makes every request answer AdNotAvailable.</summary>
		public static bool fill = true;
		/// <summary>For tests and the host: false makes the viewer close a started ad early (CLOSE_ABORTED, no reward).</summary>
		public static bool watched = true;

		public static Fyber With(string appId) {
			Debug.Log("[Fyber] With " + appId);
			return new Fyber();
		}

		public Fyber WithSecurityToken(string token) { return this; }

		public Settings Start() {
			Debug.Log("[Fyber] Start");
			return new Settings();
		}
	}

	public class RewardedVideoRequester {
		private string _placementId;

		public static RewardedVideoRequester Create() { return new RewardedVideoRequester(); }

		public RewardedVideoRequester WithPlacementId(string placementId) {
			_placementId = placementId;
			return this;
		}

		public RewardedVideoRequester NotifyUserOnCompletion(bool notify) { return this; }

		public void Request() {
			Debug.Log("[Fyber] Request rewarded video " + _placementId + (Fyber.fill ? "" : " (no fill)"));
			// Fill depends only on Fyber.fill when the request is made, not on an ad server as in
			// the real SDK, and the answer comes 10 frames later.
			bool filled = Fyber.fill;
			SdkLater.run(10, () => {
				if (filled) FyberCallback.available(new Ad { AdFormat = AdFormat.REWARDED_VIDEO });
				else FyberCallback.notAvailable(AdFormat.REWARDED_VIDEO);
			});
		}
	}
}
