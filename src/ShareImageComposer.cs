/*
 * Finds the parts of a share-image layout and fills in the vehicle's localized name. Start caches
 * the leaderboard, presentation and image parts under ComposerCanvas and then hides the object.
 * init separately looks up the title and vehicle panels and sets the text.
 */
using UnityEngine;
using UnityEngine.UI;
using branoren;

namespace doodleRope 
{
	public class ShareImageComposer : MonoBehaviour
	{
		private Transform titlePanelTransform;
		private Transform vehiclePanelTransform;
		private Transform leaderboardTransform;
		private Transform presentationTransform;
		
		private Text vehicleText;
		private Image image;

		public void init(string vehicleName, Camera camera, bool showTitle) {
			titlePanelTransform = transform.FindChild("TitlePanel");
			vehiclePanelTransform = transform.FindChild("VehiclePanel");

			Transform contentTransform = vehiclePanelTransform.FindChild("ContentLayout");
			Transform textTransform = contentTransform.FindChild("Text");
			vehicleText = textTransform.GetComponent<Text>();
			// The locale key is the vehicle name with the prefix vehicle_, so a vehicle named car
			// reads the key vehicle_car.
			vehicleText.text = LocaleManager.getString("vehicle_" + vehicleName);
		}
		
		public void Start() {
			Transform canvasTransform = transform.FindChild("ComposerCanvas");
			Transform cameraTransform = transform.FindChild("ComposerCamera");
			
			leaderboardTransform = canvasTransform.FindChild("Leaderboard");
			presentationTransform = canvasTransform.FindChild("Presentation");

			Transform imageTransform = canvasTransform.FindChild("Image");
			image = imageTransform.GetComponent<Image>();

			gameObject.SetActive(false);
		}
	}
}
