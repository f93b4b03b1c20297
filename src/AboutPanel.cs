/*
 * Plays the button click sound and closes the panel when pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using S = branoren.StringUtility;

namespace doodleRope
{
	public class AboutPanel : Panel 
	{
		public void closeButtonClick()
		{
			DoodleRope.instance.soundManager.playButtonClick();
			close ();
		}
	}
}
