/*
 * Wraps GameAnalytics behind one shared instance so game code can report progression, design,
 * resource, error and purchase events without using the SDK directly. Most methods trace their
 * arguments through Console.trace and then send one GameAnalytics event. sourceBundle,
 * sinkBooster, sourceBooster, sourceContinue and transactionIOS only trace. Resource events take
 * the ResourceItemType name as the item type and Coins as the currency.
 */
using System;
using UnityEngine;
using GameAnalyticsSDK;
using System.Collections.Generic;

namespace doodleRope
{
    /**
     * class for cross-platform game analytics support.
     */
    public class AnalyticsDecorator
    {
        /// <summary>
        /// ToString turns these names into the item type string sent to GameAnalytics, so renaming
        /// a member changes the reported data.
        /// </summary>
        public enum ResourceItemType
        {
            IAP,
            Reward,
            Collect,
            Continue,
            Lottery,
            Bundle,
            Booster
        }

        /// <summary>
        /// Coins.ToString supplies the currency string for every resource event.
        /// </summary>
        public enum ResourceCurrencyType
        {
            Coins
        }

        /// <summary>
        /// Maps tutorial slide names to the labels used in event ids; tutorialProceed indexes it
        /// directly, so an unknown slide throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, string> _tutorialDictionary = new Dictionary<string, string>() {
            {"Input", "HowToTap"},
            {"Passability", "MagicBoots"},
            {"Size", "Size"}
        };

        private AnalyticsDecorator() { }

        private static AnalyticsDecorator _instance = null;
        public static AnalyticsDecorator instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AnalyticsDecorator();
                }
                return _instance;
            }
        }

        public void gameStart(int score)
        {
            Console.trace("AnalyticsDecorator::gameStart(): score=" + score);
            // Starts the Main progression and passes the score as the event's score value.
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Main", score);
        }

        public void gameOver(int score)
        {
            Console.trace("AnalyticsDecorator::gameOver(): score=" + score);
            // A finished game is reported as Complete for the Main progression, together with the
            // final score.
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Main", score);
        }

        /// <summary>
        /// Sends an error-severity event without a trace line; AdsDecorator reports Fyber failures
        /// through it.
        /// </summary>
        public void Error(string message)
        {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, message);
        }

        public void bundlePlay(string name)
        {
            Console.trace("AnalyticsDecorator::bundlePlay(): name=" + name);
            GameAnalytics.NewDesignEvent("Bundle:" + name);
        }

        public void fortuneWheelOpen()
        {
            Console.trace("AnalyticsDecorator::fortuneWheelOpen()");
            GameAnalytics.NewDesignEvent("FortuneWheel:Open");
        }

        public void facebookLogin()
        {
            Console.trace("AnalyticsDecorator::facebookLogin()");
            GameAnalytics.NewDesignEvent("Facebook:Login");
        }

        public void facebookLogout()
        {
            Console.trace("AnalyticsDecorator::facebookLogout()");
            GameAnalytics.NewDesignEvent("Facebook:Logout");
        }

        /// <summary>
        /// Builds ids such as Tutorial:HowToTap:Start for slide Input, or
        /// Tutorial:MagicBoots:Complete for slide Passability with isComplete true.
        /// </summary>
        public void tutorialProceed(string slide, bool isComplete = false)
        {
            Console.trace("AnalyticsDecorator::tutorialProceed(): slide=" + _tutorialDictionary[slide] + ", isComplete=" + isComplete);
            string key = "Tutorial:" + _tutorialDictionary[slide];

            if (isComplete)
            {
                key += ":Complete";
            }
            else
            {
                key += ":Start";
            }

            GameAnalytics.NewDesignEvent(key);
        }

        public void sourceBundle(string name)
        {
            Console.trace("AnalyticsDecorator::sourceBundle(): name=" + name);
        }

        public void sinkBooster(string identifier)
        {
            Console.trace("AnalyticsDecorator::sinkBooster(): identifier=" + identifier);
        }

        public void sourceBooster(string identifier, int amount)
        {
            Console.trace("AnalyticsDecorator::sourceBooster(): identifier=" + identifier + ", amount = " + amount);
        }

        public void sourceContinue()
        {
            Console.trace("AnalyticsDecorator::sourceContinue()");
        }


        public void sinkCoins(ResourceItemType type, int amount, string identifier)
        {
            Console.trace("AnalyticsDecorator::sinkCoins(): type=" + type.ToString() + ", amount=" + amount + ", identifier=" + identifier);
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, ResourceCurrencyType.Coins.ToString(), amount, type.ToString(), identifier);
        }

        /// <summary>
        /// Mirrors sinkCoins except for the flow type; amount and identifier pass through
        /// unchanged.
        /// </summary>
        public void sourceCoins(ResourceItemType type, int amount, string identifier)
        {
            Console.trace("AnalyticsDecorator::sourceCoins(): type=" + type + ", amount=" + amount + ", identifier=" + identifier);
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, ResourceCurrencyType.Coins.ToString(), amount, type.ToString(), identifier);
        }

        public void transactionGooglePlay(string productIdentifier, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            Console.trace("AnalyticsDecorator::transactionGooglePlay(): productIdentifier=" + productIdentifier + ", amount=" + amount + ", currency = " + currency + ", receiptPurchaseData=" + receiptPurchaseData + ", signature=" + signature);

            // The price is sent in minor units as an int: 0.99 becomes 99, and the cast drops
            // fractions, so 1.005 becomes 100.
            GameAnalytics.NewBusinessEventGooglePlay(currency, (int)(amount * 100), "coinPack", productIdentifier, "bank", receiptPurchaseData, signature);
        }

        public void transactionIOS(string productIdentifier, decimal amount, string currency, string receiptPurchaseData)
        {
            Console.trace("AnalyticsDecorator::transaction(): productIdentifier=" + productIdentifier + ", amount=" + amount + ", currency = " + currency + ", receiptPurchaseData=" + receiptPurchaseData);
        }

    }
}
