/*
 * Holds the game's UI root: Awake finds each named child panel and bar, caches its component and
 * hides them all, and the read-only properties hand those cached references to other code. A debug
 * console handler maps typed commands to coin, score, log and scene actions. Update runs each
 * frame to advance the shared Panel input timer and to toggle pause on Escape, and does nothing
 * while the screen overlay is active.
 */
using branoren;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace doodleRope {
public class MainMenu : MonoBehaviour {
	private Transform _modalOverlay;
	private TutorialPanel _tutorialPanel;
	private StartPanel _startBar;
	private ResultPanel _resultPanel;
	private FortuneWheelPanel _fortuneWheelPanel;
	private BankPanel _bankPanel;
	private BankGratitudePanel _bankGratitudePanel;
	private BoostPanel _boostPanel;
	private BoostGratitudePanel _boostGratitudePanel;
	private InstrumentBar _instrumentBar;
	private BoostBar _boostBar;
	private PausePanel _pausePanel;
	private SharePanel _sharePanel;
	private LanguagePanel _languagePanel;
	private AboutPanel _aboutPanel;
	/// <summary>
	/// Click sound played by onStageClick.
	/// </summary>
	public AudioSource buttonClick;

	#region <Properties>

	/// <summary>
	/// Each getter returns the reference cached in Awake, so it is null until Awake has run.
	/// </summary>
	public Transform modalOverlay {
		get { return this._modalOverlay; }
	}

	public TutorialPanel tutorialPanel {
		get { return this._tutorialPanel; }
	}
	
	public StartPanel startBar {
		get { return this._startBar; }
	}

	public ResultPanel resultPanel {
		get { return this._resultPanel; }
	}

	public FortuneWheelPanel fortuneWheelPanel {
		get { return this._fortuneWheelPanel; }
	}

	public BankPanel bankPanel {
		get { return this._bankPanel; }
	}

	public BankGratitudePanel bankGratitudePanel {
		get { return this._bankGratitudePanel; }
	}

	public BoostPanel boostPanel {
		get { return this._boostPanel; }
	}

	public BoostGratitudePanel boostGratitudePanel {
		get { return this._boostGratitudePanel; }
	}

	public InstrumentBar instrumentBar {
		get { return this._instrumentBar; }
	}

	public BoostBar boostBar {
		get { return this._boostBar; }
	}
	
	public PausePanel pausePanel {
		get { return this._pausePanel; }
	}

	public SharePanel sharePanel {
		get { return this._sharePanel; }
	}

	public LanguagePanel languagePanel {
		get { return this._languagePanel; }
	}

	public AboutPanel aboutPanel {
		get { return this._aboutPanel; }
	}

	#endregion

	public void Awake() {
		// The console flag is cleared before the check below, so with these values the command
		// listener is not registered.
		Console.DEBUG = false;
		Console.visible = false;
		FPSDisplay.DEBUG = false;
		Stats.DEBUG = false;
		if (Console.DEBUG) {
			Console.instance.addEventListener("executeCommand", this.onConsoleCommandExecute);
		}

		// Every child name must exist under this transform with the given component, because each
		// lookup is chained straight into GetComponent.
		this._startBar         = this.transform.FindChild("StartPanel")        .GetComponent<StartPanel>();
		this._resultPanel      = this.transform.FindChild("ResultPanel")       .GetComponent<ResultPanel>();
		this._fortuneWheelPanel = this.transform.FindChild("FortuneWheelPanel").GetComponent<FortuneWheelPanel>();
		this._bankPanel        = this.transform.FindChild("BankPanel")         .GetComponent<BankPanel>();
		this._bankGratitudePanel = this.transform.FindChild("BankGratitudePanel").GetComponent<BankGratitudePanel>();
		this._boostPanel       = this.transform.FindChild("BoostPanel")        .GetComponent<BoostPanel>();
		this._boostGratitudePanel = this.transform.FindChild("BoostGratitudePanel").GetComponent<BoostGratitudePanel>();
		this._tutorialPanel    = this.transform.FindChild("TutorialPanel")     .GetComponent<TutorialPanel>();
		this._pausePanel       = this.transform.FindChild("PausePanel")        .GetComponent<PausePanel>();
		this._sharePanel       = this.transform.FindChild("SharePanel")        .GetComponent<SharePanel>();
		this._languagePanel    = this.transform.FindChild("LanguagePanel")     .GetComponent<LanguagePanel>();
		this._aboutPanel       = this.transform.FindChild("AboutPanel")        .GetComponent<AboutPanel>();
		this._modalOverlay     = this.transform.FindChild("ModalOverlay");
		this._boostBar       = this.transform.FindChild("BoostBar")        .GetComponent<BoostBar>();
		this._instrumentBar    = this.transform.FindChild("InstrumentBar")     .GetComponent<InstrumentBar>();

		// All panels, bars and the overlay start hidden; Panel.open later activates a panel
		// together with the overlay.
		this._startBar.gameObject.SetActive(false);
		this._resultPanel.gameObject.SetActive(false);
		this._fortuneWheelPanel.gameObject.SetActive(false);
		this._bankPanel.gameObject.SetActive(false);
		this._bankGratitudePanel.gameObject.SetActive(false);
		this._boostPanel.gameObject.SetActive(false);
		this._boostGratitudePanel.gameObject.SetActive(false);
		this._tutorialPanel.gameObject.SetActive(false);
		this._pausePanel.gameObject.SetActive(false);
		this._sharePanel.gameObject.SetActive(false);
		this._languagePanel.gameObject.SetActive(false);
		this._aboutPanel.gameObject.SetActive(false);
		this._modalOverlay.gameObject.SetActive(false);
		this._boostBar.gameObject.SetActive(false);
		this._instrumentBar.gameObject.SetActive(false);
	}

	private void onConsoleCommandExecute(CustomEvent customEvent) {
		var consoleEvent = customEvent as ConsoleEvent;
		// The command is split on spaces and only its first word is lower-cased, so arguments keep
		// their case; an empty command gives one empty word and reaches the default warning.
		var params_string = consoleEvent.command.Split (' ');
		params_string[0] = params_string[0].ToLower();

		switch(params_string[0]) {
			case "?": {
				var helpString = "Console command list:\n" +
					" - ads - shows mediation test suite.\n" +
					" - clear - clears console.\n" +
					" - coins 'amount' - set amount of coins.\n" +
					" - log - outputs Unity's crash logs.\n" +
					" - fb-set-score 'value' - send user progress.\n" +
					" - fb-get-score - get user progress.\n" +
					" - fb-friends - get user friends.\n" +
					" - fb - loads Facebook test scene.";
				Console.warning(helpString);
			} break;
			case "ads": {
			} break;
			case "clear": {
				Console.instance.clear();
			} break;
			case "coins": {
				if (params_string.Length > 1) {
					var coins = 0;
					if (int.TryParse(params_string[1], out coins)) {
						// The parsed amount is saved first and the bar then reads it back from
						// SettingManager, so it shows the stored value; a missing or non-numeric
						// amount does nothing.
						SettingManager.instance.coins = coins;
						doodleRope.DoodleRope.instance.mainMenu.instrumentBar.coins = SettingManager.instance.coins;
					}
				}
			} break;
			case "log": {
				// Each crash report is printed as [time]: text.
				var crashReports = CrashReport.reports;
				Console.trace("Crash reports:");
				foreach (var report in crashReports) {
					Console.trace("[" + report.time + "]: " + report.text);
				}
			} break;
			case "fb-set-score": {
				if (params_string.Length > 1) {
					var score = 0;
					if (int.TryParse(params_string[1], out score)) {
						// The same value becomes both the current and the high score before it is
						// posted, with no completion callback.
						doodleRope.GameStateManager.Score = score;
						doodleRope.GameStateManager.HighScore = score;
						FBShare.PostScore(doodleRope.GameStateManager.Score, null);
					}
				}
			} break;
			case "fb-get-score": {
			} break;
			case "fb-friends": {
			} break;
			case "fb": {
				// Loads the scene at build index 1.
				SceneManager.LoadScene(1);
			} break;
			default: {
				// Quotes the whole original command, not the lower-cased word.
				Console.warning("Unknown command: \"" + consoleEvent.command + "\"");
			} break;
		}
	}

	private void onScreenFadeNewGameComplete(CustomEvent customEvent) {
		// The listener removes itself first, so the scene load happens once per fade.
		branoren.ScreenOverlay.instance.removeEventListener("complete", this.onScreenFadeNewGameComplete);
		SceneManager.LoadScene(0);
	}

	private void onMarketPanelClosed(CustomEvent customEvent) {
		Console.trace ("onMarketPanelClosed()");
	}

	private void onMenuPanelOpened(CustomEvent customEvent = null) {
	}

	public void onStageClick(CustomEvent customEvent = null) {
		this.buttonClick.Play ();
		// Plays the click, then calls closePanel, which only traces.
		this.closePanel();
	}

	public void openPanel() {
		
	}

	public void closePanel() {
		Console.trace ("closePanel()");
	}

	public void showStartMenu(bool isTutorialMode = false) {
	}

	public void showGameMenu(bool relaunch) {
		
	}

	public void showPauseMenu() {
		// Opening goes through the panel, so the modal overlay is shown with it.
		this.pausePanel.open ();
	}

	public void hidePauseMenu() {
		// Closing the pause panel hides the overlay unless the result panel is still open.
		this.pausePanel.close ();
	}

	public void showFinishMenu(bool isTutorialMode = false) {
	}

	public void leaderboardsButtonClick() {
	}

	public bool hasOpenedWindow {
		// Always reports that no window is open.
		get { return false; }
	}

	public void marketButtonClick(bool isInputEvent) {
	}

	public void settingsButtonClick() {
	}

	public void shareButtonClick() {
	}

	#region Update
	public void Update() {
		// While the screen overlay is active, input is ignored and the Panel debounce timer does
		// not advance.
		if (ScreenOverlay.instance.objectEnabled) {
			return;
		}

		// Advances the shared timer that Panel.invalidateEvent compares against 0.65 seconds.
		Panel.invalidateInputAction ();
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape toggles the DoodleRope pause flag on each press.
			doodleRope.DoodleRope.instance.pauseGame = !doodleRope.DoodleRope.instance.pauseGame;
		}
	}
	#endregion
}
}
