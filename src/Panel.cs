/*
 * Base for modal panels: opening shows the panel and the shared overlay, and closing hides the
 * overlay only when neither the pause nor the result panel stays open. A static timer lets input
 * handlers ignore events that come within 0.65 seconds of the last accepted one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace doodleRope {

public class Panel : MonoBehaviour {
	private static float _eventInvalidateInterval = float.MaxValue;
	public static void invalidateInputAction() {
		_eventInvalidateInterval += Time.unscaledDeltaTime;
	}

	/// <summary>
	/// Because the timer starts at float.MaxValue, the first call returns true, and each true
	/// result resets the timer to zero.
	/// </summary>
	public static bool invalidateEvent() {
		if (_eventInvalidateInterval > 0.65f) {
			_eventInvalidateInterval = 0;
			return true;
		}

		return false;
	}

	public bool isOpened {
		get { return this.gameObject.activeSelf; }
	}

	public virtual void open() {
		this.gameObject.SetActive (true);
		DoodleRope.instance.mainMenu.modalOverlay.gameObject.SetActive (true);
	}

	public virtual void close() {
		this.gameObject.SetActive (false);
		var mainMenu = DoodleRope.instance.mainMenu;
		if (!mainMenu.pausePanel.isOpened && !mainMenu.resultPanel.isOpened) {
			mainMenu.modalOverlay.gameObject.SetActive (false);
		}
	}	
}
}
