// The example's scene 0 and its prefabs, built in code the way the Unity editor saved them (art is blank).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

namespace doodleRope.Example {

public static class Scene {
	/// <summary>
	/// Each name yields two prefabs in register (e.g. Char3 gives Characters/Char31 and
	/// Characters/Char32) and one animator controller in player(), in this order.
	/// </summary>
	public static readonly string[] characters = { "Char1", "Char2", "Char3", "Char4", "Char5", "Char6" };
	/// <summary>
	/// Each becomes a child AudioSource of SoundManager with a clip of length 0.5 named without
	/// "Sound"; mainMenu looks ButtonClickSound up by this name.
	/// </summary>
	public static readonly string[] sounds = { "ButtonClickSound", "SlideCharacterSound", "GoldRefillSound", "TopScoreSound",
		"BoostBuyClickSound", "BoostPassabilityApplySound", "BoostSizeApplySound", "DownfallSound", "FortuneWheelSpinSound",
		"FortuneWheelJackPotSound", "BalloonInSound", "BalloonOutSound" };
	// Bank packs as the store sells them (StoreKitDecorator product indices 0..3).
	public static readonly int[] bankCoins = { 200, 500, 1500, 4000 };
	/// <summary>
	/// Paired with bankCoins by index, e.g. item 3 reads "1500 coins for $4.99"; mainMenu reads
	/// four entries of each.
	/// </summary>
	public static readonly float[] bankPrices = { 0.99f, 1.99f, 4.99f, 9.99f };
	// Body tuning the editor held: a jump's impulse of 100 gives 100 / mass units per second.
	public const float playerMass = 5.5f;
	public const float gravityScale = 1f;
	/// <summary>
	/// The first player's start height, also copied into each PlayerController.
	/// </summary>
	public const float standHeight = 1.3f;

	/// <summary>
	/// Top-level objects of the current build in creation order; find searches them before any
	/// other parentless object.
	/// </summary>
	static readonly List<GameObject> _roots = new List<GameObject>();

	// Registers scene 0's builder and every prefab the scripts load from Resources.
	public static void register() {
		// Must run before EngineHost.loadScene(0), as Program does, so the builders are registered
		// when the scene loads.
		EngineHost.registerScene(0, build);
		EngineHost.registerPrefab("MarketItemRenderer", marketItem);
		foreach (string c in characters) {
			for (int v = 1; v <= 2; v++) {
				string name = c + v;
				// name is declared inside the loop, so each lambda keeps its own value;
				// Characters/Char52 builds a model named Char52.
				EngineHost.registerPrefab("Characters/" + name, () => character(name, null));
			}
		}
		// The scene's first platform comes from this same builder, so it matches a loaded Platform
		// prefab.
		EngineHost.registerPrefab("Platforms/Platform", () => platform<PlatformController>("Platform", null));
		EngineHost.registerPrefab("Platforms/PlatformFire", () => platform<PlatformFireController>("PlatformFire", null));
		EngineHost.registerPrefab("Platforms/PlatformIce", () => platform<PlatformIceController>("PlatformIce", null));
		EngineHost.registerPrefab("Platforms/PlatformSand", () => platform<PlatformSandController>("PlatformSand", null));
		EngineHost.registerPrefab("Platforms/PlatformGrass", () => platform<PlatformGrassController>("PlatformGrass", null));
		EngineHost.registerPrefab("Bonuses/Coin", coin);
	}

