// Stand-in for the maker's utility library (branoren): on-screen debug helpers (no drawing here).
using UnityEngine;

namespace branoren {

public static class Stats {
	public static bool DEBUG = true;
	public static void setValue(string name, float value) { if (DEBUG) Debug.Log("stats: " + name + " = " + value); }
	public static void setValue(string name, float value, Color color) { setValue(name, value); }
}

public static class FPSDisplay {
	public static bool DEBUG = true;
}

public static class GizmosLite {
	public static Color color { get; set; }
	public static void drawArrowXY(Vector3 origin, Vector3 direction, float headSize, float headAngle) {}
	public static void drawArrowYZ(Vector3 origin, Vector3 direction, float headSize, float headAngle) {}
}
}
