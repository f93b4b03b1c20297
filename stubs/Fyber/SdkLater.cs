// Stand-in helper shared by the SDK stand-ins: runs their answers on later frames of the engine's loop, as a device SDK answers.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class SdkLater : MonoBehaviour {
	private static SdkLater _runner;
	private readonly List<KeyValuePair<int, Action>> _queue = new List<KeyValuePair<int, Action>>();

	/// <summary>Runs action after the given number of frames (at least 2, so never in the caller's frame); a scene load or reset drops what is pending.</summary>
	internal static void run(int frames, Action action) {
		if (_runner == null) {
			_runner = new GameObject("SdkLater").AddComponent<SdkLater>();
		}
		_runner._queue.Add(new KeyValuePair<int, Action>(Math.Max(frames, 2), action));
	}

	private void Update() {
		List<Action> due = new List<Action>();
		for (int i = _queue.Count - 1; i >= 0; i--) {
			int left = _queue[i].Key - 1;
			if (left <= 0) {
				due.Insert(0, _queue[i].Value);
				_queue.RemoveAt(i);
			} else {
				_queue[i] = new KeyValuePair<int, Action>(left, _queue[i].Value);
			}
		}
		foreach (Action action in due) {
			action();
		}
	}
}
