/*
 * Sells boosters for coins. open stores the booster name and the caller's callback, shows only
 * that booster's item group and fills in three offers. An offer click closes the panel, then
 * either completes the purchase and hands the callback on to the gratitude panel, or opens the
 * bank panel. When the bank panel closes, this panel is reopened. The back button reports Cancel
 * to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using branoren;
using S = branoren.StringUtility;

namespace doodleRope
{
	/// <summary>
	/// Диалог покупки ускорителя
	/// </summary>
	public class BoostPanel : Panel 
	{
		private string _name;
		private Action<BankPanel.State> _closeCallback;

		/// <summary>
		/// Runs when the bank panel closes, in any state. It reopens this panel with the stored
		/// name and callback so the purchase can be tried again.
		/// </summary>
		private void onBankClose(BankPanel.State state) {
			Console.trace("onBankClose(): " + state);
			open(_name, _closeCallback);
		}

		public void backButtonClick(bool isInputEvent) {
			DoodleRope.instance.soundManager.playButtonClick();
			close();
			if(_closeCallback != null) {
				_closeCallback(BankPanel.State.Cancel);
			}
		}
		
		private void boosterItemClick(int count, int coins) {
			DoodleRope.instance.soundManager.playButtonClick();
			// With enough coins, the balance is reduced and the boosters are granted. Otherwise
			// the bank panel opens with the price needed, for example 25 for the second offer.
			if(coins <= SettingManager.instance.coins) {
				SettingManager.instance.coins -= coins;
				SettingManager.instance.refillBoostCount(_name, count);
				AnalyticsDecorator.instance.sinkCoins(AnalyticsDecorator.ResourceItemType.Booster, coins, _name);
				AnalyticsDecorator.instance.sourceBooster(_name, count);
				DoodleRope.instance.mainMenu.boostGratitudePanel.open(_name, count, _closeCallback);
			} else {
				DoodleRope.instance.mainMenu.bankPanel.open(coins, onBankClose);
			}
			// The coin display and the booster badges refresh on both paths.
			DoodleRope.instance.mainMenu.instrumentBar.coins = SettingManager.instance.coins;
			DoodleRope.instance.mainMenu.boostBar.updateBoosters();
		}

		/// <summary>
		/// Counts and prices here must match the ones shown in open: 1 for 10 coins, 3 for 25 and
		/// 10 for 50.
		/// </summary>
		public void item_1_ButtonClick(bool isInputEvent) {
			close();
			boosterItemClick(1, 10);
		}

		public void item_2_ButtonClick(bool isInputEvent) {
			close();
			boosterItemClick(3, 25);
		}

		public void item_3_ButtonClick(bool isInputEvent) {
			close();
			boosterItemClick(10, 50);
		}

		public void open(string name, Action<BankPanel.State> closeCallback) {
			open();

			_name = name;
			_closeCallback = closeCallback;

			var passabilityItemsTransform = transform.FindChild("PassabilityItems");
			var sizeItemsTransform = transform.FindChild("SizeItems");
			passabilityItemsTransform.gameObject.SetActive(false);
			sizeItemsTransform.gameObject.SetActive(false);

			var itemsTransform = transform.FindChild(name + "Items");
			itemsTransform.gameObject.SetActive(true);

			var item_1_Transform = itemsTransform.FindChild("Item_1");
			var item_2_Transform = itemsTransform.FindChild("Item_2");
			var item_3_Transform = itemsTransform.FindChild("Item_3");

			item_1_Transform.FindChild("BadgeIcon").GetComponent<BadgeIcon>().count = 1;
			item_1_Transform.FindChild("CoinsText").GetComponent<CoinsText>().coins = 10;

			item_2_Transform.FindChild("BadgeIcon").GetComponent<BadgeIcon>().count = 3;
			item_2_Transform.FindChild("CoinsText").GetComponent<CoinsText>().coins = 25;

			item_3_Transform.FindChild("BadgeIcon").GetComponent<BadgeIcon>().count = 10;
			item_3_Transform.FindChild("CoinsText").GetComponent<CoinsText>().coins = 50;

			updateLocale(name);
		}

		public void updateLocale(string name) {
			transform.FindChild("LabelText").GetComponent<Text>().text = LocaleManager.getString("boost_label");
			transform.FindChild("NameText").GetComponent<Text>().text = LocaleManager.getString("boost_" + name);
			transform.FindChild("DescText").GetComponent<Text>().text = LocaleManager.getString("boost_desc_" + name);
		}
	}
}
