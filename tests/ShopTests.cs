using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using UnityEngine.UI;
using Xunit;

namespace doodleRope.Tests {

// The shops around a run: continues (coins, rewarded video), boosters, the bank, the market, the wheel.
public class ShopTests : Play {
	const string menu = "MainMenu/", results = menu + "ResultPanel", controls = results + "/ContentLayout/Controls/",
		actions = results + "/ContentLayout/Actions/", bar = menu + "BoostBar/Boosts/", bank = menu + "BankPanel",
		boosts = menu + "BoostPanel/", wheel = menu + "FortuneWheelPanel/", market = menu + "MarketPanel/ContentLayout/";
	static SettingManager s { get { return SettingManager.instance; } }

	// Starts a run if the title is up, then taps at varied moments of the swing until the pair misses and falls
	// out of view: the results open. A landing (on the seeded layout, often the fire platform #1) just tries again.
	void fall() {
		if (shown(menu + "StartPanel")) press(menu + "StartPanel/Buttons/StartGameButton");
		for (int tap = 0; !shown(results); tap++) {
			Assert.True(tap < 30, "the pair never fell");
			jump(0.3f + tap % 5 * 0.25f);
		}
	}

	// Taps after the given time, then waits for a landing or the results.
	void jump(float after) {
		wait(after);
		run("tap");
		for (int i = 0; i < 50 && !shown(results) && stand == null; i++) wait(0.1f);
	}

	// Taps until a player stands on a platform above the last one.
	int climb() {
		int from = stand.platformIndex;
		for (int tap = 0; stand == null || stand.platformIndex <= from; tap++) {
			Assert.True(tap < 30 && !shown(results), "no landing above #" + from);
			jump(tap % 5 * 0.2f);
		}
		return stand.platformIndex;
	}

	static PlayerController stand {
		get {
			PlayerController one = game.playerOne;
			return one.state == PlayerController.State.Stand ? one : one.connected.state == PlayerController.State.Stand ? one.connected : null;
		}
	}

	static bool enabled(string path) { return find(path).GetComponent<Button>().interactable; }

	void until(Func<bool> done, float seconds) {
		for (float t = 0; t < seconds && !done(); t += 0.1f) wait(0.1f);
	}

	[Fact]
	public void continuesCost25Then50Then100AndTheThirdGrantsAPassability() {
		s.coins = 300;
		int[] prices = { 25, 50, 100 };
		for (int k = 0; k < 3; k++) {
			fall();
			for (int b = 0; b < 3; b++) Assert.Equal(b == k, shown(controls + "Continue_" + (b + 1) + "_Button"));
			int coins = s.coins;
			press(controls + "Continue_" + (k + 1) + "_Button");
			Assert.False(shown(results));
			Assert.NotNull(stand);
			Assert.Equal(coins - prices[k], s.coins);
			Assert.Equal("" + s.coins, text(menu + "InstrumentBar/Coins/Text"));
			Assert.Contains("Resource:Sink:Coins:" + prices[k] + ":Continue:Continue", GameAnalytics.events);
			Assert.Equal(k == 2 ? 1 : 0, s.getBoostCount("Passability"));
		}
		Assert.Equal("1", text(bar + "PassabilityBoostIcon/BadgeIcon/Text"));
		fall();
		for (int b = 1; b <= 3; b++) Assert.False(shown(controls + "Continue_" + b + "_Button"));
		Assert.False(shown(controls + "ContinueRewardedButton"));
		Assert.True(shown(controls + "StartGameButton"));
		Assert.Equal(125, s.coins);
	}

	// With the price exactly (25 of 25) the bank opens; Back returns to the results. The store declines, then
	// (switched to paid) sells the pack: the thanks panel shows the balance, OK returns, and the continue is paid.
	[Fact]
	public void tooFewCoinsForAContinueGoToTheBankAndBack() {
		s.coins = 25;
		fall();
		press(controls + "Continue_1_Button");
		Assert.False(shown(results));
		Assert.True(shown(bank));
		for (int i = 1; i <= 4; i++) Assert.True(shown(bank + "/Items/Item_" + i));
		press(bank + "/BackButton");
		Assert.True(shown(results));
		Assert.True(shown(controls + "Continue_1_Button"));
		press(controls + "Continue_1_Button");
		press(bank + "/Items/Item_1");
		Assert.True(shown(bank));
		Assert.Equal(25, s.coins);
		Assert.Contains("[IAP] purchase failed: PaymentDeclined", log);
		UnityEngine.Purchasing.StandardPurchasingModule.paid = true;
		press(bank + "/Items/Item_2");
		Assert.False(shown(bank));
		Assert.Equal(525, s.coins);
		Assert.Equal("525", text(menu + "BankGratitudePanel/Coins/Text"));
		Assert.Equal("500", text(menu + "BankGratitudePanel/CoinsText/Text"));
		Assert.Contains("Business:USD:199:coinPack:coins_500:bank:local-signature", GameAnalytics.events);
		press(menu + "BankGratitudePanel/OkButton");
		Assert.True(shown(results));
		press(controls + "Continue_1_Button");
		Assert.Equal(500, s.coins);
		Assert.NotNull(stand);
	}

