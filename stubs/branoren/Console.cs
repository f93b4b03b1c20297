// Stand-in for the maker's utility library (branoren): the debug console, in the global namespace.
using System.Collections.Generic;
using UnityEngine;

// Keeps every line (the last 1000) and writes it to Debug.Log only while DEBUG is true.
public class Console : branoren.EventDispatcher {
	public static readonly Console instance = new Console();
	public static bool DEBUG = true;
	public static bool visible;
	public static readonly List<string> lines = new List<string>();

	private Console() {}

	public static void trace(object message) { add("" + message); }
	public static void warning(string message) { add("warning: " + message); }

	public void clear() { lines.Clear(); }

	private static void add(string line) {
		if (lines.Count >= 1000) lines.RemoveAt(0);
		lines.Add(line);
		if (DEBUG) Debug.Log(line);
	}
}
