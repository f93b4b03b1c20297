/*
 * Shows the in-game booster bar: badge counts for the Passability and Size boosters, their buttons
 * and a pause button. A booster button either spends one booster on the player's current platform
 * or pauses the game and opens the purchase panel. onBoostClose is the purchase panel's callback
 * and unpauses the game. updateBoosters keeps the counts and button states in step with the
 * current platform and SettingManager.
 */
using UnityEngine;
using UnityEngine.UI;
using S = branoren.StringUtility;

namespace doodleRope
{
	/// <summary>
	/// Вывод ускорителей в жизнь.
	/// </summary>
	public class BoostBar : MonoBehaviour 
	{
		private Button _passabilityButton;
		private Button _sizeButton;
		
		private BadgeIcon _passabilityIcon;
		private BadgeIcon _sizeIcon;

		private Transform pauseTransform;

		/// <summary>
		/// When isInputEvent is true, the click goes ahead only if Panel.invalidateEvent returns
		/// true. Otherwise invalidateEvent is still called, but its result is ignored. The booster
		/// handlers use the same guard.
		/// </summary>
		public void pauseButtonClick(bool isInputEvent) {
			if(isInputEvent) { if(!Panel.invalidateEvent()) return; } else { Panel.invalidateEvent();}
			Console.trace("pauseButtonClick");
			DoodleRope.instance.soundManager.playButtonClick();
			DoodleRope.instance.mainMenu.showPauseMenu();
			DoodleRope.instance.pauseGame = true;
		}

		/// <summary>
		/// Whatever state the purchase panel closes in, this unpauses the game that the booster
		/// click paused.
		/// </summary>
		public void onBoostClose(BankPanel.State state) {
			Console.trace("onBoostClose(): " + state);
			DoodleRope.instance.pauseGame = false;
		}
		
		/// <summary>
		/// With no platform, only the badge counts are refreshed. With a platform, each button is
		/// disabled when that platform and the next already have what the booster gives: both are
		/// harmless, or both are at least 1.25 wide. A count of 0 re-enables a button at the end,
		/// so an empty booster can still be pressed to open the purchase panel.
		/// </summary>
		public void updateBoosters(PlatformController platform = null) {
			_passabilityIcon.count = SettingManager.instance.getBoostCount("Passability");
			_sizeIcon.count = SettingManager.instance.getBoostCount("Size");
			if (platform != null) {
				if (platform.isHarmless && platform.nextPlatform != null && platform.nextPlatform.isHarmless)
					_passabilityButton.interactable = false;
				else {
					_passabilityButton.interactable = true;
					// The booster tutorial slide opens only while the tutorial flag is set and at
					// least three platform falls have been counted. It also needs Passability to
					// be usable on this platform.
					if (SettingManager.instance.isTutorialBooster && SettingManager.instance.platformFallCount >= 3) {
						DoodleRope.instance.mainMenu.tutorialPanel.openBoosterSlide();
					}
				}
				if (platform.width >= 1.25f && platform.nextPlatform != null && platform.nextPlatform.width >= 1.25f)
					_sizeButton.interactable = false;
				else
					_sizeButton.interactable = true;
			}
			if (_passabilityIcon.count == 0) _passabilityButton.interactable = true;
			if (_sizeIcon.count == 0) _sizeButton.interactable = true;
		}

		public void passabilityButtonClick(bool isInputEvent) {
			if(isInputEvent) { if(!Panel.invalidateEvent()) return; } else { Panel.invalidateEvent();}
			DoodleRope.instance.soundManager.playButtonClick();
			var count = SettingManager.instance.getBoostCount("Passability");
			Console.trace("passabilityButtonClick(): " + count);

			if (count > 0) {
				PlayerController player = DoodleRope.instance.playerOne;
				// The booster goes to the player's own platform. When that index is -1, it goes to
				// the platform of player.connected instead. The value 10 is passed along with the
				// index.
				if (player.platformIndex != -1) {
					DoodleRope.instance.platformManager.boostPassability(player.platformIndex, 10);
				}	else if (player.connected.platformIndex != -1) {
					DoodleRope.instance.platformManager.boostPassability(player.connected.platformIndex, 10);
				}
				SettingManager.instance.isTutorialBooster = false;
				SettingManager.instance.decreaseBoostCount("Passability");
				AnalyticsDecorator.instance.sinkBooster("Passability");
				// updateBoosters runs before the button is disabled, because a count that has just
				// reached 0 would make it interactable again.
				updateBoosters();
				_passabilityButton.interactable = false;
			}	else {
				DoodleRope.instance.pauseGame = true;
				DoodleRope.instance.mainMenu.boostPanel.open("Passability", onBoostClose);
			}
		}

		public void sizeButtonClick(bool isInputEvent) {
			if(isInputEvent) { if(!Panel.invalidateEvent()) return; } else { Panel.invalidateEvent();}
			DoodleRope.instance.soundManager.playButtonClick();
			var count = SettingManager.instance.getBoostCount("Size");
			Console.trace("sizeButtonClick(): " + count);

			if (count > 0) {
				PlayerController player = DoodleRope.instance.playerOne;
				if (player.platformIndex != -1) {
					DoodleRope.instance.platformManager.boostSize(player.platformIndex, 10);
				}	else if (player.connected.platformIndex != -1) {
					DoodleRope.instance.platformManager.boostSize(player.connected.platformIndex, 10);
				}
				SettingManager.instance.isTutorialBooster = false;
				SettingManager.instance.decreaseBoostCount("Size");
				AnalyticsDecorator.instance.sinkBooster("Size");
				updateBoosters();
				_sizeButton.interactable = false;
			}	else {
				DoodleRope.instance.pauseGame = true;
				DoodleRope.instance.mainMenu.boostPanel.open("Size", onBoostClose);
			}
		}

		public void show() { gameObject.SetActive(true); }
		public void hide() { gameObject.SetActive(false); }

		public void Awake() {
			var boostsTransform = transform.FindChild("Boosts");
			var passabilityTransform = boostsTransform.FindChild("PassabilityBoostIcon");
			var sizeTransform = boostsTransform.FindChild("SizeBoostIcon");
			_passabilityButton = passabilityTransform.GetComponent<Button>();
			_sizeButton = sizeTransform.GetComponent<Button>();
			_passabilityIcon = passabilityTransform.FindChild("BadgeIcon").GetComponent<BadgeIcon>();
			_sizeIcon = sizeTransform.FindChild("BadgeIcon").GetComponent<BadgeIcon>();
			pauseTransform = transform.FindChild("PauseButton");
		}

		public void Start() {
			updateBoosters();
		}
	}
}