	// Fyber's video continues; with no Fyber fill Supersonic's does; a video closed early restores the results.
	// Supersonic starts once a process (AdsDecorator), so no other test may run out of Fyber fill before this one.
	[Fact]
	public void rewardedVideoContinuesByFyberThenSupersonicAndNoRewardRestoresTheResults() {
		fall();
		run("press " + controls + "ContinueRewardedButton");
		Assert.True(shown(controls + "ContinueWait"));
		Assert.False(shown(controls + "ContinueRewardedButton"));
		until(() => stand != null, 3);
		Assert.False(shown(results));
		Assert.Contains("[Fyber] AdFinished AdResult(REWARDED_VIDEO, OK, CLOSE_FINISHED)", log);
		fall();
		Assert.True(shown(controls + "Continue_2_Button"));
		FyberPlugin.Fyber.fill = false;
		press(controls + "ContinueRewardedButton");
		until(() => stand != null, 3);
		Assert.False(shown(results));
		Assert.Contains("[Supersonic] onRewardedVideoAdRewardedEvent Coins 1", log);
		fall();
		Assert.True(shown(controls + "Continue_3_Button"));
		FyberPlugin.Fyber.fill = true;
		FyberPlugin.Fyber.watched = false;
		try {
			press(controls + "ContinueRewardedButton");
			until(() => shown(results), 3);
		} finally {
			FyberPlugin.Fyber.watched = true;
		}
		Assert.Contains("[Fyber] AdFinished AdResult(REWARDED_VIDEO, OK, CLOSE_ABORTED)", log);
		Assert.True(shown(results));
		Assert.Null(stand);
		Assert.True(shown(controls + "Continue_3_Button"));
		Assert.True(shown(controls + "ContinueRewardedButton"));
		Assert.False(shown(controls + "ContinueWait"));
	}

	// A booster covers the current platform and the nine after it; its button stays locked while its effect
	// holds (here on the fire platform #1, which no longer drops its player).
	[Fact]
	public void boostersSpendOnTheCurrentRangeAndLockWhileInEffect() {
		s.refillBoostCount("Passability", 2);
		s.refillBoostCount("Size", 2);
		press(menu + "StartPanel/Buttons/StartGameButton");
		Assert.Equal("2", text(bar + "PassabilityBoostIcon/BadgeIcon/Text"));
		Assert.Equal("2", text(bar + "SizeBoostIcon/BadgeIcon/Text"));
		press(bar + "PassabilityBoostIcon");
		press(bar + "SizeBoostIcon");
		Assert.Equal(1, s.getBoostCount("Passability"));
		Assert.Equal("1", text(bar + "SizeBoostIcon/BadgeIcon/Text"));
		Assert.False(enabled(bar + "PassabilityBoostIcon"));
		Assert.Equal(bar + "SizeBoostIcon is disabled", run("press " + bar + "SizeBoostIcon"));
		Assert.Equal(1, s.getBoostCount("Size"));
		UnityEngine.Object[] platforms = UnityEngine.Object.FindObjectsOfType(typeof(PlatformController));
		Assert.Equal(10, platforms.Length);
		foreach (PlatformController p in platforms) {
			Assert.True(p.isHarmless && p.width >= 1.25f, "#" + p.index);
		}
		Assert.Equal(1, climb());
		Assert.IsType<PlatformFireController>(stand.platform.GetComponent<PlatformController>());
		wait(5);
		Assert.Equal(1, stand.platformIndex);
		Assert.False(enabled(bar + "PassabilityBoostIcon"));
		Assert.False(enabled(bar + "SizeBoostIcon"));
		// The top platform has no next one to be harmless or wide with it: both unlock.
		PlatformController top = Array.Find(platforms, p => ((PlatformController)p).nextPlatform == null) as PlatformController;
		game.mainMenu.boostBar.updateBoosters(top);
		Assert.True(enabled(bar + "PassabilityBoostIcon") && enabled(bar + "SizeBoostIcon"));
	}

