/*
 * Title screen with a pulsing label, a start button and, while the player is not logged in to
 * Facebook, a login button. Login goes through FBLogin and then a delayed publish-permission
 * prompt. Finishing that prompt fetches player data and starts the game.
 */
using UnityEngine;
using UnityEngine.UI;
using branoren;

namespace doodleRope
{
    public class StartPanel: Panel
    {
        private Transform facebookTransform;

        private Outline _labelOutline;

        private float _x;

        private Text _labelText;

        /// <summary>
        /// Stops the start button offset from being applied again on later opens.
        /// </summary>
        private bool _isStartButtonShifted;

        public void facebookButtonClick(bool isInputEvent)
        {
            // For real input the click goes ahead only when invalidateEvent returns true. For
            // other calls invalidateEvent still runs, but its result is ignored.
            if (isInputEvent)
            {
                if (!invalidateEvent())
                {
                    return;
                }
            }else
            {
                invalidateEvent();
            }

            DoodleRope.instance.soundManager.playButtonClick();

            FBLogin.PromptForLogin(OnLoginComplete);
            AnalyticsDecorator.instance.facebookLogin();

        }

        private void OnLoginComplete()
        {
            Console.trace("OnLoginComplete(): " + FBLogin.isLoggedIn);

            SettingManager.instance.isFBLoggedIn = FBLogin.isLoggedIn;

            // The login button is hidden once the player is logged in and shown again when login
            // fails.
            facebookTransform.gameObject.SetActive(!SettingManager.instance.isFBLoggedIn);

            if (!FBLogin.isLoggedIn)
            {
                return;
            }

            // A player who already holds publish permission stops here, so the game start in
            // OnLoginPublishComplete is reached only through the prompt.
            if (FBLogin.HavePublishActions)
            {
                return;
            }

            // The IsInvoking check stops repeated completions within the half-second delay from
            // queuing a second prompt.
            if (!IsInvoking("promptForPublishInvoke"))
            {
                Invoke("promptForPublishInvoke", 0.5f);
            }

        }

        private void promptForPublishInvoke()
        {
            Console.trace("StartPanel::promptForPublishInvoke()");
            FBLogin.PromptForPublish(OnLoginPublishComplete);
        }

        private void OnLoginPublishComplete()
        {
            Console.trace("OnLoginPublishComplete(): " + FBLogin.HavePublishActions);

            FBGraph.GetPlayerInfo();
            FBGraph.GetFriends();
            FBGraph.GetScores();
            DoodleRope.instance.gameStart();
        }

        public void startGameButtonClick(bool isInputEvent)
        {
            // Clicks are ignored while the screen overlay is active.
            if (ScreenOverlay.instance.objectEnabled)
            {
                return;
            }

            DoodleRope.instance.soundManager.playButtonClick();
            DoodleRope.instance.gameStart();
        }



        public override void open()
        {
            base.open();

            // Resetting the phase makes the label start fully opaque, since cos 0 is 1.
            _x = 0;

            Transform buttonsTransform = transform.FindChild("Buttons");
            facebookTransform = buttonsTransform.FindChild("FacebookButton");
            facebookTransform.gameObject.SetActive(!SettingManager.instance.isFBLoggedIn);

            if (!facebookTransform.gameObject.activeSelf && !_isStartButtonShifted)
            {
                Transform startButtonTransform = buttonsTransform.FindChild("StartGameButton");
                RectTransform startRectTransform = startButtonTransform.GetComponent<RectTransform>();

                // Moves the start button 160 units left, once, when the social button is hidden.
                startRectTransform.offsetMin -= new Vector2(160, 0);
                startRectTransform.offsetMax -= new Vector2(160, 0);
                _isStartButtonShifted = true;
            }

            updateLocale();

            // Calling Update here applies that first alpha at once instead of waiting for the next
            // frame.
            Update();
        }

        public void updateLocale()
        {
            _labelText.text = LocaleManager.getString("start_label");
        }

        /// <summary>
        /// Caches the Text and its Outline from the child named Text; Update and updateLocale need
        /// both before open runs.
        /// </summary>
        public void Awake()
        {
            _labelOutline = transform.FindChild("Text").GetComponent<Outline>();
            _labelText = transform.FindChild("Text").GetComponent<Text>();
        }

        public void Update()
        {
            // Alpha is 0.5 cos x + 0.5, which swings between 0 and 1. With x growing by 1.25 per
            // second, one full pulse takes about 5 seconds (2π / 1.25), and the outline fades
            // together with the text.
            _x += Time.deltaTime * 1.25f;

            Color color = Color.white;
            color.a = 0.5f * Mathf.Cos(_x) + 0.5f;

            Color outlinerColor = _labelOutline.effectColor;
            outlinerColor.a = color.a;

            _labelOutline.effectColor = outlinerColor;

            _labelText.color = color;
        }
    }
}
