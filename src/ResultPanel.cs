/*
 * Game-over screen. open chooses between the plain score view and an animated new-top-score view,
 * reports the score and sets up the continue controls. A continue costs coins that rise with
 * SettingManager.instance.continueCount; with too few coins the player is sent to the bank, and
 * closing the bank reopens this panel. A rewarded-video continue goes through AdsDecorator, and
 * its answer arrives on GameEvents.OnRewardVideoResponse, which this panel drops whenever it hands
 * off to another screen. Update drives the score count-up and the confetti growth.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using branoren;

namespace doodleRope
{
    public class ResultPanel: Panel
    {
        /// <summary>
        /// continueGameButtonClick reads both arrays by the same index. Index 0 costs 25 coins,
        /// index 1 costs 50, and index 2 costs 100 and also grants one Passability boost. An empty
        /// entry grants nothing.
        /// </summary>
        private readonly int[] ContinuePrices = { 25, 50, 100 };
        private readonly string[] ContinueBoosts = { string.Empty, string.Empty, "Passability" };

        /// <summary>
        /// The displayed and target values of the new-top-score count-up; Update raises the first
        /// toward the second while it is lower.
        /// </summary>
        private float _scoreTopPrev;
        private float _scoreTopNext;

        private Text _resultText;
        private Transform _confettiTransform;

        private Transform _resultPanelTransform;
        private Transform _resultTopPanelTransform;

        /// <summary>
        /// Reopens the results for either state, so after a refill or a cancel the player can
        /// choose a continue again with the updated balance.
        /// </summary>
        private void onBankClose(BankPanel.State state)
        {
            open();
        }

        public void marketButtonClick(bool isInputEvent)
        {
            // Each hand-off to another screen removes the video handler; open or restore adds it
            // back.
            GameEvents.OnRewardVideoResponse -= OnAdAvailable;
            DoodleRope.instance.soundManager.playButtonClick();
            close();
            DoodleRope.instance.mainMenu.startBar.close();
            DoodleRope.instance.marketPanel.open(-1);
        }

        public void shareButtonClick(bool isInputEvent)
        {
            DoodleRope.instance.soundManager.playButtonClick();

            DoodleRope.instance.mainMenu.sharePanel.open();
        }

        public void leaderboardButtonClick(bool isInputEvent)
        {
            DoodleRope.instance.soundManager.playButtonClick();

            SocialDecorator.instance.showLeaderboardUI();
        }

        public void settingsButtonClick(bool isInputEvent)
        {
            DoodleRope.instance.soundManager.playButtonClick();

            DoodleRope.instance.mainMenu.pausePanel.open();
        }

        public void fortuneWheelButtonClick()
        {
            GameEvents.OnRewardVideoResponse -= OnAdAvailable;
            // restore is passed to the wheel panel as its callback. It reopens this panel without
            // rerunning the score display in open.
            DoodleRope.instance.mainMenu.fortuneWheelPanel.open(restore);
        }

        public void continueGameButtonClick(int index)
        {
            DoodleRope.instance.soundManager.playButtonClick();

            int price = ContinuePrices[index];
            // Passability or empty
            string boost = ContinueBoosts[index];

            GameEvents.OnRewardVideoResponse -= OnAdAvailable;

            // When the balance exceeds the price, the coins are taken, the sink and the continue
            // are logged, any boost is added and the game resumes. Otherwise the panel closes and
            // the bank opens with price as its minimum offer; for example, a price of 50 hides a
            // 25-coin item.
            if (SettingManager.instance.coins > price)
            {
                SettingManager.instance.coins -= price;
                AnalyticsDecorator.instance.sinkCoins(AnalyticsDecorator.ResourceItemType.Continue, price, "Continue");
                AnalyticsDecorator.instance.sourceContinue();

                if (boost != string.Empty)
                {
                    SettingManager.instance.refillBoostCount(boost, 1);
                    DoodleRope.instance.mainMenu.boostBar.updateBoosters();
                }

                close();
                DoodleRope.instance.mainMenu.instrumentBar.coins = SettingManager.instance.coins;
                DoodleRope.instance.gameContinue();
            }
            else
            {
                close();
                DoodleRope.instance.mainMenu.bankPanel.open(price, onBankClose);
            }
        }

        public void startGameButtonClick(bool isInputEvent)
        {
            DoodleRope.instance.soundManager.playButtonClick();

            // The listener is added before fadeIn starts, so it is in place when the completion
            // event fires.
            ScreenOverlay.instance.addEventListener("complete", onScreenFadeInComplete);
            ScreenOverlay.instance.fadeIn(0.5f, 0f, true);
        }

        private void onScreenFadeInComplete(CustomEvent customEvent)
        {
            // The listener is removed first so that the scene load runs only once per fade. Scene
            // 0 is then loaded fresh.
            ScreenOverlay.instance.removeEventListener("complete", onScreenFadeInComplete);

            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Plain view: shows the current score and the stored top score.
        /// </summary>
        private void showResult()
        {
            _resultPanelTransform.gameObject.SetActive(true);

            Text resultText = _resultPanelTransform.FindChild("Text").GetComponent<Text>();
            Text scoreText = _resultPanelTransform.FindChild("ScoreText").GetComponent<Text>();

            Text topText = _resultPanelTransform.FindChild("TopText").GetComponent<Text>();
            Text scoreTopText = _resultPanelTransform.FindChild("ScoreTopText").GetComponent<Text>();

            resultText.text = LocaleManager.getString("result_score");
            scoreText.text = string.Empty + SocialDecorator.instance.score;

            topText.text = LocaleManager.getString("result_top_score");
            scoreTopText.text = string.Empty + SocialDecorator.instance.scoreTop;
        }

        /// <summary>
        /// New-record view. The confetti starts at zero scale and grows in Update. The score text
        /// starts at the old top and counts up to the new score; for example, going from 100 to 130
        /// at 12 per second takes 2.5 seconds.
        /// </summary>
        private void showTopResult()
        {
            _resultTopPanelTransform.gameObject.SetActive(true);

            _confettiTransform.localScale = Vector3.zero;

            Text topText = _resultTopPanelTransform.FindChild("Text").GetComponent<Text>();
            _resultText = _resultTopPanelTransform.FindChild("ScoreText").GetComponent<Text>();

            _scoreTopPrev = SocialDecorator.instance.scoreTop;
            _scoreTopNext = SocialDecorator.instance.score;

            topText.text = LocaleManager.getString("result_new_top_score");
            _resultText.text = string.Empty + _scoreTopPrev;

            DoodleRope.instance.soundManager.playTopScore();
        }

        public override void close()
        {
            // Every close drops the video handler, so responses that arrive after closing are not
            // handled here.
            base.close();

            GameEvents.OnRewardVideoResponse -= OnAdAvailable;
        }

        public override void open()
        {
            base.open();

            // canShow is never set false, so OnAdAvailable never returns at its first check.
            canShow = true;

            GameEvents.OnRewardVideoResponse += OnAdAvailable;

            // Both values are zeroed so that no count-up runs unless showTopResult sets them;
            // _resultText is assigned only there.
            _scoreTopPrev = 0;
            _scoreTopNext = 0;

            // Both views start hidden, and exactly one of them is shown below.
            _resultTopPanelTransform.gameObject.SetActive(false);
            _resultPanelTransform.gameObject.SetActive(false);

            // The new-record view needs a positive stored top and a score above it. With a top of
            // 0, even a score of 40 gets the plain view.
            if (SocialDecorator.instance.scoreTop > 0)
            {
                if (SocialDecorator.instance.score > SocialDecorator.instance.scoreTop)
                {
                    showTopResult();
                }
                else
                {
                    showResult();
                }
            }
            else
            {
                showResult();
            }

            // The Facebook high score is kept separately in GameStateManager. It is posted only
            // with publish permission, but it is stored locally whenever the player is logged in
            // and the score beats it.
            if (FBLogin.isLoggedIn && GameStateManager.Score > GameStateManager.HighScore)
            {
                if (FBLogin.HavePublishActions)
                {
                    FBShare.PostScore(GameStateManager.Score, null);
                }

                GameStateManager.HighScore = GameStateManager.Score;
            }

            // This uses the same score and top as the view choice above, and reportScore is called
            // only after that choice is made.
            if (SocialDecorator.instance.score > SocialDecorator.instance.scoreTop)
            {
                SocialDecorator.instance.reportScore();
            }

            UpdateButtons();
            updateLocale();
        }

        /// <summary>
        /// With continueCount 0, 1 or 2, exactly one paid continue button shows, matching the
        /// prices 25, 50 and 100. From 3 on, no paid button shows and the rewarded button is hidden
        /// as well.
        /// </summary>
        private void UpdateButtons()
        {
            Transform contentLayoutTransform = transform.FindChild("ContentLayout");

            Transform controlsTransform = contentLayoutTransform.FindChild("Controls");
            Transform continueButton_0_Transform = controlsTransform.FindChild("Continue_1_Button");
            Transform continueButton_1_Transform = controlsTransform.FindChild("Continue_2_Button");
            Transform continueButton_2_Transform = controlsTransform.FindChild("Continue_3_Button");
            Transform continueRewardedButtonTransform = controlsTransform.FindChild("ContinueRewardedButton");
            Transform continueNoThanxButtonTransform = controlsTransform.FindChild("StartGameButton");

            continueButton_0_Transform.gameObject.SetActive(SettingManager.instance.continueCount == 0);
            continueButton_1_Transform.gameObject.SetActive(SettingManager.instance.continueCount == 1);
            continueButton_2_Transform.gameObject.SetActive(SettingManager.instance.continueCount == 2);

            Transform continueWaitTransform = controlsTransform.FindChild("ContinueWait");

            // The wait indicator is cleared on every refresh, so an earlier pending video request
            // is no longer shown.
            continueWaitTransform.gameObject.SetActive(false);

            if (SettingManager.instance.continueCount < 3)
            {
                UpdateRewardVideo();
            }
            else
            {
                continueRewardedButtonTransform.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Swaps the rewarded button for the wait indicator and requests a video. OnAdAvailable
        /// later brings the button back and, when a video is available, shows it.
        /// </summary>
        public void continueRewardedButtonClick()
        {
            Transform contentLayoutTransform = transform.FindChild("ContentLayout");

            Transform controlsTransform = contentLayoutTransform.FindChild("Controls");
            Transform continueRewardedButtonTransform = controlsTransform.FindChild("ContinueRewardedButton");

            continueRewardedButtonTransform.gameObject.SetActive(false);

            Transform continueWaitTransform = controlsTransform.FindChild("ContinueWait");

            continueWaitTransform.gameObject.SetActive(true);

            AdsDecorator.instance.VideoRequest();
        }

        /// <summary>
        /// Resets the rewarded controls to their ready state: the button is visible and the wait
        /// indicator is hidden.
        /// </summary>
        private void UpdateRewardVideo()
        {
            Console.warning("UpdateRewardVideo");

            Transform contentLayoutTransform = transform.FindChild("ContentLayout");

            Transform controlsTransform = contentLayoutTransform.FindChild("Controls");
            Transform continueRewardedButtonTransform = controlsTransform.FindChild("ContinueRewardedButton");

            continueRewardedButtonTransform.gameObject.SetActive(true);

            Transform continueWaitTransform = controlsTransform.FindChild("ContinueWait");

            continueWaitTransform.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reopens the panel after the fortune wheel. It reattaches the video handler and refreshes
        /// the buttons and text but, unlike open, leaves the score views and the count-up as they
        /// were.
        /// </summary>
        public void restore()
        {
            base.open();

            GameEvents.OnRewardVideoResponse += OnAdAvailable;

            UpdateButtons();
            updateLocale();
        }

        public void updateLocale()
        {
            Transform contentLayoutTransform = transform.FindChild("ContentLayout");

            // Actions
            Transform actionsTransform = contentLayoutTransform.FindChild("Actions");

            Text actionsShareText = actionsTransform.FindChild("ShareButton").FindChild("Text").GetComponent<Text>();
            Text actionsBuyText = actionsTransform.FindChild("BuyButton").FindChild("Text").GetComponent<Text>();
            Text actionsLeaderboardText = actionsTransform.FindChild("LeaderboardButton").FindChild("Text").GetComponent<Text>();
            Text actionsSettingsText = actionsTransform.FindChild("SettingsButton").FindChild("Text").GetComponent<Text>();

            // Controls
            Transform controlsTransform = contentLayoutTransform.FindChild("Controls");

            Text continue_1_Text = controlsTransform.FindChild("Continue_1_Button").FindChild("Text").GetComponent<Text>();
            Text continue_2_Text = controlsTransform.FindChild("Continue_2_Button").FindChild("Text").GetComponent<Text>();
            Text continue_3_Text = controlsTransform.FindChild("Continue_3_Button").FindChild("Text").GetComponent<Text>();

            Text startGameText = controlsTransform.FindChild("StartGameButton").FindChild("Text").GetComponent<Text>();

            Text continueRewardedText = controlsTransform.FindChild("ContinueRewardedButton").FindChild("Text").GetComponent<Text>();

            actionsShareText.text = LocaleManager.getString("result_share");
            actionsBuyText.text = LocaleManager.getString("result_market");
            actionsLeaderboardText.text = LocaleManager.getString("result_leaderboard");
            actionsSettingsText.text = LocaleManager.getString("result_settings");

            continue_1_Text.text = LocaleManager.getString("result_continue");
            continue_2_Text.text = LocaleManager.getString("result_continue");
            continue_3_Text.text = LocaleManager.getString("result_continue");

            startGameText.text = LocaleManager.getString("result_play");

            continueRewardedText.text = LocaleManager.getString("result_rewarded");

            // The score views are cached in Awake, so their labels are refreshed only once those
            // references are set.
            if (_resultPanelTransform != null && _resultTopPanelTransform != null)
            {
                Text resultText = _resultPanelTransform.FindChild("Text").GetComponent<Text>();
                Text topText = _resultPanelTransform.FindChild("TopText").GetComponent<Text>();

                resultText.text = LocaleManager.getString("result_score");
                topText.text = LocaleManager.getString("result_top_score");

                resultText = _resultTopPanelTransform.FindChild("Text").GetComponent<Text>();

                resultText.text = LocaleManager.getString("result_new_top_score");
            }
        }

        private bool canShow = true;
        /// <summary>
        /// Handles a rewarded-video response. It returns early when the panel is not opened or has
        /// no ContentLayout; otherwise it restores the rewarded button. With status true it shows
        /// the ad and closes the panel, and close also unsubscribes this handler.
        /// </summary>
        private void OnAdAvailable(bool status)
        {
            if (!canShow)
            {
                return;
            }

            Debug.Log("[+++OnAdAvailable]" + gameObject + "/" + isOpened);

            if (gameObject != null && !isOpened)
            {
                return;
            }

            Console.warning("OnAdAvailable" + status);

            Transform contentLayoutTransform = transform.FindChild("ContentLayout");
            if (contentLayoutTransform == null)
            {
                return;
            }

            Transform controlsTransform = contentLayoutTransform.FindChild("Controls");
            Transform continueRewardedButtonTransform = controlsTransform.FindChild("ContinueRewardedButton");

            Transform continueWaitTransform = controlsTransform.FindChild("ContinueWait");

            continueWaitTransform.gameObject.SetActive(false);
            continueRewardedButtonTransform.gameObject.SetActive(true);

            if (status)
            {
                AdsDecorator.instance.show();

                DoodleRope.instance.soundManager.playButtonClick();
                close();
            }
        }

        void OnDestroy()
        {
            Console.warning("OnDestroy");

            GameEvents.OnRewardVideoResponse -= OnAdAvailable;
        }

        /// <summary>
        /// Subscribes to video responses and caches the two score views and the confetti, which
        /// open, updateLocale and Update rely on. ContentLayout must hold ResultPanel and
        /// ResultTopPanel, and ResultTopPanel must hold Confetti.
        /// </summary>
        public void Awake()
        {
            Console.warning("Awake");

            GameEvents.OnRewardVideoResponse += OnAdAvailable;

            Transform contentLayoutTransform = transform.FindChild("ContentLayout");

            _resultPanelTransform = contentLayoutTransform.FindChild("ResultPanel");
            _resultTopPanelTransform = contentLayoutTransform.FindChild("ResultTopPanel");
            _confettiTransform = _resultTopPanelTransform.FindChild("Confetti");
        }

        public void Update()
        {
            // The count-up adds 12 per second and shows the rounded value. It stops once the value
            // is no longer below the target.
            if (_scoreTopPrev < _scoreTopNext)
            {
                _scoreTopPrev += 12 * Time.deltaTime;
                _resultText.text = string.Empty + Mathf.RoundToInt(_scoreTopPrev);
            }

            if (_resultTopPanelTransform.gameObject.activeSelf)
            {
                // Lerp with a factor of twice the frame time closes a share of the remaining gap
                // each frame. The confetti therefore eases toward full size without a fixed end
                // time.
                _confettiTransform.localScale = Vector3.Lerp(_confettiTransform.localScale, Vector3.one, 2 * Time.deltaTime);
            }
        }
    }
}
