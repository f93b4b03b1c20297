/*
 * Plays seeded runs of the game through the Play base class. begin reseeds Random and reloads
 * scene 0, so a seed always gives the same layout. tapAt times a tap by the swinging player's
 * angle and returns the platform it lands on, and fall taps low until the results open. The tests
 * check the live platforms (climb sorts them by index), the SettingManager and SocialDecorator
 * singletons, the analytics events and the captured log. begin does not reset SettingManager, so
 * fall counts and booster counts carry over between runs within one test.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using branoren;

namespace doodleRope.Tests {

// The climb, the platform kinds, the game over with its best, the restart and the boosters' ranges.
// The layouts come from seeds found with the example (`--seed N`), replayed here the same way.
public class ClimbTests : Play {
	const string Start = "MainMenu/StartPanel/Buttons/StartGameButton";
	const string Results = "MainMenu/ResultPanel";

	// Starts the program again with another layout, as `--seed N` does. The best score lives in
	// memory too (a singleton); a new process starts from 0 and loads the saved one.
	void begin(int seed) {
		SocialDecorator.instance.scoreTop = 0;
		// The seed is set before the load and its first frame, so whatever the new scene draws
		// from Random follows it.
		UnityEngine.Random.InitState(seed);
		EngineHost.loadScene(0);
		EngineHost.frame();
		press(Start);
	}

	/// <summary>
	/// Gives playerOne if it stands, else its partner without checking the partner's state, so it
	/// is only read after a landing.
	/// </summary>
	static PlayerController standing {
		get { PlayerController one = game.playerOne; return one.state == PlayerController.State.Stand ? one : one.connected; }
	}

	/// <summary>
	/// Angle of the swinging player around its partner, in degrees: 0 straight below, positive on
	/// the +x side, 180 straight above. For d = (1, -1) it is atan2(1, 1) = 45, and for d = (-1,
	/// -1) it is -45.
	/// </summary>
	static float angle(PlayerController swing) {
		Vector3 d = swing.transform.position - swing.connected.transform.position;
		return (float)System.Math.Atan2(d.x, -d.y) * Mathf.Rad2Deg;
	}

	// Waits (up to 4 s) until the swinging player passes `at` degrees from straight down, moving
	// outwards, taps, and waits (up to 5 s) for a landing or the results. Returns the platform index landed on, or -1.
	int tapAt(float at) {
		// The swinging one is playerOne when it is in Flop, otherwise its partner.
		PlayerController swing = game.playerOne.state == PlayerController.State.Flop ? game.playerOne : game.playerOne.connected;
		// For at = -70 the wait ends once the angle is below -70 with velocity.x negative. For at
		// = 5 it ends once the angle is above 5 while moving +x. With at = 0, velocity.x * at is
		// never positive, so the tap comes after the full 240 frames.
		for (int i = 0; i < 240 && !(angle(swing) * Mathf.Sign(at) > Mathf.Abs(at) && swing._rigidbody.velocity.x * at > 0f); i++) {
			EngineHost.frame();
		}
		// The command answers an empty string when the tap is taken.
		Assert.Equal("", run("tap"));
		for (int i = 0; i < 300 && swing.state != PlayerController.State.Stand && swing.connected.state != PlayerController.State.Stand && !shown(Results); i++) {
			EngineHost.frame();
		}
		// Only the swinging player's own landing counts: if the partner stands, or the results
		// opened, the answer is -1.
		return swing.state == PlayerController.State.Stand ? swing.platformIndex : -1;
	}

	// Taps at the swing's height on the side given for each jump of seed 8's climb (found with the example).
	static readonly float[] Climb8 = { -70f, 50f, 70f, -70f, 70f, -70f, 64f, 70f, -70f };

	// Taps at the bottom of the swing until the pair falls out of view and the results open.
	void fall() {
		// Each try taps just past the bottom while moving +x. A landing on the way only starts
		// another try, and six tries bound the loop.
		for (int i = 0; i < 6 && !shown(Results); i++) {
			tapAt(5f);
		}
		Assert.True(shown(Results));
	}

	/// <summary>
	/// Objects not in the scene are not found, so the list is the platforms in play, and [0] is the
	/// lowest of them.
	/// </summary>
	static List<PlatformController> climb() {
		List<PlatformController> list = new List<PlatformController>();
		foreach (Object o in Object.FindObjectsOfType(typeof(PlatformController))) {
			list.Add((PlatformController)o);
		}
		list.Sort((a, b) => a.index.CompareTo(b.index));
		return list;
	}

	/// <summary>
	/// Matches by substring, so "ReportScore 1" also counts a line holding "ReportScore 12".
	/// </summary>
	static int count(List<string> lines, string part) {
		return lines.FindAll(line => line.Contains(part)).Count;
	}

	[Fact]
	public void tapsClimbScoreFollowCollectRecycleThenFallOpensResultsOnce() {
		// Seed 8 with the Climb8 taps lands on platforms 1 to 9 in turn.
		begin(8);
		Assert.Equal("0", text("MainMenu/InstrumentBar/Score/Text"));
		float camera = game.cameraContainer.position.y;
		for (int n = 1; n <= 9; n++) {
			PlatformController next = standing.platform.GetComponent<PlatformController>().nextPlatform;
			// Whether the next platform's coin is still active decides the coin gain expected for
			// this jump.
			bool coin = next.transform.FindChild("Coin") != null && next.transform.FindChild("Coin").gameObject.activeSelf;
			int coins = SettingManager.instance.coins;
			Assert.Equal(n, tapAt(Climb8[n - 1]));
			Assert.Same(next.transform, standing.platform);
			Assert.Equal(n, SocialDecorator.instance.score);
			Assert.Equal(coins + (coin ? 1 : 0), SettingManager.instance.coins);
			// The bar's texts are read one frame after the landing.
			EngineHost.frame();
			Assert.Equal("" + n, text("MainMenu/InstrumentBar/Score/Text"));
			Assert.Equal("" + SettingManager.instance.coins, text("MainMenu/InstrumentBar/Coins/Text"));
			Assert.True(game.cameraContainer.position.y > camera + 1f);
			camera = game.cameraContainer.position.y;
			List<PlatformController> platforms = climb();
			// Ten platforms stay live throughout, with consecutive indices, each linked to the
			// next and the top one to null.
			Assert.Equal(10, platforms.Count);
			for (int i = 0; i < 10; i++) {
				Assert.Equal(platforms[0].index + i, platforms[i].index);
				Assert.Same(i < 9 ? platforms[i + 1] : null, platforms[i].nextPlatform);
			}
		}
		// Seed 8 has active coins on two of the nine platforms reached.
		Assert.Equal(2, SettingManager.instance.coins);
		// The camera settles 2 above the standing player.
		wait(3f);
		Vector3 target = standing.transform.position + Vector3.up * 2f;
		Assert.True(Vector3.Distance(target, game.cameraContainer.position) < 0.3f, target + " " + game.cameraContainer.position);
		// By now at least platforms 0 to 2 have left the scene.
		Assert.True(climb()[0].index >= 3);
		Assert.False(SettingManager.instance.isTutorialInput);
		Assert.False(shown("MainMenu/TutorialPanel"));

		fall();
		wait(3f);
		// The fall taps may land once more before the pair leaves the view.
		long score = SocialDecorator.instance.score;
		Assert.True(score >= 9);
		// The game over reaches analytics once and the leaderboard once.
		Assert.Equal(1, count(GameAnalyticsSDK.GameAnalytics.events, "Progression:Complete"));
		Assert.Equal(1, count(GameAnalyticsSDK.GameAnalytics.events, "Progression:Complete:Main:" + score));
		Assert.Equal(1, count(log, "ReportScore " + score));
		Assert.True(shown(Results + "/ContentLayout/ResultPanel"));
		// The best was 0 before this run, so the plain result panel opens rather than the new-best
		// one, and its best text reads the old 0.
		Assert.False(shown(Results + "/ContentLayout/ResultTopPanel"));
		Assert.Equal("" + score, text(Results + "/ContentLayout/ResultPanel/ScoreText"));
		Assert.Equal("0", text(Results + "/ContentLayout/ResultPanel/ScoreTopText"));
	}

	// The platform one jump from the start lands on (seed's platform #1), stood on by player two.
	PlatformController landOn(int seed, float at) {
		begin(seed);
		Assert.Equal(1, tapAt(at));
		return standing.platform.GetComponent<PlatformController>();
	}

	[Fact]
	public void fireDropsAfterThreeAndAHalfSecondsSandCrumblesAndRespawnsIceCountsALeaveGrassIsHarmless() {
		// platformFallCount is not reset by begin, so the expected count goes 1, 2, 3 through the
		// platforms below.
		SettingManager s = SettingManager.instance;
		PlatformController fire = landOn(1, 70f);
		Assert.IsType<PlatformFireController>(fire);
		PlayerController player = standing;
		// 3.3 s and 3.6 s after the landing bracket the fire's drop: once it happens, both players
		// fly and the platform no longer holds a player.
		wait(3.3f);
		Assert.Equal(PlayerController.State.Stand, player.state);
		Assert.Equal(0, s.platformFallCount);
		wait(0.3f);
		Assert.Equal(PlayerController.State.Fly, player.state);
		Assert.Equal(PlayerController.State.Fly, player.connected.state);
		Assert.Null(fire.player);
		Assert.Equal(1, s.platformFallCount);

		PlatformController sand = landOn(2, 70f);
		Assert.IsType<PlatformSandController>(sand);
		player = standing;
		Transform[] pieces = { sand.transform.FindChild("SandPlat-1"), sand.transform.FindChild("SandPlat-2"), sand.transform.FindChild("SandPlat-3") };
		// Times after the landing on sand: the first piece is still up at 1.4 s and down by 1.7 s,
		// and the second is down by 3.2 s. The player drops by 4.7 s with the collider off, and
		// everything is restored by 5.7 s.
		wait(1.4f);
		Assert.Equal(0f, pieces[0].localPosition.y);
		wait(0.3f);
		Assert.True(pieces[0].localPosition.y < 0f);
		Assert.Equal(0f, pieces[1].localPosition.y);
		wait(1.5f);
		Assert.True(pieces[1].localPosition.y < 0f);
		Assert.Equal(PlayerController.State.Stand, player.state);
		wait(1.5f);
		Assert.Equal(PlayerController.State.Fly, player.state);
		Assert.False(sand.GetComponent<Collider2D>().enabled);
		Assert.Equal(2, s.platformFallCount);
		wait(1f);
		Assert.True(sand.GetComponent<Collider2D>().enabled);
		foreach (Transform piece in pieces) {
			Assert.Equal(0f, piece.localPosition.y);
			Assert.Equal(1f, piece.localScale.x);
		}

		// Ice slides the standing player with its partner's swing until it slides off.
		PlatformController ice = landOn(15, -50f);
		Assert.IsType<PlatformIceController>(ice);
		player = standing;
		float x = player.transform.position.x;
		wait(1f);
		Assert.Equal(PlayerController.State.Stand, player.state);
		// Moving more than 0.5 in x while still standing shows the slide.
		Assert.True(Mathf.Abs(player.transform.position.x - x) > 0.5f);
		wait(4f);
		Assert.Equal(PlayerController.State.Fly, player.state);
		Assert.Null(ice.player);
		Assert.Equal(3, s.platformFallCount);

		// A harmless ice does not slide.
		s.refillBoostCount("Passability", 1);
		begin(15);
		// The booster is pressed before the first tap, so #1 is already harmless when it is landed
		// on; landOn would tap at once.
		press("MainMenu/BoostBar/Boosts/PassabilityBoostIcon");
		Assert.Equal(1, tapAt(-50f));
		player = standing;
		x = player.transform.position.x;
		wait(5f);
		Assert.Equal(PlayerController.State.Stand, player.state);
		Assert.True(Mathf.Abs(player.transform.position.x - x) < 0.05f);
		Assert.Equal(3, s.platformFallCount);

		PlatformController grass = landOn(8, 70f);
		Assert.IsType<PlatformGrassController>(grass);
		// Grass is harmless with no booster, and its PlatformSafe child is shown.
		Assert.True(grass.isHarmless);
		player = standing;
		wait(6f);
		Assert.Equal(PlayerController.State.Stand, player.state);
		Assert.Same(grass.transform, player.platform);
		Assert.True(grass.transform.FindChild("PlatformSafe").gameObject.activeSelf);
		Assert.Equal(3, s.platformFallCount);
	}

	[Fact]
	public void aNewBestCountsUpIsSavedAndReported() {
		begin(8);
		Assert.Equal(1, tapAt(70f));
		fall();
		long best = SocialDecorator.instance.score;
		Assert.True(best >= 1);
		Assert.True(shown(Results + "/ContentLayout/ResultPanel"));
		// The first run sets the best up from 0, and it is reported once on the score leaderboard.
		Assert.Equal(1, count(log, "ReportScore " + best + " on " + SocialDecorator.scoreleaderboard));
		Assert.Equal(best, PlayerPrefs.GetInt("score_top"));

		// A new start loads the saved best.
		begin(8);
		// begin zeroed scoreTop in memory, so this text comes from the saved score_top.
		Assert.Equal("Best: " + best, text("MainMenu/InstrumentBar/ScoreTop/Text"));
		for (int n = 1; n <= 5; n++) {
			Assert.Equal(n, tapAt(Climb8[n - 1]));
		}
		fall();
		long score = SocialDecorator.instance.score;
		string top = Results + "/ContentLayout/ResultTopPanel/";
		Assert.True(shown(top));
		Assert.False(shown(Results + "/ContentLayout/ResultPanel"));
		Assert.Equal("New best!", text(top + "Text"));
		Assert.Equal("" + best, text(top + "ScoreText"));
		// The new best counts up from the old one: after 1/12 s it is strictly between them, and
		// after (score - best) / 12 s more it equals score. With best 1 and score 6, it shows 2 to
		// 5 at 1/12 s and 6 at 0.5 s.
		wait(1f / 12f);
		int shownScore = int.Parse(text(top + "ScoreText"));
		Assert.True(shownScore > best && shownScore < score);
		wait((score - best) / 12f);
		Assert.Equal("" + score, text(top + "ScoreText"));
		Assert.Equal(score, SocialDecorator.instance.scoreTop);
		Assert.Equal("Best: " + score, text("MainMenu/InstrumentBar/ScoreTop/Text"));
		Assert.Equal(score, PlayerPrefs.GetInt("score_top"));
		Assert.Equal(1, count(log, "ReportScore " + score));
		// The prefs file holds each key, a tab and its value on one line.
		Assert.Contains("score_top\t" + score + "\n", File.ReadAllText(Path.Combine(EngineHost.persistentDataPath, "PlayerPrefs.txt")));

		begin(8);
		Assert.Equal("Best: " + score, text("MainMenu/InstrumentBar/ScoreTop/Text"));
	}

	[Fact]
	public void restartFadesThenLoadsSceneZeroAgain() {
		begin(8);
		fall();
		DoodleRope before = game;
		// Uses run rather than press, so no time passes before the overlay check.
		Assert.Equal("", run("press " + Results + "/ContentLayout/Controls/StartGameButton"));
		Assert.True(ScreenOverlay.instance.objectEnabled);
		// The restart waits for the fade. At 0.4 s the old game and its results are still there;
		// by 0.6 s scene 0 has loaded a new DoodleRope.
		wait(0.4f);
		Assert.Same(before, game);
		Assert.True(shown(Results));
		wait(0.2f);
		Assert.NotSame(before, game);
		Assert.Equal(0, EngineHost.scene);
		// The reload leaves no overlay and starts the new game unpaused on the title panel.
		Assert.False(ScreenOverlay.instance.objectEnabled);
		Assert.False(game.pauseGame);
		Assert.True(shown("MainMenu/StartPanel"));
		Assert.False(shown(Results));
		Assert.Equal(PlayerController.State.Stand, game.playerOne.state);
		press(Start);
		Assert.Equal(0, SocialDecorator.instance.score);
		Assert.True(shown("MainMenu/InstrumentBar"));
	}

	/// <summary>
	/// For each live platform, it must be harmless exactly in [from, to) or on grass, and 1.5 wide
	/// in the range but under 1.25 outside it. assertBoosted(1, 11) covers the ten platforms 1 to
	/// 10.
	/// </summary>
	static void assertBoosted(int from, int to) {
		foreach (PlatformController p in climb()) {
			bool inRange = p.index >= from && p.index < to;
			Assert.Equal(inRange || p is PlatformGrassController, p.isHarmless);
			Assert.True(inRange ? p.width == 1.5f : p.width < 1.25f);
		}
	}

	[Fact]
	public void boostersMakeExactlyTenPlatformsFromTheCurrentOneHarmlessAndWide() {
		SettingManager.instance.refillBoostCount("Passability", 1);
		SettingManager.instance.refillBoostCount("Size", 1);
		begin(8);
		Assert.Equal(1, tapAt(Climb8[0]));
		// Pressed while standing on #1, so the range starts there.
		press("MainMenu/BoostBar/Boosts/PassabilityBoostIcon");
		Assert.Equal(0, SettingManager.instance.getBoostCount("Passability"));
		foreach (PlatformController p in climb()) {
			// Passability alone makes the platforms from #1 harmless but leaves every width under
			// 1.25.
			Assert.Equal(p.index >= 1 || p is PlatformGrassController, p.isHarmless);
			Assert.True(p.width < 1.25f);
		}
		press("MainMenu/BoostBar/Boosts/SizeBoostIcon");
		Assert.Equal(0, SettingManager.instance.getBoostCount("Size"));
		assertBoosted(1, 11);
		// Platforms made later in the range are boosted too, the ones after it are not.
		for (int n = 2; n <= 6; n++) {
			Assert.Equal(n, tapAt(Climb8[n - 1]));
		}
		// The top live platform is now at least #11, so the check sees platforms on both sides of
		// the range's end.
		Assert.True(climb()[9].index >= 11);
		assertBoosted(1, 11);
	}
}
}
