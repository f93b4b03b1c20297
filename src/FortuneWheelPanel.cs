/*
 * Runs the fortune wheel dialog. open resets both result states and the overlay and enables the
 * spin button. A spin hands onWheelStop to WheelController, which calls it back when the animation
 * ends. After a delay, showResultInvoke reads the chosen segment, grants its reward and shows the
 * matching result state. The close button closes the panel and calls the stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using branoren;
using S = branoren.StringUtility;

namespace doodleRope
{
	/// <summary>
	/// Фортуна!
	/// </summary>
	public class FortuneWheelPanel : Panel 
	{
		private WheelController _wheel;
		private Button _spinButton;
		private Transform _modalOverlay;
		private Transform _stateResultTransform;
		private Transform _stateJackPotTransform;
		private Action _closeCallback;

		/// <summary>
		/// The 1.25 second delay goes through Invoke by method name, so renaming showResultInvoke
		/// stops the result from showing without any compile error.
		/// </summary>
		private void onWheelStop() {
			Console.trace("onWheelStop(): " + _wheel.resultSegment);
			Invoke("showResultInvoke", 1.25f); // Задержка для вывода результата.
		}

		private void showResultInvoke() {
			WheelSegmentData segment = _wheel.resultSegment;
			
			// A jackpot grants a fixed 10 coins plus one Passability and one Size booster,
			// whatever the segment's own fields hold. The label text "10" must match the amount
			// added.
			if (segment.isJackPot) {
				_stateJackPotTransform.gameObject.SetActive(true);
				Transform coinsTransform = _stateJackPotTransform.FindChild("Coins");
				Text coinsText = coinsTransform.FindChild("Text").GetComponent<Text>();
				coinsText.text = "10";
				
				DoodleRope.instance.soundManager.playFortuneWheelJackPot();
				SettingManager.instance.coins += 10;
				AnalyticsDecorator.instance.sourceCoins(AnalyticsDecorator.ResourceItemType.Reward, 10, "Lottery");
				SettingManager.instance.refillBoostCount("Passability", 1);
				AnalyticsDecorator.instance.sourceBooster("Passability", 1);
				SettingManager.instance.refillBoostCount("Size", 1);
				AnalyticsDecorator.instance.sourceBooster("Size", 1);
				DoodleRope.instance.mainMenu.boostBar.updateBoosters();
			} else {
				_stateResultTransform.gameObject.SetActive(true);
				
				// Результат в секторе
				Transform coinsTransform = _stateResultTransform.FindChild("Coins");
				Transform passabilityIconTransform = _stateResultTransform.FindChild("PassabilityIcon");
				Transform sizeIconTransform = _stateResultTransform.FindChild("SizeIcon");
				// All three reward displays are hidden first, so only the one for this segment
				// shows in the reused container.
				coinsTransform.gameObject.SetActive(false);
				passabilityIconTransform.gameObject.SetActive(false);
				sizeIconTransform.gameObject.SetActive(false);
				
				if (segment.coins > 0) {
					coinsTransform.gameObject.SetActive(true);
					var coinsText = coinsTransform.FindChild("Text").GetComponent<Text>();
					coinsText.text = string.Empty + segment.coins;
					DoodleRope.instance.soundManager.playGoldRefill();
					SettingManager.instance.coins += segment.coins;
					AnalyticsDecorator.instance.sourceCoins(AnalyticsDecorator.ResourceItemType.Reward, segment.coins, "Lottery");
				} else {
					// A segment without coins is looked up by its booster name plus "Icon"; for
					// example, "Size" shows "SizeIcon". The booster string must match a child
					// name.
					Transform boosterIconTransform = _stateResultTransform.FindChild(segment.booster + "Icon");
					boosterIconTransform.gameObject.SetActive(true);
					
					DoodleRope.instance.soundManager.playBoosterBuy();
					SettingManager.instance.refillBoostCount(segment.booster, 1);
					AnalyticsDecorator.instance.sourceBooster(segment.booster, 1);
					DoodleRope.instance.mainMenu.boostBar.updateBoosters();
				}
			}
			
			// Whatever the outcome, the overlay is shown, the spin sound stops and the gift is
			// marked as collected.
			_modalOverlay.gameObject.SetActive(true);
			
			DoodleRope.instance.soundManager.stopFortuneWheelSpin();
			LocalNotificationDecorator.instance.resetAppIconBadgeNumber();
			SettingManager.instance.collectGift();
		}
		
		/// <summary>
		/// Обработчик кнопки типа "close".
		/// </summary>
		public void closeButtonClick() {
			DoodleRope.instance.soundManager.playButtonClick();
			close();
			if(_closeCallback != null) {
				_closeCallback();
			}
		}

		/// <summary>
		/// Обрабтчик кнопки типа "start".
		/// </summary>
		public void spinButtonClick() {
			// The button is disabled once the spin starts and is re-enabled only by open, so each
			// opening allows one spin.
			_wheel.spin(onWheelStop);
			DoodleRope.instance.soundManager.playFortuneWheelSpin();
			_spinButton.transform.GetComponent<ElementAccentuator>().stop();
			_spinButton.interactable = false;
		}
		
		/// <summary>
		/// Both result states and the overlay are hidden again on every opening, because the last
		/// spin left them visible.
		/// </summary>
		public void open(Action closeCallback) {
			open();
			
			_closeCallback = closeCallback;
			
			_modalOverlay.gameObject.SetActive(false);
			_stateResultTransform.gameObject.SetActive(false);
			_stateJackPotTransform.gameObject.SetActive(false);
			_spinButton.interactable = true;
			
			updateLocale();
		}
		
		public void updateLocale() {
			transform.FindChild("LabelText").GetComponent<Text>().text = LocaleManager.getString("fortune_wheel_label");
			_stateResultTransform.FindChild("LabelText").GetComponent<Text>().text = LocaleManager.getString("fortune_wheel_gratitude");
			_stateResultTransform.FindChild("Text").GetComponent<Text>().text = LocaleManager.getString("fortune_wheel_won");
			_stateResultTransform.FindChild("BackButton").FindChild("Text").GetComponent<Text>().text = LocaleManager.getString("result_continue");
			_stateJackPotTransform.FindChild("LabelText").GetComponent<Text>().text = LocaleManager.getString("fortune_wheel_jackpot");
			_stateJackPotTransform.FindChild("Text").GetComponent<Text>().text = LocaleManager.getString("fortune_wheel_won");
			_stateJackPotTransform.FindChild("BackButton").FindChild("Text").GetComponent<Text>().text = LocaleManager.getString("result_continue");
		}
		
		public void Awake() {
			_wheel = transform.FindChild("Wheel").GetComponent<WheelController>();
			_spinButton = transform.FindChild("SpinButton").GetComponent<Button>();
			_modalOverlay = transform.FindChild("ModalOverlay");
			_stateResultTransform = transform.FindChild("StateResult");
			_stateJackPotTransform = transform.FindChild("StateJackPot");
		}
	}
}
