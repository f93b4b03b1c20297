/*
 * Keeps the in-game bar's coin, score and top-score texts in step with their integer values,
 * writing a text only when its value changes.
 */
using branoren;
using UnityEngine;
using UnityEngine.UI;

namespace doodleRope {

public class InstrumentBar : MonoBehaviour {
	private Transform pauseTransform;
	private Text _coinsText;
	private Text _scoreText;
	private Text _scoreTopText;
	/// <summary>
	/// Starting at -1 makes Awake's assignments of 0 differ from the stored value, so all three
	/// texts are written on first use.
	/// </summary>
	private int _coins = -1;
	private int _score = -1;
	private int _scoreTop = -1;

	public GameObject pauseButton {
		get { return this.pauseTransform.gameObject; }
	}

	public int coins {
		get { return this._coins; }
		set { if (this._coins != value) { this._coins = value; this._coinsText.text = this._coins.ToString(); } }
	}

	public int score {
		get { return this._score; }
		set { if (this._score != value) { this._score = value; this._scoreText.text = this._score.ToString(); } }
	}

	public int scoreTop {
		get { return this._scoreTop; }
		// The top score is formatted into the localized instrument_top string.
		set { if (this._scoreTop != value) { this._scoreTop = value; this._scoreTopText.text = string.Format(LocaleManager.getString("instrument_top"), this._scoreTop); } }
	}

	public void show() {
		gameObject.SetActive(true);
	}

	public void hide() {
		gameObject.SetActive(false);
	}

	public void updateLocale() {
		// Resetting the stored value to -1 forces the setter to rebuild the text with the current
		// locale's format, even though the number is unchanged.
		var a = this._scoreTop;
		this._scoreTop = -1;
		this.scoreTop = a;
	}

	public void Awake() {
		var coinsTransform = transform.FindChild ("Coins");
		var scoreTransform = transform.FindChild ("Score");
		var scoreTopTransform = transform.FindChild ("ScoreTop");
		// Each Text lives in a child named Text under its section; Awake must run before any
		// setter, or the text fields are still null.
		this.pauseTransform = transform.FindChild ("PauseButton");
		this._coinsText = coinsTransform.FindChild ("Text").GetComponent<Text> ();
		this._scoreText = scoreTransform.FindChild ("Text").GetComponent<Text> ();
		this._scoreTopText = scoreTopTransform.FindChild ("Text").GetComponent<Text> ();
		this.coins = 0;
		this.score = 0;
		this.scoreTop = 0;
	}
}
}
