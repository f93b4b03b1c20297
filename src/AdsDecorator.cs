/*
 * Manages rewarded video ads from two SDKs, with Fyber as the first source and Supersonic as the
 * fallback. init subscribes the SDK callbacks, starts Fyber and starts the Supersonic agent.
 * VideoRequest then asks Fyber for a rewarded video, and Fyber's no-ad or request-failure
 * callbacks bring up Supersonic rewarded video once through EnableSupersonic. A Fyber ad that
 * arrives is held in rewardedVideoAd, which show plays in preference to Supersonic. Both SDKs'
 * completion paths set _isPlayerRewarded and lead to RewardedVideoAdClosedEvent, which continues
 * the game or restores the result panel.
 */
using FyberPlugin;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace doodleRope
{
    /// <summary>
    /// A single shared instance is reached through instance, and the private constructor keeps
    /// other code from creating more.
    /// </summary>
    public class AdsDecorator
    {
        public const string appKey = "YOUR_SUPERSONIC_APP_KEY";

        /// <summary>
        /// Set by EnableSupersonic so Supersonic rewarded video is initialized at most once, and
        /// checked by onApplicationPause before it forwards pause and resume.
        /// </summary>
        private bool _isInitialized;
        private static AdsDecorator _instance = null;
        /// <summary>
        /// Tells whether the current video earned its reward. show, OnAdStarted and CancelRequest
        /// clear it; OnAdFinished or the Supersonic rewarded event set it;
        /// RewardedVideoAdClosedEvent reads it.
        /// </summary>
        private bool _isPlayerRewarded = false;
        /// <summary>
        /// The Fyber rewarded video ready to play, or null when there is none; show plays it before
        /// trying Supersonic.
        /// </summary>
        private Ad rewardedVideoAd;

        /// <summary>
        /// Guards init so handlers are added and the SDKs are started once; adding handlers twice
        /// with += would run each handler twice per event.
        /// </summary>
        private bool inited;
        /// <summary>
        /// init sets this to the device identifier before Fyber starts, so a Supersonic
        /// initialization triggered by a Fyber callback passes it as the user id.
        /// </summary>
        public string uniqueUserId = string.Empty;
        private AdsDecorator() { }


        public static AdsDecorator instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AdsDecorator();                 
                }
                return _instance;
            }
        }

        /// <summary>
        /// Drops any held Fyber ad and clears the reward flag, so a later show falls back to
        /// Supersonic unless VideoRequest gets a new ad first.
        /// </summary>
        public void CancelRequest()
        {
            if (rewardedVideoAd != null)
            {
                rewardedVideoAd = null;
            }

            _isPlayerRewarded = false;
        }

        /// <summary>
        /// Adds the eight Fyber and eight Supersonic handlers; init calls it, and OnDisable removes
        /// the same sixteen.
        /// </summary>
        public void OnEnable()
        {
            FyberCallback.AdAvailable += OnAdAvailable;
            FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
            FyberCallback.AdNotAvailable += OnAdNotAvailable;
            FyberCallback.RequestFail += OnRequestFail;
            FyberCallback.AdStarted += OnAdStarted;
            FyberCallback.AdFinished += OnAdFinished;

            //Currency Delegates
            FyberCallback.VirtualCurrencySuccess += OnCurrencyResponse;
            FyberCallback.VirtualCurrencyError += OnCurrencyErrorResponse;

            //Supersonic events
            SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
            SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
            SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
            SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
            SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
            SupersonicEvents.onVideoStartEvent += VideoStartEvent;
            SupersonicEvents.onVideoEndEvent += VideoEndEvent;
            SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        }

        void OnDisable()
        {
            FyberCallback.AdAvailable -= OnAdAvailable;
            FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
            FyberCallback.AdNotAvailable -= OnAdNotAvailable;
            FyberCallback.RequestFail -= OnRequestFail;
            FyberCallback.AdStarted -= OnAdStarted;
            FyberCallback.AdFinished -= OnAdFinished;

            //Currency Delegates
            FyberCallback.VirtualCurrencySuccess -= OnCurrencyResponse;
            FyberCallback.VirtualCurrencyError -= OnCurrencyErrorResponse;

            //Supersonic events
            SupersonicEvents.onRewardedVideoInitSuccessEvent -= RewardedVideoInitSuccessEvent;
            SupersonicEvents.onRewardedVideoInitFailEvent -= RewardedVideoInitFailEvent;
            SupersonicEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
            SupersonicEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
            SupersonicEvents.onVideoAvailabilityChangedEvent -= VideoAvailabilityChangedEvent;
            SupersonicEvents.onVideoStartEvent -= VideoStartEvent;
            SupersonicEvents.onVideoEndEvent -= VideoEndEvent;
            SupersonicEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;           
        }

        private void OnAdAvailable(Ad ad)
        {
            Console.warning("------------>OnAdAvailable:" + ad);
            // Only rewarded video ads are kept; other formats fall through the switch. Storing the
            // ad makes show play it, and the true response tells listeners a video can be offered.
            switch (ad.AdFormat)
            {
                case AdFormat.REWARDED_VIDEO:
                    rewardedVideoAd = ad;
                    GameEvents.RewardVideoResponse(true);
                    break;                
            }
        }

        private void OnAdStarted(Ad ad)
        {
            Console.warning("OnAdStarted:" + ad);
            switch (ad.AdFormat)
            {
                case AdFormat.REWARDED_VIDEO:
                    // Clearing the flag at start leaves the finish result of this ad as the only
                    // thing that decides the reward.
                    _isPlayerRewarded = false;
                    break;               
            }
        }

        private void OnAdFinished(AdResult result)
        {
            Console.warning("OnAdFinished:" + result);
            switch (result.AdFormat)
            {
                case AdFormat.REWARDED_VIDEO:
                    Console.warning("rewarded video closed with result: " + result.Status +
                                        "and message: " + result.Message);
                    // Any message other than these two counts as a completed view, so an
                    // unrecognised message still grants the reward.
                    if (result.Message == "CLOSE_ABORTED" || result.Message == "ERROR")
                        _isPlayerRewarded = false;
                    else
                        _isPlayerRewarded = true;
                    break;               
            }

            // Runs for every ad format, not only rewarded video, so orientation reset and
            // continue-or-restore follow any Fyber ad that finishes.
            RewardedVideoAdClosedEvent();
        }

        private void OnAdNotAvailable(AdFormat adFormat)
        {
            Console.warning("!!!!!!!OnAdNotAvailable:" + adFormat);
            switch (adFormat)
            {
                case AdFormat.REWARDED_VIDEO:
                    // With no Fyber video, Supersonic is initialized as the fallback; its
                    // availability then arrives through VideoAvailabilityChangedEvent.
                    rewardedVideoAd = null;
                    EnableSupersonic();
                    break;                          
            }
        }

        public void OnCurrencyResponse(VirtualCurrencyResponse response)
        {
        }

        public void OnCurrencyErrorResponse(VirtualCurrencyErrorResponse vcsError)
        {
        }

        private void OnRequestFail(RequestError error)
        {
            Console.warning("OnRequestFail:" + error.Description);
            // A failed Fyber request is sent to analytics with a [FYBER] prefix and also switches
            // on the Supersonic fallback.
            AnalyticsDecorator.instance.Error("[FYBER]" + error.Description);
            EnableSupersonic();
        }

        public void OnNativeExceptionReceivedFromSDK(string message)
        {
            Console.warning("OnNativeExceptionReceivedFromSDK:" + message);
            AnalyticsDecorator.instance.Error("[FYBER]" + message);
        }

        public void init()
        {
            // Returns early in the macOS or Windows editor, so no handlers are added and no SDK
            // starts there.
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
                return;

            if (inited)
                return;

            inited = true;

            // Handlers are added before Fyber starts, so callbacks raised during or after startup
            // reach this class.
            OnEnable();

            Console.warning("EnableFyber init");
            uniqueUserId = SystemInfo.deviceUniqueIdentifier;
            EnableFyber();

            Console.warning("Supersonic init");
            Supersonic.Agent.start();
            Supersonic.Agent.reportAppStarted();
            // this method will validate the integration with Supersonic servers.
            Supersonic.Agent.validateIntegration();
        }

        private void EnableFyber()
        {
            Console.warning("EnableFyber");
            // Fyber's own logging is turned off before the SDK starts with the app id and security
            // token.
            FyberLogger.EnableLogging(false);

            Fyber.With("YOUR_FYBER_APP_ID")
               .WithSecurityToken("YOUR_FYBER_SECURITY_TOKEN")
               .Start();
        }

        public void VideoRequest()
        {
            Console.warning("VideoRequest");

            // Clearing the old ad first keeps show from replaying it while the new request is
            // pending; the answer comes later through OnAdAvailable, OnAdNotAvailable or
            // OnRequestFail.
            if (rewardedVideoAd != null)
            {
                rewardedVideoAd = null;
            }

            Console.warning("FyberVideoRequest");
            RewardedVideoRequester.Create()
                .WithPlacementId("YOUR_FYBER_PLACEMENT_ID")
                .NotifyUserOnCompletion(true)
                .Request();
            Console.warning("FyberVideoRequest done. Waiting...");
        }


        /// <summary>
        /// Reached only from Fyber's no-ad and request-failure callbacks; after the first run
        /// _isInitialized stays true, so later calls return at once.
        /// </summary>
        private void EnableSupersonic()
        {
            if (_isInitialized) return;
            Console.warning("EnableSupersonic");
            // begin RV init
            Supersonic.Agent.initRewardedVideo(appKey, uniqueUserId);

            Supersonic.Agent.shouldTrackNetworkState(true);
            _isInitialized = true;
        }

        void RewardedVideoInitSuccessEvent()
        {
            Console.warning("I got RewardedVideoInitSuccessEvent");
        }

        void VideoAvailabilityChangedEvent(bool canShowAd)
        {
            Console.warning("I got VideoAvailabilityChangedEvent, value = " + canShowAd);

            MainMenu mainMenu = DoodleRope.instance.mainMenu;
            // Finds ContentLayout, then Controls, then ContinueRewardedButton by name under the
            // result panel; if a child is renamed, FindChild returns null and the next lookup
            // throws.
            Transform modal = mainMenu.resultPanel.transform.FindChild("ContentLayout");
            Transform controls = modal.FindChild("Controls");

            Transform rewardedButtonTransform = controls.FindChild("ContinueRewardedButton");

            Button rewardedButton = rewardedButtonTransform.GetComponent<Button>();
            // The continue button is enabled only while Supersonic reports a video it can show.
            rewardedButton.interactable = canShowAd;

            // Broadcasting availability lets other listeners react as they do to Fyber's
            // OnAdAvailable.
            GameEvents.RewardVideoResponse(canShowAd);
        }

        void RewardedVideoInitFailEvent(SupersonicError error)
        {
            Console.warning("I got RewardedVideoInitFailEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
        }

        void RewardedVideoAdOpenedEvent()
        {
            Console.warning("I got RewardedVideoAdOpenedEvent");
        }

        void RewardedVideoAdRewardedEvent(SupersonicPlacement ssp)
        {
            Console.warning("I got RewardedVideoAdRewardedEvent, amount = " + ssp.getRewardAmount() + " name = " + ssp.getRewardName());
            // The reward amount and name are only logged; the flag is what
            // RewardedVideoAdClosedEvent reads when the ad closes.
            _isPlayerRewarded = true;
        }

        /// <summary>
        /// Shared closing step for both SDKs: it forces portrait orientation again, then continues
        /// the game after a rewarded view or restores the result panel otherwise.
        /// </summary>
        void RewardedVideoAdClosedEvent()
        {
            Console.warning("I got RewardedVideoAdClosedEvent");
            Screen.orientation = ScreenOrientation.Portrait;

            if (_isPlayerRewarded)
            {
                DoodleRope.instance.gameContinue();
            }
            else
            {
                DoodleRope.instance.mainMenu.resultPanel.restore();
            }
        }

        void VideoStartEvent()
        {
            Console.warning("I got VideoStartEvent");
        }

        void VideoEndEvent()
        {
            Console.warning("I got VideoEndEvent");
        }

        public void onApplicationPause(bool isPaused)
        {
            // Pause and resume are forwarded only after EnableSupersonic has initialized
            // Supersonic.
            if (_isInitialized && Supersonic.Agent != null)
            {
                if (isPaused)
                {
                    Supersonic.Agent.onPause();
                }
                else
                {
                    Supersonic.Agent.onResume();
                }
            }
        }

        public void show()
        {
            Console.warning("isRewardedVideoAvailable = " + Supersonic.Agent.isRewardedVideoAvailable());

            // The flag is cleared before playback so a reward from an earlier video cannot carry
            // over to this one.
            _isPlayerRewarded = false;

            // Fyber comes first; Supersonic is used only if no Fyber ad is held and it reports a
            // video available, and when neither is ready nothing is shown.
            if (rewardedVideoAd != null)
            {            
                rewardedVideoAd.Start();
            }
            else if (Supersonic.Agent.isRewardedVideoAvailable())
            {             
                Console.warning("Supersonic.Agent.showRewardedVideo()");
                Supersonic.Agent.showRewardedVideo();
            }            
        }
    }
}