	// Two falls were saved; the fire platform drops the pair a third time and the next landing shows the slides.
	[Fact]
	public void theBoosterTutorialOpensAfterThreeFalls() {
		s.platformFallCount = 2;
		press(menu + "StartPanel/Buttons/StartGameButton");
		Assert.Equal(1, climb());
		const string slide = menu + "TutorialPanel/BoosterState";
		Assert.False(shown(slide));
		until(() => s.platformFallCount == 3 && stand != null, 6);
		Assert.Equal(0, stand.platformIndex);
		Assert.True(shown(slide));
		Assert.Equal("Magic Boots", text(slide + "/NameText"));
		press(slide + "/OkButton");
		Assert.Equal("Wide Platforms", text(slide + "/NameText"));
		Assert.False(s.isTutorialBooster);
		press(slide + "/OkButton");
		Assert.False(shown(menu + "TutorialPanel"));
	}

	// An empty booster opens the shop and pauses; a pack too dear goes to the bank and back; the exact price is enough.
	[Fact]
	public void theBoosterShopSellsPacksForCoinsOrSendsToTheBank() {
		s.coins = 35;
		press(menu + "StartPanel/Buttons/StartGameButton");
		press(bar + "SizeBoostIcon");
		Assert.True(game.pauseGame);
		Assert.True(shown(boosts + "SizeItems"));
		Assert.False(shown(boosts + "PassabilityItems"));
		string[] packs = { "1 10", "3 25", "10 50" };
		for (int i = 0; i < 3; i++) {
			string item = boosts + "SizeItems/Item_" + (i + 1);
			Assert.Equal(packs[i], text(item + "/BadgeIcon/Text") + " " + text(item + "/CoinsText/Text"));
		}
		press(boosts + "SizeItems/Item_3");
		Assert.True(shown(bank));
		Assert.Equal(35, s.coins);
		press(bank + "/BackButton");
		Assert.True(shown(boosts + "SizeItems"));
		press(boosts + "SizeItems/Item_2");
		Assert.Equal(10, s.coins);
		Assert.Equal(3, s.getBoostCount("Size"));
		Assert.Equal("3", text(menu + "BoostGratitudePanel/Items/SizeItem/BadgeIcon/Text"));
		Assert.Equal("3", text(bar + "SizeBoostIcon/BadgeIcon/Text"));
		Assert.True(game.pauseGame);
		press(menu + "BoostGratitudePanel/OkButton");
		Assert.False(game.pauseGame);
		press(bar + "PassabilityBoostIcon");
		press(boosts + "PassabilityItems/Item_1");
		Assert.Equal(0, s.coins);
		Assert.Equal(1, s.getBoostCount("Passability"));
		press(menu + "BoostGratitudePanel/OkButton");
		Assert.False(game.pauseGame);
		Assert.False(shown(menu + "BoostGratitudePanel"));
	}

	// From the results: a drag turns the carousel, a buy costs 199 or (short) goes to the bank and back to the
	// same character, Select reloads the scene and the players wear the character.
	[Fact]
	public void theMarketBuysAndSelectsACharacterThatTheNextSceneWears() {
		s.coins = 250;
		fall();
		press(actions + "BuyButton");
		Assert.False(shown(results));
		Assert.Equal("Alpinist", text(market + "LabelText"));
		Assert.True(shown(market + "SelectButton"));
		run("drag 200 600");
		wait(1);
		Assert.Equal("Bandit", text(market + "LabelText"));
		Assert.False(shown(market + "SelectButton"));
		press(market + "BuyButton");
		Assert.Equal(51, s.coins);
		Assert.True(shown(market + "SelectButton"));
		Assert.True(s.isCharacterAvailable("Char3"));
		run("drag 200 600");
		wait(1);
		Assert.Equal("Monkey", text(market + "LabelText"));
		press(market + "BuyButton");
		Assert.True(shown(bank));
		Assert.False(shown(menu + "MarketPanel"));
		press(bank + "/BackButton");
		Assert.Equal("Monkey", text(market + "LabelText"));
		Assert.Equal(51, s.coins);
		run("drag 600 200");
		wait(1);
		Assert.Equal("Bandit", text(market + "LabelText"));
		press(market + "SelectButton");
		Assert.Equal("Char3", s.character);
		Assert.True(shown(menu + "StartPanel"));
		Assert.Equal("Char31", game.playerOne.character.name);
		Assert.Equal("Char32", game.playerOne.connected.character.name);
	}

