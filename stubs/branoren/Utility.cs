// Stand-in for the maker's utility library (branoren): easing and string helpers.
namespace branoren {

public static class LerpEase {
	// Smoothstep: 0 at 0, 1 at 1, flat at both ends.
	public static float easeInOut(float t) {
		t = t < 0f ? 0f : t > 1f ? 1f : t;
		return t * t * (3f - 2f * t);
	}
}

// Only imported through an alias (using S = branoren.StringUtility); no member is called.
public static class StringUtility {}
}