	#region Scene 0
	static void build() {
		// Starting empty keeps roots from an earlier build out of the list.
		_roots.Clear();
		DoodleRope game = root("DoodleRope", typeof(DoodleRope)).GetComponent<DoodleRope>();
		SoundManager sound = soundManager();
		MarketPanel marketPanel;
		MainMenu menu = mainMenu(sound, out marketPanel);

		// Built with platform(), not root(), so it is added to _roots by hand and found at path
		// "Platform".
		GameObject first = platform<PlatformController>("Platform", null);
		_roots.Add(first);
		PlayerController one = player(1, new Vector3(0f, standHeight, 0f));
		// Player two starts at rope length from player one, 35 degrees off straight down: x ≈
		// 0.574 × Distance, y ≈ 1.3 − 0.819 × Distance.
		float a = 35f * Mathf.Deg2Rad;
		PlayerController two = player(2, new Vector3(Mathf.Sin(a) * PlayerController.Distance, standHeight - Mathf.Cos(a) * PlayerController.Distance, 0f));
		// Each player refers to the other, which summary reaches through one.connected.
		one.connected = two;
		two.connected = one;
		// These serialized private fields are set by reflection: player one stands on the first
		// platform, player two starts in Flop.
		setField(one, "_platform", first.transform);
		setField(one, "_state", PlayerController.State.Stand);
		setField(two, "_state", PlayerController.State.Flop);
		// The rope is a joint on player two tied to player one's body; maxDistanceOnly lets them
		// come closer than Distance but not farther apart.
		DistanceJoint2D rope = two.gameObject.AddComponent<DistanceJoint2D>();
		rope.connectedBody = one._rigidbody;
		rope.distance = PlayerController.Distance;
		rope.maxDistanceOnly = true;
		GameObject arrow = obj("Arrow", two.transform);
		obj("ArrowFill", arrow.transform, typeof(SpriteRenderer));

		Transform container = root("CameraContainer").transform;
		// The container starts two units above the stand height; the camera sits 10 units back
		// from the z = 0 plane the players start in.
		container.position = new Vector3(0f, standHeight + 2f, 0f);
		GameObject camera = obj("Main Camera", container, typeof(Camera), typeof(CameraController));
		camera.transform.localPosition = new Vector3(0f, 0f, -10f);
		camera.tag = "MainCamera";
		camera.GetComponent<CameraController>().player = one;
		obj("ForegroundCamera", camera.transform, typeof(Camera));
		// Players leaving this box (the view and some room above it) end the run.
		PlayerCollector players = trigger<PlayerCollector>("PlayerCollector", container, new Vector2(0f, 6f), new Vector2(60f, 30f));
		players.cameraTransform = camera.transform;
		// Platforms entering this box, below the view, go back to the pool.
		ObjectCollector objects = trigger<ObjectCollector>("ObjectCollector", container, new Vector2(0f, -17f), new Vector2(60f, 6f));
		objects.cameraTransform = camera.transform;

		GameObject market = root("MarketController", typeof(MarketController));
		// The market sits 1000 units to the side, away from the climb, and starts inactive.
		market.transform.position = new Vector3(1000f, 0f, 0f);
		obj("CarouselList", market.transform);
		market.SetActive(false);

		// DoodleRope's references are set only after every part exists, so each points at a
		// finished object.
		game.soundManager = sound;
		game.mainMenu = menu;
		game.playerOne = one;
		game.platformManager = root("PlatformManager", typeof(PlatformManager)).GetComponent<PlatformManager>();
		game.platformManager.firstPlatform = first.GetComponent<PlatformController>();
		game.marketPanel = marketPanel;
		game.market = market.GetComponent<MarketController>();
		game.paparazzo = root("PaparazzoController", typeof(PaparazzoController)).GetComponent<PaparazzoController>();
		game.cameraContainer = container;
	}

	static SoundManager soundManager() {
		GameObject go = root("SoundManager", typeof(SoundManager));
		foreach (string name in sounds) {
			audio(name, go.transform);
		}
		SoundManager manager = go.GetComponent<SoundManager>();
		// These three are kept in fields rather than the sounds list: game over with a clip of
		// length 2, the voices with length 1.
		manager._gameOverAudioSource = audio("GameOverSound", go.transform, 2f);
		manager._voice_01_AudioSource = audio("Voice01Sound", go.transform, 1f);
		manager._voice_02_AudioSource = audio("Voice02Sound", go.transform, 1f);
		return manager;
	}

	static PlayerController player(int index, Vector3 position) {
		// Each player is a root with a 1×2 box, tagged Player, and gets mass 5.5 and gravity scale
		// 1 from the constants.
		GameObject go = root("Player" + index, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(PlayerController));
		go.tag = "Player";
		go.transform.position = position;
		Rigidbody2D body = go.GetComponent<Rigidbody2D>();
		body.mass = playerMass;
		body.gravityScale = gravityScale;
		go.GetComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
		GameObject characterRoot = obj("CharacterRoot", go.transform, typeof(AnimatedController));
		AnimatedController animated = characterRoot.GetComponent<AnimatedController>();
		// One controller per characters entry, in the same order, named e.g. Char4Animator.
		animated.runtimeAnimatorController = new RuntimeAnimatorController[characters.Length];
		for (int i = 0; i < characters.Length; i++) {
			animated.runtimeAnimatorController[i] = new RuntimeAnimatorController { name = characters[i] + "Animator" };
		}
		// Player 1 starts as model Char11 and player 2 as Char12, the names of the Characters/
		// prefabs.
		character("Char1" + index, characterRoot.transform);
		PlayerSoundManager playerSounds = obj("PlayerSoundManager", go.transform, typeof(PlayerSoundManager)).GetComponent<PlayerSoundManager>();
		audio("CoinSound", playerSounds.transform);
		audio("JumpSound", playerSounds.transform);
		playerSounds.jumps = new[] { new AudioClip("Jump1", 0.3f), new AudioClip("Jump2", 0.3f) };
		playerSounds.hits = new[] { new AudioClip("Hit1", 0.3f) };
		PlayerController controller = go.GetComponent<PlayerController>();
		controller.index = index;
		controller.soundManager = playerSounds;
		controller._rigidbody = body;
		controller.standHeight = standHeight;
		return controller;
	}