	// The market's own balance and count after a buy.
	[Fact]
	public void aBuyInTheMarketShowsTheNewBalance() {
		s.coins = 250;
		fall();
		press(actions + "BuyButton");
		run("drag 200 600");
		wait(1);
		press(market + "BuyButton");
		Assert.Equal(51, s.coins);
		Assert.Equal("51", text(market + "Coins/Text"));
		Assert.Equal("2/6", text(market + "CountText"));
	}

	// A tapped item stays selected: the carousel does not take the selection back.
	[Fact]
	public void aTapOnAMarketItemSelectsIt() {
		fall();
		press(actions + "BuyButton");
		Assert.Equal("Alpinist", text(market + "LabelText"));
		Assert.Equal("", run("pick MarketController/CarouselList/MarketItemRenderer[1]"));
		wait(1);
		Assert.Equal("Fireman", text(market + "LabelText"));
	}

	// The wheel's own open runs, so it spins again on the next opening; the odds follow the percents.
	[Fact]
	public void theWheelGrantsItsPrizeAndSpinsAgainOnTheNextOpening() {
		fall();
		for (int k = 0; k < 2; k++) {
			press(actions + "FortuneWheelButton");
			Assert.True(enabled(wheel + "SpinButton"));
			Assert.False(shown(wheel + "StateResult") || shown(wheel + "StateJackPot"));
			Assert.Equal("Wheel of Fortune", text(wheel + "LabelText"));
			int coins = s.coins, passability = s.getBoostCount("Passability"), size = s.getBoostCount("Size");
			press(wheel + "SpinButton");
			Assert.False(enabled(wheel + "SpinButton"));
			until(() => shown(wheel + "StateResult") || shown(wheel + "StateJackPot"), 10);
			string state = wheel + (shown(wheel + "StateJackPot") ? "StateJackPot" : "StateResult");
			bool jackpot = state.EndsWith("JackPot"), won = shown(state + "/Coins");
			Assert.Equal(coins + (won ? int.Parse(text(state + "/Coins/Text")) : 0), s.coins);
			Assert.Equal(passability + (jackpot || shown(state + "/PassabilityIcon") ? 1 : 0), s.getBoostCount("Passability"));
			Assert.Equal(size + (jackpot || shown(state + "/SizeIcon") ? 1 : 0), s.getBoostCount("Size"));
			Assert.NotEqual(coins + passability + size, s.coins + s.getBoostCount("Passability") + s.getBoostCount("Size"));
			press(state + "/BackButton");
			Assert.False(shown(menu + "FortuneWheelPanel"));
			Assert.Equal("" + s.coins, text(menu + "InstrumentBar/Coins/Text"));
			Assert.True(shown(results));
		}
		// Each spin lands on a segment as often as its percent.
		WheelController spinner = find(wheel + "Wheel").GetComponent<WheelController>();
		var wins = new Dictionary<WheelSegmentData, int>();
		for (int k = 0; k < 4000; k++) {
			spinner.spin(() => { });
			wins[spinner.resultSegment] = wins.GetValueOrDefault(spinner.resultSegment) + 1;
		}
		Assert.Equal(8, wins.Count);
		foreach (var won in wins) {
			Assert.InRange(won.Value / 40f, won.Key.probability - 2.5f, won.Key.probability + 2.5f);
		}
	}

	// Nothing in the game asks for the overtaking friend yet: the run signs in and the test loads
	// the friends' board itself. Scores far above any run, as the platform's board lives for the whole process.
	[Fact]
	public void theOvertakingFriendIsTheHighestScoreBelowTheDistance() {
		press(menu + "StartPanel/Buttons/StartGameButton");
		Assert.True(SocialDecorator.instance.isAuthenticated);
		string id = Guid.NewGuid().ToString("N");  // friends outlive the test too
		foreach (long score in new long[] { 5050, 5080, 5120 }) {
			GooglePlayGames.PlayGamesPlatform.Instance.addFriend(id + score, "friend " + score, SocialDecorator.scoreleaderboard, score);
		}
		SocialDecorator.instance.loadFriends();
		Assert.Equal(5080, SocialDecorator.instance.getOvertakingFriend(5100).value);
		Assert.Null(SocialDecorator.instance.getOvertakingFriend(-1));
	}
}
}
