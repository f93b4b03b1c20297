// Stand-in for the Unity engine: SceneManager (scenes are the host's builders, see EngineHost).
namespace UnityEngine.SceneManagement {

// A LoadScene from game code takes effect at the end of the current frame (the next one, if called between frames).
public class SceneManager {
	public static void LoadScene(int sceneBuildIndex) { EngineHost.requestScene(sceneBuildIndex); }
}

}
