// Stand-in for the Supersonic (ironSource) SDK: rewarded video that is available unless Supersonic.fill is false; events come on later frames.
using System;
using UnityEngine;

/// <summary>
/// With no constructor or setter here, getCode always gives 0 and getDescription null, whereas the
/// SDK's error carries the code and text it was built with.
/// </summary>
public class SupersonicError {
	private int _code;
	private string _description;

	public int getCode() { return _code; }
	public string getDescription() { return _description; }
}

public class SupersonicPlacement {
	private readonly string _rewardName;
	private readonly int _rewardAmount;

	public SupersonicPlacement(string rewardName, int rewardAmount) {
		_rewardName = rewardName;
		_rewardAmount = rewardAmount;
	}

	public int getRewardAmount() { return _rewardAmount; }
	public string getRewardName() { return _rewardName; }
}

public static class SupersonicEvents {
	public static event Action onRewardedVideoInitSuccessEvent;
	public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<bool> onVideoAvailabilityChangedEvent;
	public static event Action onVideoStartEvent;
	public static event Action onVideoEndEvent;
	public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;

	internal static void initSuccess() { log("onRewardedVideoInitSuccessEvent"); if (onRewardedVideoInitSuccessEvent != null) onRewardedVideoInitSuccessEvent(); }
	internal static void availability(bool available) { log("onVideoAvailabilityChangedEvent " + available); if (onVideoAvailabilityChangedEvent != null) onVideoAvailabilityChangedEvent(available); }
	internal static void opened() { log("onRewardedVideoAdOpenedEvent"); if (onRewardedVideoAdOpenedEvent != null) onRewardedVideoAdOpenedEvent(); }
	internal static void start() { log("onVideoStartEvent"); if (onVideoStartEvent != null) onVideoStartEvent(); }
	internal static void end() { log("onVideoEndEvent"); if (onVideoEndEvent != null) onVideoEndEvent(); }
	internal static void rewarded(SupersonicPlacement placement) { log("onRewardedVideoAdRewardedEvent " + placement.getRewardName() + " " + placement.getRewardAmount()); if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(placement); }
	internal static void closed() { log("onRewardedVideoAdClosedEvent"); if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent(); }

	private static void log(string message) { Debug.Log("[Supersonic] " + message); }
}

public class Supersonic {
	/// <summary>For tests and the host: false makes rewarded video unavailable.</summary>
	public static bool fill = true;

	private static Supersonic _agent;
	private bool _rewardedVideoInited;

	public static Supersonic Agent {
		get {
			if (_agent == null) _agent = new Supersonic();
			return _agent;
		}
	}

	public void start() { log("start"); }
	public void reportAppStarted() { log("reportAppStarted"); }
	public void validateIntegration() { log("validateIntegration"); }
	public void shouldTrackNetworkState(bool track) { log("shouldTrackNetworkState " + track); }
	public void onPause() { log("onPause"); }
	public void onResume() { log("onResume"); }

	/// <summary>Reports init success, then availability, on later frames.</summary>
	public void initRewardedVideo(string appKey, string userId) {
		log("initRewardedVideo " + appKey + " " + userId);
		SdkLater.run(2, () => {
			_rewardedVideoInited = true;
			SupersonicEvents.initSuccess();
		});
		// Availability is reported this once after init, so setting fill later changes
		// isRewardedVideoAvailable but raises no onVideoAvailabilityChangedEvent, unlike the SDK,
		// which raises it on each change.
		SdkLater.run(10, () => SupersonicEvents.availability(isRewardedVideoAvailable()));
	}

	public bool isRewardedVideoAvailable() { return _rewardedVideoInited && fill; }

	/// <summary>Plays a watched video on later frames: opened, start, end, rewarded, closed.</summary>
	public void showRewardedVideo() {
		log("showRewardedVideo");
		if (!isRewardedVideoAvailable()) return;
		SdkLater.run(2, SupersonicEvents.opened);
		SdkLater.run(3, SupersonicEvents.start);
		SdkLater.run(30, SupersonicEvents.end);
		SdkLater.run(31, () => SupersonicEvents.rewarded(new SupersonicPlacement("Coins", 1)));
		SdkLater.run(32, SupersonicEvents.closed);
	}

	private static void log(string message) { Debug.Log("[Supersonic] " + message); }
}
