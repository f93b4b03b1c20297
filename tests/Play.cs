// Runs the game as the example joins it: the example's scene, the engine host, typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using doodleRope.Example;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace doodleRope.Tests {

public abstract class Play : IDisposable {
	static bool _registered;
	protected readonly List<string> log = new List<string>();

	protected Play() {
		EngineHost.reset();
		EngineHost.persistentDataPath = Path.Combine(Path.GetTempPath(), "doodlerope-test-" + Guid.NewGuid().ToString("N"));
		UnityEngine.Random.InitState(1);
		Debug.logHandler = line => log.Add(line);
		FyberPlugin.Fyber.fill = true;
		FyberPlugin.Fyber.watched = true;
		Supersonic.fill = true;
		UnityEngine.Purchasing.StandardPurchasingModule.paid = false;
		GameAnalyticsSDK.GameAnalytics.events.Clear();
		if (!_registered) {
			Scene.register();
			_registered = true;
		}
		EngineHost.loadScene(0);
		EngineHost.frame();
	}

	public void Dispose() {
		Assert.Empty(EngineHost.exceptions);
	}

	// A typed command, as a player gives it; the answer is what the example prints.
	protected string run(string command) {
		return Program.run(command);
	}

	// Presses a button and lets the panels' input throttle (0.65 s) pass.
	protected void press(string path) {
		Assert.Equal("", run("press " + path));
		EngineHost.advance(0.7f);
	}

	protected void wait(float seconds) {
		EngineHost.advance(seconds);
	}

	protected static GameObject find(string path) {
		return Scene.find(path);
	}

	protected static bool shown(string path) {
		GameObject go = Scene.find(path);
		return go != null && go.activeInHierarchy;
	}

	protected static string text(string path) {
		return Scene.find(path).GetComponent<Text>().text;
	}

	protected static DoodleRope game {
		get { return DoodleRope.instance; }
	}
}
}
