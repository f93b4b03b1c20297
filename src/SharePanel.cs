/*
 * Shows the latest composed screenshot and shares it. open asks PaparazzoController for the merged
 * picture and places it in Icon_1. The click handler then writes that picture to a PNG file and,
 * outside the editor, hands it to the Android share sheet with the item's text and label.
 */
using UnityEngine;
using branoren;
using UnityEngine.UI;

using System;
using System.IO;

namespace doodleRope 
{
	public class SharePanel : Panel 
	{
		public SharePanel() 
		{
		}

		public override void close() {
			base.close();
		}

		public override void open() {
			base.open();

			PaparazzoController paparazzo = DoodleRope.instance.paparazzo;
			// This call copies whatever the paparazzo's cameras last rendered, so a capture must
			// already have happened.
			setItem(1, paparazzo.getScreenshotByIndex(0));

			updateLocale();
		}

		public void setItem(int index, ScreenshotData screenshotData) {
			// Items are children named Icon_ followed by the index, for example Icon_1.
			Transform iconTransform = transform.FindChild("Icon_" + index);
			ShareItemRenderer shareItemRenderer = iconTransform.GetComponent<ShareItemRenderer>();

			shareItemRenderer.setItem(screenshotData.texture, screenshotData);
		}

		public void shareItem(Transform iconTransform) {
			Console.trace("shareItem(): " + iconTransform.name);
			ShareItemRenderer shareItemRenderer = iconTransform.GetComponent<ShareItemRenderer>();
			Transform rawImageBevelTransform = iconTransform.FindChild("RawImageBevel");
			Transform rawImageTransform = rawImageBevelTransform.FindChild("RawImage");
			RawImage rawImageComponent = rawImageTransform.GetComponent<RawImage>();
			
			string fileName = Application.persistentDataPath + "/ShareScreenShot.png";
			// The picture must be a Texture2D to be encoded, and FileMode.Create overwrites the
			// previous file of the same name each time.
			Texture2D texture = rawImageComponent.texture as Texture2D;
			byte[] pngShot = texture.EncodeToPNG();
			FileStream fileStream = File.Open(fileName, FileMode.Create);
			BinaryWriter binary = new BinaryWriter(fileStream);
			binary.Write(pngShot);
			fileStream.Close();

			Console.trace("shareText = " + shareItemRenderer.shareText);
			Console.trace("fileName = file://" + fileName);

			// In the editor, only the file name and share text are logged.
			if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
				Console.trace("fileName = " + fileName + "\n" + shareItemRenderer.shareText);
			}
			else {
				// Builds an ACTION_SEND intent carrying the file URI, the share text, a subject
				// and the image/png type, wraps it in a chooser titled with the label, and starts
				// it from the current Unity activity.
				AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
				AndroidJavaObject androidIntent = new AndroidJavaObject("android.content.Intent");

				androidIntent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

				AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
				AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + fileName);
				androidIntent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
				androidIntent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareItemRenderer.shareText);
				androidIntent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Out of Brakes " + shareItemRenderer.label);
				androidIntent.Call<AndroidJavaObject>("setType", "image/png");
				
				AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", androidIntent, shareItemRenderer.label);
				currentActivity.Call("startActivity", jChooser); 
			}
		}
		
		public void closeButtonClick() {
			DoodleRope.instance.soundManager.playButtonClick();
			close();
		}

		public void screenShot_1_Click(bool isInputEvent) {
			// Input events are filtered the same way as in the other panels: a false
			// invalidateEvent result drops the click.
			if (isInputEvent) {
				if (!invalidateEvent()) {
					return;
				}
			}
			else {
				invalidateEvent();
			}

			DoodleRope.instance.soundManager.playButtonClick();
			shareItem(transform.FindChild("Icon_1"));
		}

		public void updateLocale() {
			transform.FindChild("ShareButton").FindChild("Text").GetComponent<Text>().text = LocaleManager.getString("share_label");
		}
	}

}
