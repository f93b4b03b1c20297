using System.IO;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

namespace doodleRope.Tests {

// Plays a run until the results open: a tap while the swinging player moves left past x -1 lands it on the
// seeded fire platform #1 (score 1), which drops the pair out of view 3.5 s later.
public abstract class PlayToResults : Play {
	/// <summary>
	/// The title is pressed only when it is up, so a caller may arrive from the title or from a run
	/// already under way, such as one resumed with OK from the pause panel.
	/// </summary>
	protected void fallToResults() {
		if (shown("MainMenu/StartPanel")) {
			press("MainMenu/StartPanel/Buttons/StartGameButton");
		}
		PlayerController swinger = game.playerOne.connected;
		// Steps single frames rather than calling wait(), so the tap lands on the first frame the
		// swinger moves left beyond x -1. The 400-frame cap stops a missed swing from hanging the
		// test, and in that case the tap is still sent.
		for (int i = 0; i < 400 && !(swinger._rigidbody.velocity.x < 0 && swinger.transform.position.x < -1f); i++) {
			EngineHost.frame();
		}
		run("tap");
		// Polls in 0.1 s steps for at most 100 × 0.1 = 10 s, well past the 3.5 s drop. The assert
		// below turns a timeout into a failure.
		for (int i = 0; i < 100 && !shown("MainMenu/ResultPanel"); i++) {
			wait(0.1f);
		}
		Assert.True(shown("MainMenu/ResultPanel"));
	}
}

/// <summary>
/// Lists System.IDisposable again so the interface maps to the new Dispose below. With Play.Dispose
/// alone, clean() would never run after a test.
/// </summary>
public class MenuTests : PlayToResults, System.IDisposable {
	const string pause = "MainMenu/PausePanel/", results = "MainMenu/ResultPanel/ContentLayout/";

	public MenuTests() {
		// Runs after the base constructor has already loaded the scene. The log is emptied
		// afterwards so each test sees only its own lines, not those of the load or of clean().
		clean();
		log.Clear();
	}

	public new void Dispose() {
		// clean() runs before base.Dispose, so a login or a best score is reset even when
		// base.Dispose's assert on engine exceptions throws.
		clean();
		base.Dispose();
	}

	// State that outlives a scene in this process (a fresh PlayerPrefs folder does not clear it).
	static void clean() {
		SocialDecorator.instance.scoreTop = 0;
		GameStateManager.HighScore = 0;
		GameStateManager.username = null;
		if (FB.IsLoggedIn) {
			FB.LogOut();
		}
		// The recorded Android calls are static; emptying them keeps the share test's Contains
		// checks to its own calls.
		AndroidJavaObject.calls.Clear();
	}

	PausePanel pausePanel { get { return game.mainMenu.pausePanel; } }

	// Starts the game again on the same data folder, as a new process does: what lives only in memory is gone
	// and the stand-ins read their files again.
	void restart() {
		// With the data folder pointed at an empty subfolder, FB reports no login. The folder is
		// restored before the reload, so any login seen after restart() is one read back from this
		// folder's files.
		string data = EngineHost.persistentDataPath;
		EngineHost.persistentDataPath = Path.Combine(data, "elsewhere");
		Assert.False(FB.IsLoggedIn);
		EngineHost.persistentDataPath = data;
		// Zeroes the same statics as clean() but does not log out of FB, because the login has to
		// survive as saved data.
		SocialDecorator.instance.scoreTop = 0;
		GameStateManager.HighScore = 0;
		GameStateManager.username = null;
		EngineHost.reset();
		// Uses the same seed 1 as Play's constructor, so the new run gets the same layout and
		// fallToResults again lands on fire platform #1.
		UnityEngine.Random.InitState(1);
		EngineHost.loadScene(0);
		EngineHost.frame();
	}

	/// <summary>
	/// Each toggle shows exactly one of its two buttons, and the assert fails if both or neither
	/// are active. A true result means the Enabled button is the one shown.
	/// </summary>
	bool on(string toggle) {
		Assert.NotEqual(shown(pause + toggle + "/EnabledButton"), shown(pause + toggle + "/DisabledButton"));
		return shown(pause + toggle + "/EnabledButton");
	}

