/*
 * Drives one item in the share panel: it shows a picture, holds the text to be shared and exposes
 * the item's label and description.
 */
using UnityEngine;
using UnityEngine.UI;

using branoren;

namespace doodleRope 
{
	public class ShareItemRenderer : MonoBehaviour 
	{
		private string _shareText;
		private float _x;
		private float _delay;
		
		private Image _activeStateImage;
		
		public string label {
			get {
				// Both accessors look up the Text child on every call rather than caching it.
				Transform transform = base.transform.FindChild("Text");
				Text text = transform.GetComponent<Text> ();
				return text.text;
			}
			set {
				Transform transform = base.transform.FindChild("Text");
				Text text = transform.GetComponent<Text> ();
				text.text = value;
			}
		}
		
		public string description {
			set {
				Transform transform = base.transform.FindChild("DescText");
				Text text = transform.GetComponent<Text> ();
				text.text = value;
			}
		}

		public string shareText {
			get {
				return _shareText;
			}
		}

		public void setItem(Texture2D texture, ScreenshotData screenshotData) {
			Transform labelTransform = transform.FindChild("Text");
			Transform descTransform = transform.FindChild("DescText");
			
			gameObject.SetActive(true);

			float score = SocialDecorator.instance.score;
			Console.trace("SocialDecorator.instance.score = " + score);
			// The localized template gets a link line appended, and any {0} placeholder in it is
			// filled with the current score.
			string text = LocaleManager.getString("mail_common") + "\nwww.jaldator.com/games/upandrise";
			_shareText = string.Format(text, SocialDecorator.instance.score);

			Transform rawImageBevelTransform = transform.FindChild("RawImageBevel");
			Transform rawImageTransform = rawImageBevelTransform.FindChild("RawImage");
			RawImage rawImageComponent = rawImageTransform.GetComponent<RawImage>();
			// A white tint leaves the picture's colours unchanged.
			rawImageComponent.color = UnityEngine.Color.white;
			rawImageComponent.texture = texture;
		}
		
		public void OnEnable() {
			_x = 0;
			_delay = 0;
			// Awake runs before OnEnable, so the cached Image is available here; each enable
			// resets the timers and makes the image opaque white.
			_activeStateImage.color = new Color(1f, 1f, 1f, 1f);
		}
		
		public void Awake() {		
			_activeStateImage = transform.GetComponent<Image> ();			
		}
	}

}
