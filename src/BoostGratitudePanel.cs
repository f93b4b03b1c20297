/*
 * Thanks the player after a booster purchase. open hides every item, shows the one for the bought
 * booster with its count and stores the callback. Pressing OK closes the panel and reports
 * BankPanel.State.Refill to that callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using branoren;
using S = branoren.StringUtility;

namespace doodleRope
{
	/// <summary>
	/// Диалогово в стиле FTUE, которое появляется после заполнения баланса
	/// </summary>
	public class BoostGratitudePanel : Panel 
	{
		private Action<BankPanel.State> _closeCallback;

		public void okButtonClick(bool isInputEvent) {
			DoodleRope.instance.soundManager.playButtonClick();
			close();
			if(_closeCallback != null) {
				_closeCallback(BankPanel.State.Refill);
			}
		}
		
		public void open(string name, int count, Action<BankPanel.State> closeCallback) {
			open();

			// Every child of Items is hidden before the one named name plus "Item" is shown; for
			// example, "Size" shows "SizeItem".
			Transform itemsTransform = transform.FindChild("Items");
			for (int i = 0; i < itemsTransform.childCount; i++) {
				var t = itemsTransform.GetChild(i);
				t.gameObject.SetActive(false);
			}
			
			DoodleRope.instance.soundManager.playBoosterBuy();
			Transform itemTransform = itemsTransform.FindChild(name + "Item");
			itemTransform.gameObject.SetActive(true);
			itemTransform.FindChild("BadgeIcon").GetComponent<BadgeIcon>().count = count;
			
			_closeCallback = closeCallback;
			
			updateLocale(name);
		}

		public void updateLocale(string name) {
			// The purchase message's format string receives the localized booster name as its only
			// argument.
			string message = string.Format(LocaleManager.getString("boost_gratitude_purchase"), LocaleManager.getString("boost_" + name));
			transform.FindChild("LabelText").GetComponent<Text>().text = LocaleManager.getString("boost_gratitude_label");
			transform.FindChild("LabelPurchaseText").GetComponent<Text>().text = message;
			transform.FindChild("NameText").GetComponent<Text>().text = LocaleManager.getString("boost_" + name);
			transform.FindChild("DescText").GetComponent<Text>().text = LocaleManager.getString("boost_desc_" + name);
		}
	}
}
