/*
 * Plays the game's sounds: each method plays, stops or schedules one AudioSource. Most sources are
 * found on named child objects in Awake, but the game-over and two voice sources are public fields
 * that are not set here. Delayed sounds use MonoBehaviour.Invoke with a method name. Each postpone
 * method cancels its pending calls first, so at most one of each call stays scheduled.
 */
using UnityEngine;

namespace doodleRope
{
	public class SoundManager : MonoBehaviour 
	{
		private AudioSource _buttonClickAudioSource;	
		private AudioSource _slideCharacterAudioSource;	
		private AudioSource _goldRefillAudioSource;	
		private AudioSource _topScoreAudioSource;	
		private AudioSource _boostBuyClickAudioSource;	
		private AudioSource _boostPassabilityApplyAudioSource;	
		private AudioSource _boostSizeApplyAudioSource;	
		private AudioSource _downfallAudioSource;	
		/// <summary>
		/// These are not assigned in Awake, so they must be set before the game-over or voice
		/// sounds play.
		/// </summary>
		public AudioSource _gameOverAudioSource;	
		public AudioSource _voice_01_AudioSource;	
		public AudioSource _voice_02_AudioSource;

		private AudioSource _fortuneWheelSpinAudioSource;	
		private AudioSource _fortuneWheelJackPotAudioSource;	
		private AudioSource _balloonInSoundAudioSource;	
		private AudioSource _balloonOutSoundAudioSource;	
		
		public void playButtonClick() 
		{
			_buttonClickAudioSource.Play();
		}
		
		/// <summary>
		/// Returns while the slide sound is still playing, so the calls made every frame during a
		/// carousel drag do not restart it.
		/// </summary>
		public void playSlideCharacter() 
		{
			if (_slideCharacterAudioSource.isPlaying) {
				return;
			}
			
			_slideCharacterAudioSource.Play();
		}
		
		public void playGoldRefill() 
		{
			_goldRefillAudioSource.Play();
		}
		
		public void playTopScore() 
		{
			_topScoreAudioSource.Play();
		}
		
		public void playBoosterBuy() 
		{
			_boostBuyClickAudioSource.Play();
		}
		
		public void playBoosterPassabilityApply() 
		{
			_boostPassabilityApplyAudioSource.Play();
		}
		
		public void playBoosterSizeApply() 
		{
			_boostSizeApplyAudioSource.Play();
		}
		
		public void cancelDownfall() 
		{
			// The check only guards CancelInvoke, which has no effect when nothing is pending.
			if (IsInvoking("downfallSoundInvoke")) { // invoking active
				
				CancelInvoke("downfallSoundInvoke");
			}
		}
		
		void downfallSoundInvoke() {
			_downfallAudioSource.Play();
		}
		
		public void postponeGameOver() 
		{
			cancelGameOver();
			
			// The timers start again from this call: the downfall sound plays after 1.25 seconds
			// and the game-over sound at 2 seconds, 0.75 seconds later.
			Invoke("downfallSoundInvoke", 1.25f);
			Invoke ("gameOverSoundInvoke", 2f);
		}
		
		/// <summary>
		/// Cancels both pending sounds, because it also calls cancelDownfall.
		/// </summary>
		public void cancelGameOver() 
		{
			cancelDownfall();
			
			if (IsInvoking("gameOverSoundInvoke")) { // invoking active
				
				CancelInvoke("gameOverSoundInvoke");
			}
		}
		
		void gameOverSoundInvoke() {
			_gameOverAudioSource.Play ();
		}
		
		public void postponeCharacterVoice() 
		{
			// Cancelling first makes repeated calls restart the 15-second wait instead of
			// scheduling several voice calls.
			cancelCharacterVoice();
			
			Invoke ("characterVoiceInvoke", 15f);
		}
		
		public void cancelCharacterVoice() 
		{
			if (IsInvoking("characterVoiceInvoke")) { // invoking active
				
				CancelInvoke("characterVoiceInvoke");
			}
		}
		
		void characterVoiceInvoke()
		{
			var value = UnityEngine.Random.value; // 0 .. 1.0
			
			// Random.value lies in 0..1, so each voice variation plays about half the time.
			if (value < 0.5) { // play first variation
				_voice_01_AudioSource.Play();
			}
			else { // play second variation
				_voice_02_AudioSource.Play();
			}
			
			// Schedules itself again, so once started a voice line plays every 15 seconds until
			// cancelCharacterVoice is called.
			postponeCharacterVoice();
		}
		
		public void playFortuneWheelSpin() 
		{
			_fortuneWheelSpinAudioSource.Play();	
		}
		
		public void stopFortuneWheelSpin() 
		{
			_fortuneWheelSpinAudioSource.Stop();	
		}
		
		public void playFortuneWheelJackPot() 
		{
			_fortuneWheelJackPotAudioSource.Play();	
		}
		
		public void playBalloonIn() 
		{
			_balloonInSoundAudioSource.Play();
		}
		
		public void playBalloonOut() 
		{
			_balloonOutSoundAudioSource.Play();
		}
		
		/// <summary>
		/// Each named child must exist and carry an AudioSource, otherwise these lookups throw.
		/// </summary>
		public void Awake()
		{
			_buttonClickAudioSource = transform.FindChild("ButtonClickSound").GetComponent<AudioSource>();
			_slideCharacterAudioSource = transform.FindChild("SlideCharacterSound").GetComponent<AudioSource>();
			_goldRefillAudioSource = transform.FindChild("GoldRefillSound").GetComponent<AudioSource>();
			_topScoreAudioSource = transform.FindChild("TopScoreSound").GetComponent<AudioSource>();
			_boostBuyClickAudioSource = transform.FindChild("BoostBuyClickSound").GetComponent<AudioSource>();
			_boostPassabilityApplyAudioSource = transform.FindChild("BoostPassabilityApplySound").GetComponent<AudioSource>();
			_boostSizeApplyAudioSource = transform.FindChild("BoostSizeApplySound").GetComponent<AudioSource>();
			_downfallAudioSource = transform.FindChild("DownfallSound").GetComponent<AudioSource>();
			_fortuneWheelSpinAudioSource = transform.FindChild("FortuneWheelSpinSound").GetComponent<AudioSource>();
			_fortuneWheelJackPotAudioSource = transform.FindChild("FortuneWheelJackPotSound").GetComponent<AudioSource>();
			_balloonInSoundAudioSource = transform.FindChild("BalloonInSound").GetComponent<AudioSource>();
			_balloonOutSoundAudioSource = transform.FindChild("BalloonOutSound").GetComponent<AudioSource>();	
		}
	}
}
