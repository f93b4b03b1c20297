// The start of the game: plays Unity's part (scene 0, frames, input) and turns typed commands into play.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace doodleRope.Example {

public static class Program {
	const string help = "commands: wait SECONDS | tap | drag X1 X2 | press PATH | pick PATH | key Escape | show | quit";

	public static int Main(string[] args) {
		// A --data argument read below overrides this default.
		string data = System.Environment.GetEnvironmentVariable("DOODLEROPE_DATA");
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--data" && i + 1 < args.Length) {
				data = args[++i];
			} else if (args[i] == "--seed" && i + 1 < args.Length) {
				UnityEngine.Random.InitState(int.Parse(args[++i]));
			} else {
				System.Console.WriteLine("usage: Example [--data DIR] [--seed N]  (DOODLEROPE_DATA also sets the folder)\n" + help);
				// Any other argument, or a flag with no value after it, prints usage; only --help
				// exits with 0, e.g. a trailing "--seed" exits with 2.
				return args[i] == "--help" ? 0 : 2;
			}
		}
		if (string.IsNullOrEmpty(data)) {
			// Without a folder, a new temp folder named doodlerope- plus eight hex digits of a
			// fresh GUID is used.
			data = Path.Combine(Path.GetTempPath(), "doodlerope-" + Guid.NewGuid().ToString("N").Substring(0, 8));
		}
		Directory.CreateDirectory(data);
		EngineHost.persistentDataPath = data;
		Debug.logHandler = line => System.Console.WriteLine("  log: " + line);
		System.Console.WriteLine("Doodle Rope; saved data in " + data + "\n" + help);

		Scene.register();
		EngineHost.loadScene(0);
		EngineHost.frame();
		System.Console.WriteLine(Scene.show());
		string last = Scene.summary();
		// Piped input is echoed so the output reads as a transcript.
		bool echo = System.Console.IsInputRedirected;
		string line;
		while ((line = System.Console.ReadLine()) != null) {
			line = line.Trim();
			// Blank lines and # lines are skipped, so command scripts can hold comments.
			if (line == "" || line.StartsWith("#")) {
				continue;
			}
			if (echo) {
				System.Console.WriteLine("> " + line);
			}
			string answer;
			try {
				answer = run(line);
			} catch (Exception e) {
				answer = "error: " + e;
			}
			if (answer == null) {
				break;
			}
			if (answer != "") {
				System.Console.WriteLine(answer);
			}
			string now = Scene.summary();
			// The summary is printed only when a command changed it, and not after show, whose
			// first line already holds it.
			if (now != last && !line.StartsWith("show")) {
				System.Console.WriteLine(now);
			}
			last = now;
		}
		return 0;
	}

	// Runs one command; null = quit, "" = nothing to say.
	public static string run(string line) {
		// A null separator splits on any whitespace; Main passes only trimmed, non-empty lines, so
		// words[0] exists.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		// arg is the rest of the line from the second word on, inner spaces kept, e.g. "press
		// MainMenu/Foo Bar" gives "MainMenu/Foo Bar".
		string arg = words.Length > 1 ? line.Substring(line.IndexOf(words[1], words[0].Length)) : "";
		switch (words[0]) {
			case "wait":
				// With the invariant culture, "0.5" parses the same under any locale.
				EngineHost.advance(float.Parse(arg, CultureInfo.InvariantCulture));
				return "";
			case "tap":
				EngineHost.pointerDown(Screen.width / 2f, Screen.height / 2f);
				EngineHost.frame();
				EngineHost.pointerUp();
				EngineHost.frame();
				return "";
			case "drag": {
				float x1 = float.Parse(words[1], CultureInfo.InvariantCulture), x2 = float.Parse(words[2], CultureInfo.InvariantCulture);
				float y = Screen.height / 2f;
				EngineHost.pointerDown(x1, y);
				EngineHost.frame();
				// The pointer moves in 30 equal steps, one frame each, ending at x2; e.g. 100 to
				// 400 moves 10 per frame.
				for (int i = 1; i <= 30; i++) {
					EngineHost.pointerMove(x1 + (x2 - x1) * i / 30f, y);
					EngineHost.frame();
				}
				EngineHost.pointerUp();
				EngineHost.frame();
				return "";
			}
			case "press": {
				GameObject go = Scene.find(arg);
				Button button = go != null ? go.GetComponent<Button>() : null;
				if (button == null) {
					return "no button at " + arg;
				}
				// Inactivity wins: a hidden object reads "not on screen" even if its button is
				// also not interactable.
				if (!go.activeInHierarchy || !button.interactable) {
					return arg + " is " + (go.activeInHierarchy ? "disabled" : "not on screen");
				}
				button.onClick.Invoke();
				EngineHost.frame();
				return "";
			}
			case "pick": {
				GameObject go = Scene.find(arg);
				if (go == null || !go.activeInHierarchy) {
					return "nothing to pick at " + arg;
				}
				EngineHost.tap(go);
				EngineHost.frame();
				return "";
			}
			case "key": {
				KeyCode key;
				// Matching ignores case, so "key escape" works too.
				if (!Enum.TryParse(arg, true, out key)) {
					return "no key " + arg;
				}
				EngineHost.pressKey(key);
				EngineHost.frame();
				return "";
			}
			case "show":
				return Scene.show().TrimEnd();
			case "quit":
				return null;
			default:
				return help;
		}
	}
}
}
