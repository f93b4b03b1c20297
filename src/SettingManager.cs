using System;
using UnityEngine;

namespace doodleRope {
	/// <summary>
	/// The player's saved state on PlayerPrefs, so it survives a restart: wallet, boosters,
	/// tutorials, settings and characters. Only continueCount lives in memory, for the current run.
	/// </summary>
	public class SettingManager {
		private static SettingManager _instance = null;
		public static SettingManager instance {
			get {
				if (_instance == null) {
					_instance = new SettingManager();
				}
				return _instance;
			}
		}

		private SettingManager() {
		}

		/// <summary>
		/// Continues used in the current run; DoodleRope resets it when a run starts.
		/// </summary>
		public int continueCount;

		public int coins {
			get { return PlayerPrefs.GetInt("coins", 0); }
			set { PlayerPrefs.SetInt("coins", value); }
		}

		/// <summary>
		/// Booster counts by name, "Passability" or "Size".
		/// </summary>
		public int getBoostCount(string name) {
			return PlayerPrefs.GetInt("boost_" + name, 0);
		}

		public void decreaseBoostCount(string name) {
			refillBoostCount(name, -1);
		}

		public void refillBoostCount(string name, int count) {
			PlayerPrefs.SetInt("boost_" + name, getBoostCount(name) + count);
		}

		public bool isTutorialInput {
			get { return getFlag("tutorial_input"); }
			set { setFlag("tutorial_input", value); }
		}

		public bool isTutorialBooster {
			get { return getFlag("tutorial_booster"); }
			set { setFlag("tutorial_booster", value); }
		}

		/// <summary>
		/// Falls off a platform that dropped its player; the booster tutorial waits for three.
		/// </summary>
		public int platformFallCount {
			get { return PlayerPrefs.GetInt("platform_fall_count", 0); }
			set { PlayerPrefs.SetInt("platform_fall_count", value); }
		}

		public string locale {
			get { return PlayerPrefs.GetString("locale", "_en-en"); }
			set { PlayerPrefs.SetString("locale", value); }
		}

		public bool soundEnabled {
			get { return getFlag("sound_enabled"); }
			set { setFlag("sound_enabled", value); }
		}

		public bool musicEnabled {
			get { return getFlag("music_enabled"); }
			set { setFlag("music_enabled", value); }
		}

		public bool fxEnabled {
			get { return getFlag("fx_enabled"); }
			set { setFlag("fx_enabled", value); }
		}

		public bool adsEnabled {
			get { return getFlag("ads_enabled"); }
			set { setFlag("ads_enabled", value); }
		}

		public bool isFBLoggedIn {
			get { return getFlag("fb_logged_in", false); }
			set { setFlag("fb_logged_in", value); }
		}

		/// <summary>
		/// The equipped character, which both players wear.
		/// </summary>
		public string character {
			get { return PlayerPrefs.GetString("character", "Char1"); }
			set { PlayerPrefs.SetString("character", value); }
		}

		/// <summary>
		/// The owned characters, joined by ';'. A new player owns Char1.
		/// </summary>
		private string[] characters {
			get { return PlayerPrefs.GetString("characters", "Char1").Split(';'); }
		}

		public bool isCharacterAvailable(string name) {
			return Array.IndexOf(characters, name) != -1;
		}

		public void addCharacter(string name) {
			if (!isCharacterAvailable(name)) {
				PlayerPrefs.SetString("characters", string.Join(";", characters) + ";" + name);
			}
		}

		public int characterCount {
			get { return characters.Length; }
		}

		/// <summary>
		/// Remembers when the fortune wheel's gift was last collected (UTC ticks).
		/// </summary>
		public void collectGift() {
			PlayerPrefs.SetString("gift_time", DateTime.UtcNow.Ticks.ToString());
		}

		/// <summary>
		/// A flag that was never saved has its default, on for a new player unless told otherwise.
		/// </summary>
		private bool getFlag(string key, bool defaultValue = true) {
			return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
		}

		private void setFlag(string key, bool value) {
			PlayerPrefs.SetInt(key, value ? 1 : 0);
		}
	}
}