	static MainMenu mainMenu(SoundManager sound, out MarketPanel marketPanel) {
		MainMenu menu = root("MainMenu", typeof(RectTransform), typeof(MainMenu)).GetComponent<MainMenu>();
		// Found by name among SoundManager's children, so the sounds list must keep
		// ButtonClickSound.
		menu.buttonClick = sound.transform.FindChild("ButtonClickSound").GetComponent<AudioSource>();
		Transform m = menu.transform;

		StartPanel start = panel<StartPanel>("StartPanel", m);
		ui("Text", start.transform, typeof(Text), typeof(Outline));
		Transform buttons = ui("Buttons", start.transform);
		// Handlers taking a bool get true through a lambda; those with no parameters, such as
		// spinButtonClick, are added directly.
		button("FacebookButton", buttons, () => start.facebookButtonClick(true), "Log in with Facebook");
		button("StartGameButton", buttons, () => start.startGameButtonClick(true), "Play");

		ResultPanel result = panel<ResultPanel>("ResultPanel", m);
		Transform content = ui("ContentLayout", result.transform);
		texts(ui("ResultPanel", content), "Text", "ScoreText", "TopText", "ScoreTopText");
		Transform top = ui("ResultTopPanel", content);
		texts(top, "Text", "ScoreText");
		ui("Confetti", top, typeof(Image));
		Transform controls = ui("Controls", content);
		int[] prices = { 25, 50, 100 };
		for (int i = 0; i < 3; i++) {
			// Copying i into index gives each lambda 0, 1 or 2; capturing i itself would give all
			// three its final value 3.
			int index = i;
			Button b = button("Continue_" + (i + 1) + "_Button", controls, () => result.continueGameButtonClick(index), "");
			// Each continue button's label is its Price text: 25, 50 or 100 coins.
			text("Price", b.transform, prices[i] + " coins");
		}
		button("ContinueRewardedButton", controls, result.continueRewardedButtonClick, "");
		button("StartGameButton", controls, () => result.startGameButtonClick(true), "");
		text("Text", ui("ContinueWait", controls), "Loading the video...");
		Transform actions = ui("Actions", content);
		button("ShareButton", actions, () => result.shareButtonClick(true), "");
		button("BuyButton", actions, () => result.marketButtonClick(true), "");
		button("LeaderboardButton", actions, () => result.leaderboardButtonClick(true), "");
		button("SettingsButton", actions, () => result.settingsButtonClick(true), "");
		button("FortuneWheelButton", actions, result.fortuneWheelButtonClick, "Fortune wheel");

		FortuneWheelPanel wheel = panel<FortuneWheelPanel>("FortuneWheelPanel", m);
		Transform w = wheel.transform;
		ui("Wheel", w, typeof(Image), typeof(WheelController));
		Button spin = button("SpinButton", w, wheel.spinButtonClick, "Spin", typeof(ElementAccentuator));
		ui("Active", spin.transform, typeof(Image));
		// The overlay, like the result and jackpot states below, starts inactive, so show lists
		// none of their texts until they are turned on.
		ui("ModalOverlay", w, typeof(Image)).gameObject.SetActive(false);
		text("LabelText", w);
		button("CloseButton", w, wheel.closeButtonClick, "Close");
		Transform won = ui("StateResult", w);
		text("Text", ui("Coins", won));
		ui("PassabilityIcon", won, typeof(Image));
		ui("SizeIcon", won, typeof(Image));
		texts(won, "LabelText", "Text");
		button("BackButton", won, wheel.closeButtonClick, "");
		Transform jackpot = ui("StateJackPot", w);
		text("Text", ui("Coins", jackpot));
		texts(jackpot, "LabelText", "Text");
		button("BackButton", jackpot, wheel.closeButtonClick, "Continue");
		won.gameObject.SetActive(false);
		jackpot.gameObject.SetActive(false);

		BankPanel bank = panel<BankPanel>("BankPanel", m);
		Transform items = ui("Items", bank.transform);
		// One handler per bank item; the loop below pairs Item_1..Item_4 with these and with
		// bankCoins and bankPrices by the same index.
		UnityAction[] bankClicks = { () => bank.item_1_ButtonClick(true), () => bank.item_2_ButtonClick(true),
			() => bank.item_3_ButtonClick(true), () => bank.item_4_ButtonClick(true) };
		for (int i = 0; i < 4; i++) {
			Button b = button("Item_" + (i + 1), items, bankClicks[i],
				bankCoins[i] + " coins for $" + bankPrices[i].ToString(CultureInfo.InvariantCulture), typeof(BankItemRenderer));
			BankItemRenderer pack = b.GetComponent<BankItemRenderer>();
			pack.coins = bankCoins[i];
			pack.price = bankPrices[i];
		}
		text("LabelText", bank.transform);
		button("BackButton", bank.transform, () => bank.backButtonClick(true), "Back");

		BankGratitudePanel bankThanks = panel<BankGratitudePanel>("BankGratitudePanel", m);
		text("Text", ui("Coins", bankThanks.transform));
		coinsText(bankThanks.transform);
		texts(bankThanks.transform, "LabelText", "LabelPurchaseText", "BalanceText", "DescText");
		button("OkButton", bankThanks.transform, () => bankThanks.okButtonClick(true), "OK");

		BoostPanel boost = panel<BoostPanel>("BoostPanel", m);
		UnityAction[] boostClicks = { () => boost.item_1_ButtonClick(true), () => boost.item_2_ButtonClick(true),
			() => boost.item_3_ButtonClick(true) };
		// Both groups share the three handlers, so Item_2 under PassabilityItems and under
		// SizeItems call the same method; a null label leaves the button without a Text child.
		int[] boostAmounts = { 1, 3, 10 }, boostCoins = { 10, 25, 50 };
		foreach (string name in new[] { "Passability", "Size" }) {
			Transform group = ui(name + "Items", boost.transform);
			for (int i = 0; i < 3; i++) {
				Button b = button("Item_" + (i + 1), group, boostClicks[i], null, typeof(BoostItemRenderer));
				b.GetComponent<BoostItemRenderer>().amount = boostAmounts[i];
				b.GetComponent<BoostItemRenderer>().coins = boostCoins[i];
				badge(b.transform);
				coinsText(b.transform);
			}
		}
		texts(boost.transform, "LabelText", "NameText", "DescText");
		button("BackButton", boost.transform, () => boost.backButtonClick(true), "Back");

		BoostGratitudePanel boostThanks = panel<BoostGratitudePanel>("BoostGratitudePanel", m);
		Transform boostItems = ui("Items", boostThanks.transform);
		badge(ui("PassabilityItem", boostItems, typeof(Image)));
		badge(ui("SizeItem", boostItems, typeof(Image)));
		texts(boostThanks.transform, "LabelText", "LabelPurchaseText", "NameText", "DescText");
		button("OkButton", boostThanks.transform, () => boostThanks.okButtonClick(true), "OK");

		TutorialPanel tutorial = panel<TutorialPanel>("TutorialPanel", m);
		text("Text", ui("InputState", tutorial.transform));
		Transform boosterState = ui("BoosterState", tutorial.transform);
		ui("ArrowPassability", boosterState, typeof(Image));
		ui("ArrowSize", boosterState, typeof(Image));
		button("OkButton", boosterState, tutorial.okButtonClick, "");
		texts(boosterState, "NameText", "Text");

		PausePanel pause = panel<PausePanel>("PausePanel", m);
		// The four mixer snapshots are given names only.
		pause.soundAndMusic = new AudioMixerSnapshot { name = "SoundAndMusic" };
		pause.soundOnly = new AudioMixerSnapshot { name = "SoundOnly" };
		pause.musicOnly = new AudioMixerSnapshot { name = "MusicOnly" };
		pause.silence = new AudioMixerSnapshot { name = "Silence" };
		Transform social = ui("Social", pause.transform);
		button("FacebookButton", social, () => pause.facebookButtonClick(true), "");
		button("FacebookDisconnectButton", social, () => pause.facebookDisconnectButtonClick(true), "Disconnect Facebook");
		Transform settings1 = ui("Settings_1", pause.transform);
		toggle("MusicToggle", settings1, () => pause.musicButtonClick(true));
		toggle("SoundToggle", settings1, () => pause.soundButtonClick(true));
		Transform settings2 = ui("Settings_2", pause.transform);
		toggle("AdsToggle", settings2, () => pause.adsButtonClick(true));
		button("AboutButton", settings2, () => pause.aboutButtonClick(true), "");
		toggle("FxToggle", settings2, () => pause.fxButtonClick(true));
		button("RestoreButton", settings2, () => pause.restoreButtonClick(true), "");
		button("LanguageButton", settings2, () => pause.languageButtonClick(true), "");
		button("OkButton", pause.transform, () => pause.resumeButtonClick(true), "");

		SharePanel share = panel<SharePanel>("SharePanel", m);
		// The icon and ShareButton run the same handler.
		Button icon = button("Icon_1", share.transform, () => share.screenShot_1_Click(true), "Doodle Rope", typeof(ShareItemRenderer));
		text("DescText", icon.transform);
		ui("RawImage", ui("RawImageBevel", icon.transform), typeof(RawImage));
		button("ShareButton", share.transform, () => share.screenShot_1_Click(true), "");
		button("CloseButton", share.transform, share.closeButtonClick, "Close");

		LanguagePanel language = panel<LanguagePanel>("LanguagePanel", m);
		text("Text", language.transform);
		button("EnglishButton", language.transform, language.englishButtonClick, "English");
		button("FrenchButton", language.transform, language.frenchButtonClick, "Français");
		button("GermanButton", language.transform, language.germanButtonClick, "Deutsch");
		button("JapaneseButton", language.transform, language.japaneseButtonButtonClick, "日本語");
		button("RussianButton", language.transform, language.russianButtonClick, "Русский");
		button("PortugueseButton", language.transform, language.portugueseButtonClick, "Português");
		button("SpanishButton", language.transform, language.spanishButtonClick, "Español");
		button("CloseButton", language.transform, language.closeButtonClick, "Close");

		AboutPanel about = panel<AboutPanel>("AboutPanel", m);
		text("Text", about.transform, "Doodle Rope: two climbers on one rope. Tap to jump.");
		button("CloseButton", about.transform, about.closeButtonClick, "Close");

		BoostBar boostBar = panel<BoostBar>("BoostBar", m);
		Transform boosts = ui("Boosts", boostBar.transform);
		badge(button("PassabilityBoostIcon", boosts, () => boostBar.passabilityButtonClick(true), "Passability").transform);
		badge(button("SizeBoostIcon", boosts, () => boostBar.sizeButtonClick(true), "Size").transform);
		button("PauseButton", boostBar.transform, () => boostBar.pauseButtonClick(true), "Pause");

		InstrumentBar instruments = panel<InstrumentBar>("InstrumentBar", m);
		foreach (string name in new[] { "Coins", "Score", "ScoreTop" }) {
			text("Text", ui(name, instruments.transform));
		}
		// InstrumentBar's pause button calls BoostBar's handler.
		button("PauseButton", instruments.transform, () => boostBar.pauseButtonClick(true), "Pause");

		// This button under MainMenu calls onStageClick(null); openPanels leaves it out of the
		// on-screen list.
		button("ModalOverlay", m, () => menu.onStageClick(null), null);

		marketPanel = panel<MarketPanel>("MarketPanel", m);
		// A lambda cannot capture an out parameter, so the handlers below use this local copy.
		MarketPanel market = marketPanel;
		Transform layout = ui("ContentLayout", market.transform);
		button("SelectButton", layout, () => market.selectButtonClick(true), "Select");
		button("BuyButton", layout, () => market.buyButtonClick(true), "Buy for 199 coins");
		text("Text", ui("Coins", layout));
		texts(layout, "CountText", "LabelText");
		button("CloseButton", layout, () => market.closeButtonClick(true), "Close");
		button("ShareButton", layout, () => market.shareButtonClick(true), "Share");
		// The market panel starts inactive, like the market itself.
		market.gameObject.SetActive(false);
		return menu;
	}
	#endregion

