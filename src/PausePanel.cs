/*
 * Runs the pause menu: it mirrors SettingManager's sound, music, effects, ads and login flags onto
 * buttons and applies them to the audio mixer, quality level and locale. Awake caches the child
 * transforms that open, updateToggle and updateLocale rely on, so it must run first. Each toggle
 * handler flips its setting, re-applies state where it has an effect and redraws its toggle. The
 * Facebook login is a chain: the button prompts for login, OnLoginComplete arms a one-second
 * timer, Update fires the publish prompt, and its callback asks FBGraph for player info, friends
 * and scores.
 */
using branoren;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;

namespace doodleRope {
	public class PausePanel: Panel {
		/// <summary>
		/// There is one snapshot for each of the four sound and music combinations, and applyState
		/// picks one.
		/// </summary>
		public UnityEngine.Audio.AudioMixerSnapshot soundAndMusic;
		public UnityEngine.Audio.AudioMixerSnapshot soundOnly;
		public UnityEngine.Audio.AudioMixerSnapshot musicOnly;
		public UnityEngine.Audio.AudioMixerSnapshot silence;

		private Transform facebookTransform;
		private Transform facebookDisconnectTransform;
		private Transform _socialTransform;
		private Transform _adsTransform;
		private Transform _musicTransform;
		private Transform _soundTransform;
		private Transform _aboutTransform;
		private Transform _shadowsTransform;
		private Transform _restoreTransform;
		private Transform _languageTransform;
		private Transform _okTransform;

		/// <summary>
		/// Seconds until the publish-permission prompt; a value at or below zero means none is
		/// pending.
		/// </summary>
		private float loginDelayTime = -1f;

		public PausePanel() {
		}

		public void applyState() {
			bool isSoundOn = SettingManager.instance.soundEnabled;
			bool isMusicOn = SettingManager.instance.musicEnabled;
			Console.trace("soundEnabled = " + isSoundOn);
			Console.trace("musicEnabled = " + isMusicOn);

			// TransitionTo(0) switches the mixer at once; for example, sound on with music off
			// selects soundOnly.
			if (isSoundOn && isMusicOn) {
				soundAndMusic.TransitionTo(0);
			}
			else if (isSoundOn) {
				soundOnly.TransitionTo(0);
			}
			else if (isMusicOn) {
				musicOnly.TransitionTo(0);
			}
			else {
				silence.TransitionTo(0);
			}

			// The effects setting maps to quality level 1 when on and 0 when off.
			if (SettingManager.instance.fxEnabled) {
				QualitySettings.SetQualityLevel(1);
			}
			else {
				QualitySettings.SetQualityLevel(0);
			}

			// Labels are refreshed only when the stored locale differs from the active one, and
			// then the instrument bar and result panel are updated along with this panel.
			if (SettingManager.instance.locale != LocaleManager.locale) {
				LocaleManager.locale = SettingManager.instance.locale;
				DoodleRope.instance.mainMenu.instrumentBar.updateLocale();
				DoodleRope.instance.mainMenu.resultPanel.updateLocale();
				updateLocale();
			}
		}

		public void facebookButtonClick(bool isInputEvent) {
			// For a real input event, a false result from invalidateEvent drops the click; for a
			// call made from code it is still invoked, but its result is ignored.
			if (isInputEvent) {
				if (!invalidateEvent()) {
					return;
				}
			}
			else {
				invalidateEvent();
			}

			DoodleRope.instance.soundManager.playButtonClick();
			Console.trace("facebookButtonClick");

			FBLogin.PromptForLogin(OnLoginComplete);
			AnalyticsDecorator.instance.facebookLogin();
		}