	[Fact]
	public void pauseStopsTheWorldAndTheSettingsApplyAndPersist() {
		press("MainMenu/StartPanel/Buttons/StartGameButton");
		press("MainMenu/BoostBar/PauseButton");
		Assert.True(shown("MainMenu/PausePanel"));
		Assert.Equal(0f, Time.timeScale);
		Transform swinger = game.playerOne.connected.transform;
		Vector3 at = swinger.position;
		// With timeScale at 0, a tap followed by a one-second wait neither moves the swinger nor
		// changes its Flop state.
		run("tap");
		wait(1f);
		Assert.Equal(at, swinger.position);
		Assert.Equal(PlayerController.State.Flop, game.playerOne.connected.state);
		Assert.Same(pausePanel.soundAndMusic, AudioMixerSnapshot.active);
		// Each press hits whichever of the Enabled or Disabled buttons is shown, flipping that
		// toggle. Music off gives soundOnly, then sound off gives silence, music on gives
		// musicOnly, and music off again leaves both toggles off.
		press(pause + "Settings_1/MusicToggle/EnabledButton");
		Assert.Same(pausePanel.soundOnly, AudioMixerSnapshot.active);
		press(pause + "Settings_1/SoundToggle/EnabledButton");
		Assert.Same(pausePanel.silence, AudioMixerSnapshot.active);
		press(pause + "Settings_1/MusicToggle/DisabledButton");
		Assert.Same(pausePanel.musicOnly, AudioMixerSnapshot.active);
		press(pause + "Settings_1/MusicToggle/EnabledButton");
		Assert.False(on("Settings_1/MusicToggle") || on("Settings_1/SoundToggle"));
		// Quality level 1 while effects are on, 0 once FxToggle is switched off.
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		press(pause + "Settings_2/FxToggle/EnabledButton");
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		press(pause + "Settings_2/AdsToggle/EnabledButton");
		Assert.False(on("Settings_2/AdsToggle") || on("Settings_2/FxToggle"));
		press(pause + "Settings_2/AboutButton");
		Assert.True(shown("MainMenu/AboutPanel"));
		press("MainMenu/AboutPanel/CloseButton");
		Assert.False(shown("MainMenu/AboutPanel"));
		Assert.True(shown("MainMenu/PausePanel"));
		Assert.Equal(at, swinger.position);
		press(pause + "OkButton");
		Assert.False(shown("MainMenu/PausePanel"));
		Assert.Equal(1f, Time.timeScale);
		Assert.NotEqual(at, swinger.position);
		// Escape pauses just as the pause button does: the position taken after the key stays put
		// over 0.5 s, and a second Escape resumes.
		run("key Escape");
		at = swinger.position;
		wait(0.5f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(at, swinger.position);
		run("key Escape");
		wait(0.5f);
		Assert.NotEqual(at, swinger.position);

		// The app starts again: the engine's own defaults, then the saved settings.
		AudioMixerSnapshot.active = null;
		QualitySettings.SetQualityLevel(1);
		EngineHost.loadScene(0);
		EngineHost.frame();
		// The snapshot and the quality level come from the saved settings, not from the null and 1
		// set just before the load.
		Assert.Same(pausePanel.silence, AudioMixerSnapshot.active);
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		press("MainMenu/StartPanel/Buttons/StartGameButton");
		press("MainMenu/InstrumentBar/PauseButton");
		Assert.False(on("Settings_1/MusicToggle") || on("Settings_1/SoundToggle") || on("Settings_2/AdsToggle") || on("Settings_2/FxToggle"));
	}

	[Fact]
	public void eachLanguageRelabelsTheOpenPanels() {
		fallToResults();
		press(results + "Actions/SettingsButton");
		Assert.True(shown("MainMenu/PausePanel"));
		// Button, pause_resume, result_share, result_score, instrument_top, language_label.
		string[][] languages = {
			new[] { "French", "Reprendre", "Partager", "Score", "Record : {0}", "Langue" },
			new[] { "German", "Weiter", "Teilen", "Punkte", "Rekord: {0}", "Sprache" },
			new[] { "Japanese", "再開", "シェア", "スコア", "ベスト: {0}", "言語" },
			new[] { "English", "Resume", "Share", "Score", "Best: {0}", "Language" },
			new[] { "Russian", "Продолжить", "Поделиться", "Счёт", "Рекорд: {0}", "Язык" },
			new[] { "Portuguese", "Continuar", "Partilhar", "Pontuação", "Recorde: {0}", "Idioma" },
			new[] { "Spanish", "Continuar", "Compartir", "Puntuación", "Récord: {0}", "Idioma" } };
		// Holds the previous row's word for the panel title, because the title is checked before a
		// new language is picked. The first check therefore expects the English word.
		string label = "Language";
		foreach (string[] l in languages) {
			press(pause + "Settings_2/LanguageButton");
			Assert.True(shown("MainMenu/LanguagePanel"));
			Assert.Equal(label, text("MainMenu/LanguagePanel/Text"));
			press("MainMenu/LanguagePanel/" + l[0] + "Button");
			Assert.False(shown("MainMenu/LanguagePanel"));
			Assert.Equal(l[1], text(pause + "OkButton/Text"));
			Assert.Equal(l[2], text(results + "Actions/ShareButton/Text"));
			Assert.Equal(l[3], text(results + "ResultPanel/Text"));
			// The best-score line is formatted from the instrument bar's own scoreTop, so only the
			// wording is under test, not the number.
			Assert.Equal(string.Format(l[4], game.mainMenu.instrumentBar.scoreTop), text("MainMenu/InstrumentBar/ScoreTop/Text"));
			label = l[5];
		}
		// Spanish is the last row picked; the title's text is still Spanish after a reload, so the
		// choice was saved.
		EngineHost.loadScene(0);
		EngineHost.frame();
		Assert.Equal("Toca para empezar", text("MainMenu/StartPanel/Text"));
	}

	[Fact]
	public void facebookFromThePauseLogsInPublishesLoadsScoresPostsABestAndLogsOut() {
		press("MainMenu/StartPanel/Buttons/StartGameButton");
		press("MainMenu/BoostBar/PauseButton");
		Assert.True(shown(pause + "Social/FacebookButton"));
		Assert.False(shown(pause + "Social/FacebookDisconnectButton"));
		press(pause + "Social/FacebookButton");
		Assert.True(FBLogin.isLoggedIn);
		Assert.False(shown(pause + "Social/FacebookButton"));
		Assert.True(shown(pause + "Social/FacebookDisconnectButton"));
		// At this point the press has advanced 0.7 s and the permission is still missing. Another
		// 0.5 s, 1.2 s in all, passes the one-second prompt on the pause panel, which is still
		// open at timeScale 0.
		Assert.False(FBLogin.HavePublishActions);
		wait(0.5f);
		Assert.True(FBLogin.HavePublishActions);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Player", GameStateManager.username);
		Assert.Contains("[Facebook] graph answered app/scores", log);
		press(pause + "OkButton");
		fallToResults();
		wait(0.1f);
		Assert.Contains("[Facebook] API POST /me/scores", log);
		Assert.Contains("[Facebook] graph answered me/scores", log);
		// The best of 1 is posted to me/scores because the publish permission was granted above.
		Assert.Equal(1, GameStateManager.HighScore);

		// The login outlives the process, and the next best is posted.
		restart();
		Assert.True(FBLogin.isLoggedIn);
		Assert.True(FBLogin.HavePublishActions);
		// Emptied so the me/scores answer checked below comes from the run after the restart.
		// restart() zeroed HighScore, so that run's 1 counts as a new best.
		log.Clear();
		fallToResults();
		wait(0.1f);
		Assert.Contains("[Facebook] graph answered me/scores", log);
		press(results + "Actions/SettingsButton");
		Assert.True(shown(pause + "Social/FacebookDisconnectButton"));
		press(pause + "Social/FacebookDisconnectButton");
		Assert.False(FBLogin.isLoggedIn);
		Assert.True(shown(pause + "Social/FacebookButton"));
		Assert.False(shown(pause + "Social/FacebookDisconnectButton"));
		// The logout is checked in the settings here and, after one more restart, in what is read
		// back from the folder.
		Assert.False(SettingManager.instance.isFBLoggedIn);
		restart();
		Assert.False(FBLogin.isLoggedIn);
	}

	// The publish prompt waits one second on the open pause panel; reopening the panel cancels it, and a best
	// made without the publish permission moves HighScore but posts nothing.
	[Fact]
	public void withoutThePublishPermissionNothingIsPosted() {
		press("MainMenu/StartPanel/Buttons/StartGameButton");
		press("MainMenu/BoostBar/PauseButton");
		press(pause + "Social/FacebookButton");
		// OK closes the panel 0.7 s after the login, before the one-second prompt fires, and the
		// panel is opened again at once. No publish request is logged over the next 2 s.
		press(pause + "OkButton");
		press("MainMenu/BoostBar/PauseButton");
		wait(2f);
		Assert.True(FBLogin.isLoggedIn);
		Assert.False(FBLogin.HavePublishActions);
		Assert.DoesNotContain(log, l => l.StartsWith("[Facebook] LogIn asking publish"));
		press(pause + "OkButton");
		fallToResults();
		wait(0.1f);
		// HighScore still moves to 1 even though no /me/scores call appears in the log.
		Assert.DoesNotContain(log, l => l.Contains("/me/scores"));
		Assert.Equal(1, GameStateManager.HighScore);
	}

	// The title's login asks the publish permission half a second later, loads the graph and starts the run;
	// the next title screen hides the button.
	[Fact]
	public void facebookFromTheTitleStartsTheRunAfterThePublishPrompt() {
		// A single title press logs in, waits for the publish prompt and starts the run. The
		// press's 0.7 s covers the half-second delay, so the permission is already granted.
		press("MainMenu/StartPanel/Buttons/FacebookButton");
		Assert.True(FBLogin.isLoggedIn);
		Assert.False(shown("MainMenu/StartPanel/Buttons/FacebookButton"));
		Assert.True(FBLogin.HavePublishActions);
		Assert.Equal("Player", GameStateManager.username);
		Assert.False(shown("MainMenu/StartPanel"));
		Assert.True(shown("MainMenu/InstrumentBar"));
		EngineHost.loadScene(0);
		EngineHost.frame();
		Assert.True(shown("MainMenu/StartPanel"));
		Assert.False(shown("MainMenu/StartPanel/Buttons/FacebookButton"));
	}

	[Fact]
	public void sharingWritesThePictureAndSendsTheAndroidIntent() {
		fallToResults();
		press(results + "Actions/ShareButton");
		Assert.True(shown("MainMenu/SharePanel/Icon_1"));
		Assert.Equal("Share", text("MainMenu/SharePanel/ShareButton/Text"));
		Texture2D picture = find("MainMenu/SharePanel/Icon_1/RawImageBevel/RawImage").GetComponent<RawImage>().texture as Texture2D;
		Assert.NotNull(picture);
		Assert.Equal(800, picture.width);
		// The score of 1 from the seeded fall appears as "1 platforms".
		string message = "I climbed 1 platforms! Can you beat me?\nwww.jaldator.com/games/upandrise";
		Assert.Equal(message, find("MainMenu/SharePanel/Icon_1").GetComponent<ShareItemRenderer>().shareText);
		press("MainMenu/SharePanel/ShareButton");
		string file = Path.Combine(Application.persistentDataPath, "ShareScreenShot.png");
		// The saved screenshot must start with the first four bytes of the PNG signature.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file)[0..4]);
		Assert.Contains("android.content.Intent.putExtra(\"android.content.Intent.EXTRA_TEXT\", \"" + message + "\")", AndroidJavaObject.calls);
		Assert.Contains("android.content.Intent.putExtra(\"android.content.Intent.EXTRA_STREAM\", android.net.Uri.parse(\"file://" + file + "\"))", AndroidJavaObject.calls);
		Assert.Contains(AndroidJavaObject.calls, c => c.StartsWith("com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent.createChooser("));
		press("MainMenu/SharePanel/CloseButton");
		Assert.False(shown("MainMenu/SharePanel"));
		Assert.True(shown("MainMenu/ResultPanel"));
	}

	[Fact]
	public void leaderboardShowsTheReportedBestOrSignsIn() {
		fallToResults();
		// The best of 1 is reported to the score board when the results open, while the platform
		// is signed in.
		Assert.Contains("[PlayGames] ReportScore 1 on " + SocialDecorator.scoreleaderboard, log);
		press(results + "Actions/LeaderboardButton");
		Assert.Contains("[PlayGames] ShowLeaderboardUI " + SocialDecorator.scoreleaderboard, log);
		// Signed out (a platform nobody signed in to): the button signs in and shows nothing; the next press shows the board.
		Social.Active = new PlayGamesPlatform();
		// Emptied so that the ShowLeaderboardUI absence check below looks only at this press.
		log.Clear();
		press(results + "Actions/LeaderboardButton");
		Assert.Contains("[PlayGames] Authenticate: signed in as Player", log);
		Assert.DoesNotContain(log, l => l.StartsWith("[PlayGames] ShowLeaderboardUI"));
		Assert.True(Social.localUser.authenticated);
		press(results + "Actions/LeaderboardButton");
		Assert.Contains("[PlayGames] ShowLeaderboardUI " + SocialDecorator.scoreleaderboard, log);
	}
}
}