	#region Prefabs
	static GameObject character(string name, Transform parent) {
		// A model is an Animator object with four mesh parts as children.
		GameObject go = obj(name, parent, typeof(Animator));
		foreach (string part in new[] { "CHAR011_head", "CHAR011_Shoulders", "CHAR011_Stomache", "CHAR011_legs" }) {
			obj(part, go.transform, typeof(MeshRenderer));
		}
		return go;
	}

	static GameObject platform<T>(string name, Transform parent) where T : PlatformController {
		// T picks the controller type; the tag, the Platform layer and the 2.6×0.5 box are the
		// same for all five kinds.
		GameObject go = obj(name, parent, typeof(BoxCollider2D), typeof(T));
		go.tag = "Platform";
		go.layer = LayerMask.NameToLayer("Platform");
		go.GetComponent<BoxCollider2D>().size = new Vector2(2.6f, 0.5f);
		T p = go.GetComponent<T>();
		// The out arguments write straight into the controller's fields, so p gets its Sliced,
		// Left, Middle and Right transforms.
		sliced(go.transform, out p.slicedTransform, out p.leftTransform, out p.middleTransform, out p.rightTransform);
		foreach (string sound in new[] { "HitSound", "BoostPassabilitySound", "BoostSizeSound", "ActionSound" }) {
			audio(sound, go.transform);
		}
		obj("Particles", go.transform, typeof(ParticleSystem));
		// The PlatformSafe overlay gets a sliced body of its own with the same layout.
		OverlayPlatformController safe = obj("PlatformSafe", go.transform, typeof(OverlayPlatformController)).GetComponent<OverlayPlatformController>();
		sliced(safe.transform, out safe.slicedTransform, out safe.leftTransform, out safe.middleTransform, out safe.rightTransform);
		if (typeof(T) == typeof(PlatformIceController)) {
			obj("BurstParticles", go.transform, typeof(ParticleSystem));
			// The standing player slides with its partner's swing, off the ice within a few seconds.
			p.slip = 2.5f;
		}
		if (typeof(T) == typeof(PlatformSandController)) {
			for (int i = 1; i <= 3; i++) {
				// Three sand pieces at local x −0.85, 0 and 0.85 for i = 1, 2, 3.
				obj("SandPlat-" + i, go.transform, typeof(MeshRenderer)).transform.localPosition = new Vector3((i - 2) * 0.85f, 0f, 0f);
			}
		}
		return go;
	}