		void OnLoginComplete() {
			Console.trace("OnLoginComplete(): " + FBLogin.isLoggedIn);

			SettingManager.instance.isFBLoggedIn = FBLogin.isLoggedIn;
			// Exactly one of the connect and disconnect buttons is visible, matching the stored
			// login flag.
			facebookTransform.gameObject.SetActive(!SettingManager.instance.isFBLoggedIn);
			facebookDisconnectTransform.gameObject.SetActive(SettingManager.instance.isFBLoggedIn);

			Console.trace("FBLogin.isLoggedIn: " + FBLogin.isLoggedIn);
			if (!FBLogin.isLoggedIn) {
				return;
			}

			// Publish permission is requested only after a successful login that lacks it, and
			// then one second later through Update.
			if (FBLogin.HavePublishActions) {
				return;
			}

			loginDelayTime = 1;
		}

		void promptForPublishInvoke() {
			Console.trace("PausePanel::promptForPublishInvoke()");
			FBLogin.PromptForPublish(OnLoginPublishComplete);
		}

		void OnLoginPublishComplete() {
			Console.trace("OnLoginPublishComplete(): " + FBLogin.HavePublishActions);

			// The three graph requests are sent whatever the publish prompt returned.
			FBGraph.GetPlayerInfo();
			FBGraph.GetFriends();
			FBGraph.GetScores();
		}

		public void facebookDisconnectButtonClick(bool isInputEvent) {
			if (isInputEvent) {
				if (!invalidateEvent()) {
					return;
				}
			}
			else {
				invalidateEvent();
			}

			Console.trace("facebookDisconnectButtonClick");
			DoodleRope.instance.soundManager.playButtonClick();

			// The flag is cleared and the buttons swapped before logOut is called.
			SettingManager.instance.isFBLoggedIn = false;
			facebookTransform.gameObject.SetActive(!SettingManager.instance.isFBLoggedIn);
			facebookDisconnectTransform.gameObject.SetActive(SettingManager.instance.isFBLoggedIn);
			FBLogin.logOut();

			AnalyticsDecorator.instance.facebookLogout();
		}

		public void adsButtonClick(bool isInputEvent) {
			DoodleRope.instance.soundManager.playButtonClick();
			// Ads only flip the stored flag; unlike music, sound and effects, there is nothing for
			// applyState to apply.
			SettingManager.instance.adsEnabled = !SettingManager.instance.adsEnabled;
			updateToggle(_adsTransform, SettingManager.instance.adsEnabled);
		}
		public void aboutButtonClick(bool isInputEvent) {
			DoodleRope.instance.soundManager.playButtonClick();
			DoodleRope.instance.mainMenu.aboutPanel.open();
		}
		public void languageButtonClick(bool isInputEvent) {
			DoodleRope.instance.soundManager.playButtonClick();
			DoodleRope.instance.mainMenu.languagePanel.open();
		}
		public void fxButtonClick(bool isInputEvent) {
			DoodleRope.instance.soundManager.playButtonClick();
			SettingManager.instance.fxEnabled = !SettingManager.instance.fxEnabled;
			applyState();
			updateToggle(_shadowsTransform, SettingManager.instance.fxEnabled);
		}
		public void restoreButtonClick(bool isInputEvent) {
			DoodleRope.instance.soundManager.playButtonClick();
		}
		public void musicButtonClick(bool isInputEvent) {
			DoodleRope.instance.soundManager.playButtonClick();
			SettingManager.instance.musicEnabled = !SettingManager.instance.musicEnabled;
			applyState();
			updateToggle(_musicTransform, SettingManager.instance.musicEnabled);
		}
		public void soundButtonClick(bool isInputEvent) {
			DoodleRope.instance.soundManager.playButtonClick();
			SettingManager.instance.soundEnabled = !SettingManager.instance.soundEnabled;
			applyState();
			updateToggle(_soundTransform, SettingManager.instance.soundEnabled);
		}

		public void resumeButtonClick(bool isInputEvent) {
			DoodleRope.instance.soundManager.playButtonClick();
			DoodleRope.instance.mainMenu.hidePauseMenu();
			// If the result panel is open, the game stays paused after the menu hides.
			if (!DoodleRope.instance.mainMenu.resultPanel.isOpened) {
				DoodleRope.instance.pauseGame = false;
			}
		}
		
