/*
 * Coin shop panel. open hides offers that are too small for the required amount, and the four item
 * buttons start a store purchase by index 0 to 3. onPurchaseComplete credits the coins, closes the
 * panel and passes the saved callback on to the gratitude panel. Back reports State.Cancel
 * directly, while Refill is reported later by the gratitude panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using branoren;

namespace doodleRope
{
    public class BankPanel: Panel
    {
        public enum State
        {
            Cancel = 0,
            Refill = 1
        }

        private State _state;

        // save from args
        private Action<State> _closeCallback;

        public State state
        {
            get
            {
                return _state;
            }
        }

        public void backButtonClick(bool isInputEvent)
        {
            
            close();

            if (_closeCallback != null)
            {
                _closeCallback(State.Cancel);
            }
        }

        /// <summary>
        /// On failure only a trace is written: the panel stays open and the callback is not called.
        /// </summary>
        private void onPurchaseComplete(bool success, int amount)
        {
            Console.trace("BankPanel::onPurchaseComplete(): success=" + success + ", amount=" + amount);

            if (success)
            {
                // Coins are credited before the instrument bar and the gratitude panel read the
                // balance, so both show the new total.
                SettingManager.instance.coins += amount;
                AnalyticsDecorator.instance.sourceCoins(AnalyticsDecorator.ResourceItemType.IAP, amount, "IAP");

                string purchaseID = StoreKitDecorator.instance.GetIDbyAmount(amount);
                Console.trace("BankPanel::Tune.MeasureEvent, purchaseID:" + purchaseID);

                close();
                DoodleRope.instance.mainMenu.instrumentBar.coins = SettingManager.instance.coins;
                // The same callback is passed on, so the original caller learns of the purchase
                // only when the gratitude panel is dismissed.
                DoodleRope.instance.mainMenu.bankGratitudePanel.open(amount, _closeCallback);
                
            }else
            {
                Console.trace("Purchase fails.");
            }
        }

        public void item_1_ButtonClick(bool isInputEvent)
        {
            StoreKitDecorator.instance.purchase(0, onPurchaseComplete);
        }

        public void item_2_ButtonClick(bool isInputEvent)
        {
            StoreKitDecorator.instance.purchase(1, onPurchaseComplete);
        }

        public void item_3_ButtonClick(bool isInputEvent)
        {
            StoreKitDecorator.instance.purchase(2, onPurchaseComplete);
        }

        public void item_4_ButtonClick(bool isInputEvent)
        {
            StoreKitDecorator.instance.purchase(3, onPurchaseComplete);
        }

        public void open(int amount, Action<State> closeCallback)
        {
            base.open();

            Transform itemsTransform = transform.FindChild("Items");

            // Every child of Items needs a BankItemRenderer. An item stays visible only when its
            // coins are at least amount: opened with 50, a 25-coin item is hidden and a 100-coin
            // item is shown.
            for (int i = 0; i < itemsTransform.childCount; i++)
            {
                Transform itemTransform = itemsTransform.GetChild(i);

                BankItemRenderer bankItem = itemTransform.GetComponent<BankItemRenderer>();
                bankItem.gameObject.SetActive(bankItem.coins >= amount);
            }

            _closeCallback = closeCallback;

            updateLocale();
        }

        public void updateLocale()
        {
            Text labelText = transform.FindChild("LabelText").GetComponent<Text>();
            labelText.text = LocaleManager.getString("bank_label");
        }

        public void Awake()
        {

        }
    }
}
