/*
 * Lets the player pick a language. Each language button passes a locale code to a shared handler.
 * That handler stores the code in SettingManager, closes the panel and makes the pause panel
 * reapply its state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using branoren;

namespace doodleRope
{
	/// <summary>
	/// Диалоговое окно, зачем-то переключающее язык.
	/// </summary>
	public class LanguagePanel : Panel 
	{
		/// <summary>
		/// The new locale is stored before closing, so the pause panel reapplies its state with the
		/// new setting in effect.
		/// </summary>
		private void localeButtonClick(string locale) {
			Console.trace("locale = " + locale);
			DoodleRope.instance.soundManager.playButtonClick();
			SettingManager.instance.locale = locale;
			close();
			DoodleRope.instance.mainMenu.pausePanel.applyState();
		}
		
		/// <summary>
		/// The label text is refreshed on every opening, so it follows the current locale.
		/// </summary>
		public override void open() {
			base.open();
			updateLocale();
		}
		
		public void updateLocale() {
			transform.FindChild("Text").GetComponent<Text>().text = LocaleManager.getString("language_label");
		}

		public void closeButtonClick() {
			DoodleRope.instance.soundManager.playButtonClick();
			close();
		}

		public void englishButtonClick() {
			localeButtonClick("_en-en");
		}
		
		public void frenchButtonClick() {
			localeButtonClick("_fr-fr");
		}

		public void germanButtonClick() {
			localeButtonClick("_de-de");
		}

		public void japaneseButtonButtonClick() {
			localeButtonClick("_ja-jp");
		}

		public void russianButtonClick() {
			localeButtonClick("_ru-ru");
		}
		
		public void portugueseButtonClick() {
			localeButtonClick("_pt-pt");
		}
		
		public void spanishButtonClick() {
			localeButtonClick("_es-es");
		}
	}
}