		public override void open() {
			base.open();

			// Reopening cancels any publish prompt still pending from an earlier login.
			loginDelayTime = -1;

			Console.trace("SettingManager.instance.isFBLoggedIn = " + SettingManager.instance.isFBLoggedIn);
			facebookTransform.gameObject.SetActive(!SettingManager.instance.isFBLoggedIn);
			facebookDisconnectTransform.gameObject.SetActive(SettingManager.instance.isFBLoggedIn);

			updateToggle(_adsTransform, SettingManager.instance.adsEnabled);
			updateToggle(_musicTransform, SettingManager.instance.musicEnabled);
			updateToggle(_soundTransform, SettingManager.instance.soundEnabled);
			updateToggle(_shadowsTransform, SettingManager.instance.fxEnabled);

			updateLocale();
		}

		/// <summary>
		/// The toggle must have children named EnabledButton and DisabledButton, and exactly one of
		/// them is shown.
		/// </summary>
		private void updateToggle(Transform toggle, bool enabled) {
			Transform enabledButton = toggle.FindChild("EnabledButton");
			Transform disabledButton = toggle.FindChild("DisabledButton");
			enabledButton.gameObject.SetActive(enabled);
			disabledButton.gameObject.SetActive(!enabled);
		}

		public void updateLocale() {
			// Each cached transform needs a child named Text carrying a Text component; the OK
			// button shows the pause_resume string.
			facebookTransform.FindChild("Text").GetComponent<Text>().text = LocaleManager.getString("pause_facebook");
			_adsTransform.FindChild("Text").GetComponent<Text>().text = LocaleManager.getString("pause_ads");
			_musicTransform.FindChild("Text").GetComponent<Text>().text = LocaleManager.getString("pause_music");
			_soundTransform.FindChild("Text").GetComponent<Text>().text = LocaleManager.getString("pause_sound");
			_aboutTransform.FindChild("Text").GetComponent<Text>().text = LocaleManager.getString("pause_about");
			_shadowsTransform.FindChild("Text").GetComponent<Text>().text = LocaleManager.getString("pause_shadows");
			_restoreTransform.FindChild("Text").GetComponent<Text>().text = LocaleManager.getString("pause_restore");
			_languageTransform.FindChild("Text").GetComponent<Text>().text = LocaleManager.getString("pause_language");
			_okTransform.FindChild("Text").GetComponent<Text>().text = LocaleManager.getString("pause_resume");
		}

		public void Awake() {
			// The menu expects children named Social, Settings_1, Settings_2 and OkButton; the
			// music and sound toggles sit under Settings_1 and the rest under Settings_2.
			_socialTransform = transform.FindChild("Social");
			facebookTransform = _socialTransform.FindChild("FacebookButton");
			facebookDisconnectTransform = _socialTransform.FindChild("FacebookDisconnectButton");

			Transform settings_1 = transform.FindChild("Settings_1");
			Transform settings_2 = transform.FindChild("Settings_2");
			_musicTransform = settings_1.FindChild("MusicToggle");
			_soundTransform = settings_1.FindChild("SoundToggle");
			_adsTransform = settings_2.FindChild("AdsToggle");
			_aboutTransform = settings_2.FindChild("AboutButton");
			_shadowsTransform = settings_2.FindChild("FxToggle");
			_restoreTransform = settings_2.FindChild("RestoreButton");
			_languageTransform = settings_2.FindChild("LanguageButton");
			_okTransform = transform.FindChild("OkButton");

		}
		
		public void Update() {
			if (loginDelayTime > 0) {
				// Unscaled time keeps the countdown independent of Time.timeScale; starting from
				// 1, it reaches zero after about one second of real time and fires once.
				loginDelayTime -= Time.unscaledDeltaTime;
				if(loginDelayTime <= 0) {
					promptForPublishInvoke();
				}
			}
		}
	}
}
