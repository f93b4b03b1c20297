using UnityEngine;
using branoren;

namespace doodleRope {
	/// <summary>
	/// The scene's game manager: opens the title screen, starts a run, turns taps into jumps, ends
	/// the run when a player leaves the view and continues it on the last platform.
	/// </summary>
	public class DoodleRope : MonoBehaviour {
		public static DoodleRope instance;

		public SoundManager soundManager;
		public MainMenu mainMenu;
		/// <summary>
		/// Its partner is playerOne.connected; playerOne is the one standing after a continue.
		/// </summary>
		public PlayerController playerOne;
		public PlatformManager platformManager;
		public MarketPanel marketPanel;
		public MarketController market;
		public PaparazzoController paparazzo;
		/// <summary>
		/// The parent that CameraController moves.
		/// </summary>
		public Transform cameraContainer;

		private PlatformController _platform;
		private bool _isRunning;

		/// <summary>
		/// The platform a player last landed on. During a run the booster bar is refreshed for it;
		/// before that the bar has not woken yet.
		/// </summary>
		public PlatformController platform {
			set {
				_platform = value;
				if (_isRunning) {
					mainMenu.boostBar.updateBoosters(_platform);
				}
			}
		}

		/// <summary>
		/// Pausing stops the world through Time.timeScale; panels run on unscaled time.
		/// </summary>
		public bool pauseGame {
			get { return Time.timeScale == 0f; }
			set { Time.timeScale = value ? 0f : 1f; }
		}

		public void gameStart() {
			mainMenu.startBar.close();
			mainMenu.instrumentBar.show();
			mainMenu.boostBar.show();

			SocialDecorator.instance.score = 0;
			GameStateManager.Score = 0;
			SettingManager.instance.continueCount = 0;
			_isRunning = true;
			mainMenu.boostBar.updateBoosters(_platform);
			AnalyticsDecorator.instance.gameStart(0);

			if (SettingManager.instance.isTutorialInput) {
				mainMenu.tutorialPanel.openInputSlide();
				AnalyticsDecorator.instance.tutorialProceed("Input");
			}
		}

		/// <summary>
		/// Each Player collider leaving the view calls this; only the first call of a run counts. The
		/// world keeps running behind the results: their count-up, the wheel's prize and the market
		/// all run on scaled time.
		/// </summary>
		public void gameOver() {
			if (!_isRunning) {
				return;
			}

			_isRunning = false;
			AnalyticsDecorator.instance.gameOver((int)SocialDecorator.instance.score);
			mainMenu.resultPanel.open();
		}

		/// <summary>
		/// Puts playerOne back on the last platform with its partner hanging a rope's length below,
		/// and brings the camera with them so neither leaves the view on the way.
		/// </summary>
		public void gameContinue() {
			SettingManager.instance.continueCount++;

			PlayerController partner = playerOne.connected;
			Vector3 position = _platform.transform.position;
			position.y += playerOne.standHeight;
			playerOne.transform.position = position;
			partner.transform.position = position + Vector3.down * PlayerController.Distance;

			Vector3 cameraPosition = cameraContainer.position;
			cameraPosition.x = position.x;
			cameraPosition.y = position.y + 2f;
			cameraContainer.position = cameraPosition;

			_isRunning = true;
			// The partner lets go of any platform first, so it cannot unlink playerOne afterwards.
			partner.restoreState(PlayerController.State.Flop, null);
			playerOne.restoreState(PlayerController.State.Stand, _platform.transform);
			soundManager.cancelGameOver();
			pauseGame = false;
		}

		public void OnApplicationPause(bool paused) {
			AdsDecorator.instance.onApplicationPause(paused);
		}

		/// <summary>
		/// standHeight is set before any Start, because PlayerController.Start anchors the standing
		/// player with it. Time.timeScale outlives a scene reload, so a restart while the game is
		/// paused resumes the world here.
		/// </summary>
		public void Awake() {
			instance = this;
			pauseGame = false;

			float standHeight = market.getCharacterHeight(SettingManager.instance.character);
			playerOne.standHeight = standHeight;
			playerOne.connected.standHeight = standHeight;
		}

		public void Start() {
			// With LocaleManager already on the saved locale, applyState only sets the mixer and
			// quality level.
			LocaleManager.locale = SettingManager.instance.locale;
			mainMenu.pausePanel.applyState();

			dress(playerOne);
			dress(playerOne.connected);

			AdsDecorator.instance.init();
			SocialDecorator.instance.authenticate();
			LocalNotificationDecorator.instance.cancelNotifications();

			mainMenu.startBar.open();
		}

		/// <summary>
		/// Player 1 wears the model "&lt;character&gt;1" and player 2 "&lt;character&gt;2".
		/// </summary>
		private void dress(PlayerController player) {
			string name = SettingManager.instance.character + player.index;
			if (!ObjectPool.hasInstance(name)) {
				ObjectPool.poolInstanceFromResourses("Characters/" + name, 1);
			}
			player.character = ObjectPool.getInstance(name).transform;
		}

		public void Update() {
			// The bar stays on screen behind the results, so it is refreshed whenever it is shown.
			InstrumentBar instrumentBar = mainMenu.instrumentBar;
			if (instrumentBar.gameObject.activeSelf) {
				instrumentBar.score = (int)SocialDecorator.instance.score;
				instrumentBar.scoreTop = (int)SocialDecorator.instance.scoreTop;
				instrumentBar.coins = SettingManager.instance.coins;
			}

			if (!_isRunning) {
				return;
			}

			if (pauseGame) {
				return;
			}

			// The first landing clears isTutorialInput.
			if (mainMenu.tutorialPanel.isInputSlide && !SettingManager.instance.isTutorialInput) {
				mainMenu.tutorialPanel.close();
			}

			bool tap = Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);
			if (tap) {
				PlayerController swinging = playerOne.state == PlayerController.State.Flop ? playerOne : playerOne.connected;
				if (swinging.state == PlayerController.State.Flop) {
					swinging.rush();
					// The fall sounds play unless the next landing cancels them.
					soundManager.postponeGameOver();
				}
			}
		}
	}
}
