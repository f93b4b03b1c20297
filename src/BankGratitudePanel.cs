/*
 * Shows the thank-you screen after a successful coin purchase. open fills in the bought amount and
 * the current balance, plays the refill sound and keeps the caller's callback. okButtonClick
 * closes the panel and then reports BankPanel.State.Refill to that callback. Every label is found
 * by a fixed child name, so the prefab must contain those children.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using branoren;

namespace doodleRope
{
    public class BankGratitudePanel: Panel
    {
        // save from bank panel
        private Action<BankPanel.State> _closeCallback;

        public void okButtonClick(bool isInputEvent)
        {
            // The panel closes before the callback runs, so the receiver can open another panel
            // without this one still on screen. With no callback, the click only closes the panel.
            close();

            if (_closeCallback != null)
            {
                _closeCallback(BankPanel.State.Refill);
            }
            
        }

        public void open(int coins, Action<BankPanel.State> closeCallback)
        {
            base.open();

            DoodleRope.instance.soundManager.playGoldRefill();

            Transform coinsTransform = transform.FindChild("Coins");
            CoinsText coinsText = transform.FindChild("CoinsText").GetComponent<CoinsText>();
            coinsText.coins = coins;

            Text balanceText = coinsTransform.FindChild("Text").GetComponent<Text>();
            // BankPanel adds the purchase to SettingManager.instance.coins before it opens this
            // panel, so the balance shown already includes the new coins.
            balanceText.text = string.Empty + SettingManager.instance.coins;


            _closeCallback = closeCallback;

            updateLocale();
        }

        public void updateLocale()
        {
            Text labelText = transform.FindChild("LabelText").GetComponent<Text>();
            labelText.text = LocaleManager.getString("bank_gratitude_label");

            Text labelPurchaseText = transform.FindChild("LabelPurchaseText").GetComponent<Text>();
            labelPurchaseText.text = LocaleManager.getString("bank_gratitude_purchase");

            Text balanceText = transform.FindChild("BalanceText").GetComponent<Text>();
            balanceText.text = LocaleManager.getString("bank_gratitude_balance");

            Text descText = transform.FindChild("DescText").GetComponent<Text>();
            descText.text = LocaleManager.getString("bank_gratitude_desc");
        }
    }
}