	// The 3D body: two caps at z -1.3 and 1.3 around a middle piece whose z scale is the width.
	static void sliced(Transform parent, out Transform sliced, out Transform left, out Transform middle, out Transform right) {
		// Middle stays at the local origin between the caps.
		sliced = obj("Sliced", parent).transform;
		left = obj("Left", sliced, typeof(MeshRenderer)).transform;
		left.localPosition = new Vector3(0f, 0f, -1.3f);
		middle = obj("Middle", sliced, typeof(MeshRenderer)).transform;
		right = obj("Right", sliced, typeof(MeshRenderer)).transform;
		right.localPosition = new Vector3(0f, 0f, 1.3f);
	}

	static GameObject coin() {
		// The outer Coin holds CoinController and an inner Coin holds the mesh; show reports a
		// coin when a platform has an active child named Coin.
		GameObject go = obj("Coin", null, typeof(CoinController));
		obj("Coin", go.transform, typeof(MeshRenderer));
		return go;
	}

	static GameObject marketItem() {
		// Its own renderer (a blank stand) makes it receive OnBecameVisible, which loads the two models.
		GameObject go = obj("MarketItemRenderer", null, typeof(MeshRenderer), typeof(BoxCollider2D), typeof(MarketItemRenderer));
		go.GetComponent<BoxCollider2D>().size = new Vector2(2f, 3f);
		return go;
	}
	#endregion

