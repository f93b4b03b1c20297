/*
 * Drives the character shop panel on top of the shared market controller. It shows the selected
 * character's name, the player's coins and an owned-of-total count, and buys characters for coins.
 * When coins run short it sends the player to the bank and returns to the shop afterwards.
 * Selecting an owned character saves it and reloads scene 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace doodleRope {

public class MarketPanel : Panel {
	private Text _nameText;
	private Text _coinsText;
	private Text _countText;
	private MarketItemRenderer _selectedItem;
	/// <summary>
	/// Market position saved before leaving for the bank, so the shop reopens at the same item; it
	/// is -1 until then.
	/// </summary>
	private int _selectedIndex = -1;

	public MarketItemRenderer item {
		get { return this._selectedItem; }
		set {
			this._selectedItem = value;
			var contentLayout = this.transform.FindChild("ContentLayout");
			var selectButtonTransform = contentLayout.FindChild("SelectButton");
			var buyButtonTransform    = contentLayout.FindChild("BuyButton");
			// Owned characters show Select and hide Buy; other characters show the reverse.
			var isSelectVisible = SettingManager.instance.isCharacterAvailable(this._selectedItem.characterName);
			selectButtonTransform.gameObject.SetActive(isSelectVisible);
			buyButtonTransform.gameObject.SetActive(!isSelectVisible);
		}
	}

	public void open(int selectedIndex = -1) {
		base.open();
		var market = DoodleRope.instance.market;
		// Opens the market at the saved _selectedIndex; the selectedIndex argument is not read
		// here.
		market.open(this._selectedIndex, false);

		this.updateGui();
	}

	public override void close() {
		base.close();
		DoodleRope.instance.market.close();
	}

	public void updateGui() {
		var market = DoodleRope.instance.market;
		this._nameText.text = branoren.LocaleManager.getString("char_" + market.selectedItem.characterName);
		this._coinsText.text = "" + SettingManager.instance.coins;
		// Shows owned over total, for example 3/10 when three of ten characters are owned.
		this._countText.text = "" + SettingManager.instance.characterCount + "/" + market.characterCount;
		DoodleRope.instance.mainMenu.instrumentBar.coins = SettingManager.instance.coins;
	}

	public void addProduct(string productIdentifier) {
		Console.trace("addProduct(): " + productIdentifier);
		SettingManager.instance.addCharacter(productIdentifier);
		var market = DoodleRope.instance.market;
		market.updateVehicles(productIdentifier);
		// Reassigning the same item reruns its setter, so the just-bought character swaps Buy for
		// Select.
		this.item = this._selectedItem;
		this.updateGui();
	}

	public void closeButtonClick(bool isInputEvent) {
		DoodleRope.instance.soundManager.playButtonClick ();
		this.close ();
		DoodleRope.instance.mainMenu.resultPanel.open ();
	}

	public void shareButtonClick(bool isInputEvent) {
	}

	public void buyButtonClick(bool isInputEvent) {
		DoodleRope.instance.soundManager.playButtonClick ();
		// A purchase needs coins at least equal to CharacterPrice; the coins are deducted and
		// recorded for analytics before the character is added.
		if (SettingManager.instance.coins >= MarketController.CharacterPrice) {
			SettingManager.instance.coins -= MarketController.CharacterPrice;
			AnalyticsDecorator.instance.sinkCoins(AnalyticsDecorator.ResourceItemType.Bundle, MarketController.CharacterPrice, this.item.characterAlias);
			AnalyticsDecorator.instance.sourceBundle(this.item.characterAlias);
			addProduct (this.item.characterName);
		} else {
			// Without enough coins, the index is saved and the shop closes before the bank opens
			// with the price and onBankClose as its callback.
			this._selectedIndex = DoodleRope.instance.market.selectedItem.index;
			close();
			DoodleRope.instance.mainMenu.bankPanel.open(MarketController.CharacterPrice, this.onBankClose);
		}
	}

	private void onBankClose(BankPanel.State state) {
		Console.trace("onBankClose(): " + state + ", _selectedIndex = " + this._selectedIndex);
		// Reopens the shop whatever state the bank reports.
		open(this._selectedIndex);
	}

	public void selectButtonClick(bool isInputEvent) {
		DoodleRope.instance.soundManager.playButtonClick ();
		var selectedCharacter = DoodleRope.instance.market.selectedItem;
		SettingManager.instance.character = selectedCharacter.characterName;
		SceneManager.LoadScene(0);
	}

	#region MonoBehaviour
	public void Awake() {
		var contentLayout = this.transform.FindChild("ContentLayout");
		this._coinsText = contentLayout.FindChild ("Coins").FindChild ("Text").GetComponent<Text>();
		this._countText = contentLayout.FindChild ("CountText").GetComponent<Text>();
		this._nameText  = contentLayout.FindChild ("LabelText").GetComponent<Text>();
	}
	#endregion
}
}