	#region Building helpers
	/// <summary>
	/// SetParent with worldPositionStays false keeps the new object's local position at zero under
	/// its parent; obj alone never adds to _roots.
	/// </summary>
	static GameObject obj(string name, Transform parent, params Type[] components) {
		GameObject go = new GameObject(name, components);
		if (parent != null) {
			go.transform.SetParent(parent, false);
		}
		return go;
	}

	/// <summary>
	/// Objects made here are what find resolves first by name.
	/// </summary>
	static GameObject root(string name, params Type[] components) {
		GameObject go = obj(name, null, components);
		_roots.Add(go);
		return go;
	}

	static Transform ui(string name, Transform parent, params Type[] components) {
		// RectTransform goes first so the object is a UI element, e.g. ui("Wheel", w, Image,
		// WheelController) adds RectTransform, Image, WheelController.
		Type[] all = new Type[components.Length + 1];
		all[0] = typeof(RectTransform);
		components.CopyTo(all, 1);
		return obj(name, parent, all).transform;
	}

	static T panel<T>(string name, Transform parent) where T : Component {
		// Each panel is a UI object with an Image and its script, returned as the script.
		return ui(name, parent, typeof(Image), typeof(T)).GetComponent<T>();
	}

	/// <summary>
	/// The default empty text makes describe skip it in show.
	/// </summary>
	static Text text(string name, Transform parent, string value = "") {
		Text t = ui(name, parent, typeof(Text)).GetComponent<Text>();
		t.text = value;
		return t;
	}

	static void texts(Transform parent, params string[] names) {
		foreach (string name in names) {
			text(name, parent);
		}
	}

	// A button with an Image; label null = no Text child.
	static Button button(string name, Transform parent, UnityAction click, string label, params Type[] components) {
		// Image and Button come first, then any extra components; a label of "" still makes a Text
		// child, which labels skips because it is empty.
		Type[] all = new Type[components.Length + 2];
		all[0] = typeof(Image);
		all[1] = typeof(Button);
		components.CopyTo(all, 2);
		Button b = ui(name, parent, all).GetComponent<Button>();
		b.onClick.AddListener(click);
		if (label != null) {
			text("Text", b.transform, label);
		}
		return b;
	}

	static void toggle(string name, Transform parent, UnityAction click) {
		// A toggle is two buttons, On and Off, wired to the same handler, plus a Text.
		Transform t = ui(name, parent);
		button("EnabledButton", t, click, "On");
		button("DisabledButton", t, click, "Off");
		text("Text", t);
	}

	static void badge(Transform parent) {
		// A badge is a BadgeIcon holding a "+" text and an empty Text.
		Transform t = ui("BadgeIcon", parent, typeof(BadgeIcon));
		text("PlusIcon", t, "+");
		text("Text", t);
	}

	static void coinsText(Transform parent) {
		text("Text", ui("CoinsText", parent, typeof(CoinsText)));
	}

	static AudioSource audio(string name, Transform parent, float length = 0.5f) {
		AudioSource source = obj(name, parent, typeof(AudioSource)).GetComponent<AudioSource>();
		// The clip takes the source's name with every "Sound" removed, e.g. JumpSound gives Jump,
		// at the given length.
		source.clip = new AudioClip(name.Replace("Sound", ""), length);
		return source;
	}

	static T trigger<T>(string name, Transform parent, Vector2 offset, Vector2 size) where T : Component {
		GameObject go = obj(name, parent, typeof(BoxCollider2D), typeof(T));
		BoxCollider2D box = go.GetComponent<BoxCollider2D>();
		// Marked as a trigger, the box reports overlaps without pushing bodies apart.
		box.isTrigger = true;
		box.offset = offset;
		box.size = size;
		return go.GetComponent<T>();
	}

	// An inspector-only (private, serialized) field.
	static void setField(object target, string field, object value) {
		// Public or non-public instance fields are found; a name that matches none makes GetField
		// return null and SetValue throw.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
	#endregion

	#region Finding and showing
	// The object at a path of names from a scene root, e.g. "MainMenu/StartPanel/Buttons/StartGameButton";
	// "Name[i]" picks the i-th (from 0) of same-named siblings. Inactive objects are found too.
	public static GameObject find(string path) {
		// Slashes at either end are trimmed; the first part is matched among scene roots, each
		// later part among the previous match's direct children, stopping once a part matches
		// nothing.
		string[] parts = path.Trim('/').Split('/');
		Transform t = pick(roots(), parts[0]);
		for (int i = 1; i < parts.Length && t != null; i++) {
			List<Transform> children = new List<Transform>();
			for (int c = 0; c < t.childCount; c++) {
				children.Add(t.GetChild(c));
			}
			t = pick(children, parts[i]);
		}
		return t != null ? t.gameObject : null;
	}

	static Transform pick(List<Transform> list, string part) {
		string name = part;
		int index = 0;
		int bracket = part.IndexOf('[');
		// bracket > 0 means a part starting with "[" is taken as a plain name; "Item_1[1]" gives
		// name Item_1 and index 1.
		if (bracket > 0 && part.EndsWith("]")) {
			name = part.Substring(0, bracket);
			index = int.Parse(part.Substring(bracket + 1, part.Length - bracket - 2));
		}
		foreach (Transform t in list) {
			// index-- compares before decrementing and runs only on a name match, because && skips
			// it otherwise; for "Item_1[1]" the first Item_1 brings index to 0 and the second is
			// returned.
			if (t.name == name && index-- == 0) {
				return t;
			}
		}
		return null;
	}

	static List<Transform> roots() {
		// The build's roots come first, in creation order, then every other parentless transform
		// not yet listed.
		List<Transform> list = new List<Transform>();
		foreach (GameObject go in _roots) {
			if (go != null) {
				list.Add(go.transform);
			}
		}
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Transform))) {
			Transform t = (Transform)o;
			if (t.parent == null && !list.Contains(t)) {
				list.Add(t);
			}
		}
		return list;
	}

	public static string path(Transform t) {
		string p = t.name;
		for (Transform up = t.parent; up != null; up = up.parent) {
			p = up.name + "/" + p;
		}
		// Only the last part gets an index, and only when siblings share t's name: mine counts
		// same-named siblings before t, so the third of three becomes Name[2] while a unique name
		// gets none.
		Transform parent = t.parent;
		if (parent != null) {
			int same = 0, mine = 0;
			for (int c = 0; c < parent.childCount; c++) {
				Transform sibling = parent.GetChild(c);
				if (sibling == t) {
					mine = same;
				}
				if (sibling.name == t.name) {
					same++;
				}
			}
			if (same > 1) {
				p += "[" + mine + "]";
			}
		}
		return p;
	}

	/// <summary>
	/// Null until a DoodleRope instance exists, which keeps openPanels and summary working before
	/// the scene loads.
	/// </summary>
	static MainMenu menu { get { return DoodleRope.instance != null ? DoodleRope.instance.mainMenu : null; } }

	// The panels and bars now on screen (MainMenu's children that are active, the overlay excepted).
	public static List<Transform> openPanels() {
		List<Transform> list = new List<Transform>();
		if (menu == null) {
			return list;
		}
		for (int c = 0; c < menu.transform.childCount; c++) {
			Transform t = menu.transform.GetChild(c);
			// Only each child's own active flag is checked, not its parents'.
			if (t.gameObject.activeSelf && t.name != "ModalOverlay") {
				list.Add(t);
			}
		}
		return list;
	}

	/// <summary>
	/// One decimal, invariant culture, e.g. −1.16 gives "-1.2".
	/// </summary>
	static string f(float v) { return v.ToString("0.0", CultureInfo.InvariantCulture); }

	static string describe(PlayerController p) {
		string s = p.name + " " + p.state;
		// A platformIndex of −1 omits the "on #" part.
		if (p.platformIndex != -1) {
			s += " on #" + p.platformIndex;
		}
		return s + " (" + f(p.transform.position.x) + ", " + f(p.transform.position.y) + ")";
	}

	// One line: screen, score, best, coins, boosters, the players.
	public static string summary() {
		if (DoodleRope.instance == null) {
			return "(no scene)";
		}
		List<string> names = new List<string>();
		foreach (Transform t in openPanels()) {
			names.Add(t.name);
		}
		SettingManager s = SettingManager.instance;
		PlayerController one = DoodleRope.instance.playerOne;
		// Score appears only while InstrumentBar or ResultPanel is open; best, coins and both
		// booster counts always do.
		bool playing = names.Contains("InstrumentBar") || names.Contains("ResultPanel");
		return "[" + string.Join(", ", names) + "] " + (playing ? "score " + SocialDecorator.instance.score + ", " : "")
			+ "best " + SocialDecorator.instance.scoreTop + ", coins " + s.coins + ", boosters P" + s.getBoostCount("Passability") + " S" + s.getBoostCount("Size")
			+ (DoodleRope.instance.pauseGame ? ", paused" : "") + " | " + describe(one) + " | " + describe(one.connected);
	}

	// What a player sees: the summary, the climb near the players, each open panel's texts and buttons, the market.
	public static string show() {
		StringBuilder b = new StringBuilder();
		// The first line already holds the summary, which is why Program does not print the
		// summary again after show.
		b.AppendLine("world time " + f(Time.timeSinceLevelLoad) + " s: " + summary());
		if (DoodleRope.instance == null) {
			return b.ToString();
		}
		List<PlatformController> platforms = new List<PlatformController>();
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(PlatformController))) {
			platforms.Add((PlatformController)o);
		}
		// Sorted by index so the list reads in platform order rather than object-search order.
		platforms.Sort((x, y) => x.index.CompareTo(y.index));
		List<string> climb = new List<string>();
		float view = DoodleRope.instance.cameraContainer.position.y;
		foreach (PlatformController p in platforms) {
			// Only platforms within 9 units vertically of the camera container are listed, e.g.
			// with the container at y 3.3, those between y −5.7 and 12.3.
			if (Mathf.Abs(p.transform.position.y - view) > 9f) {
				continue;
			}
			// A platform shows "coin" only when its child named Coin is active.
			Transform coin = p.transform.FindChild("Coin");
			climb.Add("#" + p.index + " " + p.name + " (" + f(p.transform.position.x) + ", " + f(p.transform.position.y) + ") width "
				+ f(p.width) + (p.isHarmless ? " safe" : "") + (coin != null && coin.gameObject.activeSelf ? " coin" : ""));
		}
		b.AppendLine("platforms in view: " + string.Join(" | ", climb));
		foreach (Transform panel in openPanels()) {
			b.AppendLine(panel.name + ":");
			describe(panel, panel, b);
		}
		MarketController market = DoodleRope.instance.market;
		// The market is listed only while it is active in the hierarchy.
		if (market != null && market.gameObject.activeInHierarchy) {
			b.AppendLine("market:");
			// Each item line gives its path, name, alias, owned or locked, selected or not, and
			// its Animator models joined by +.
			foreach (MarketItemRenderer item in market.GetComponentsInChildren<MarketItemRenderer>()) {
				List<string> models = new List<string>();
				foreach (Animator model in item.GetComponentsInChildren<Animator>()) {
					models.Add(model.name);
				}
				b.AppendLine("  (" + path(item.transform) + ") " + item.characterName + " " + item.characterAlias
					+ (item.isAvailable ? " owned" : " locked") + (item == market.selectedItem ? " selected" : "") + " " + string.Join("+", models));
			}
		}
		return b.ToString();
	}

	// Active texts and buttons under t; a button's own "Text" child is its label.
	static void describe(Transform panel, Transform t, StringBuilder b) {
		for (int c = 0; c < t.childCount; c++) {
			Transform child = t.GetChild(c);
			// An inactive child is skipped with its whole subtree.
			if (!child.gameObject.activeSelf) {
				continue;
			}
			Button button = child.GetComponent<Button>();
			Text text = child.GetComponent<Text>();
			if (button != null) {
				List<string> label = new List<string>();
				labels(child, label);
				// A button prints its full path and label, and the continue keeps its children
				// from being walked again.
				b.AppendLine("  [" + path(child) + "] " + string.Join(" ", label) + (button.interactable ? "" : " (disabled)"));
				continue;
			} else if (text != null && text.text != "") {
				// A text's path is cut to start below the panel, e.g. MainMenu/AboutPanel/Text
				// prints as "Text: Doodle Rope: ...".
				b.AppendLine("  " + path(child).Substring(path(panel).Length + 1) + ": " + text.text);
			}
			describe(panel, child, b);
		}
	}
	/// <summary>
	/// Collects t's own text and those of active descendants that are not buttons, so a nested
	/// button's label is not merged in; e.g. Continue_1_Button has an empty Text and Price, giving
	/// "25 coins".
	/// </summary>
	static void labels(Transform t, List<string> list) {
		Text text = t.GetComponent<Text>();
		if (text != null && text.text != "") {
			list.Add(text.text);
		}
		for (int c = 0; c < t.childCount; c++) {
			Transform child = t.GetChild(c);
			if (child.gameObject.activeSelf && child.GetComponent<Button>() == null) {
				labels(child, list);
			}
		}
	}
	#endregion
}
}
