/*
 * Plays the player's coin and jump sounds through AudioSource components found on named child
 * objects in Awake, which must run before any play call.
 */
using UnityEngine;

namespace doodleRope 
{
	public class PlayerSoundManager : MonoBehaviour 
	{
		[Tooltip("Array of jump sound variations.")]
		public AudioClip[] jumps;
		
		[Tooltip("Array of hit sound variations.")]
		public AudioClip[] hits;
		
		private AudioSource _coinAudioSource;
		private AudioSource _jumpAudioSource;
		private AudioSource _hitAudioSource;
		
		private int _jumpIndex = -1;
		private int _hitIndex = -1;
		
		public void playCoin() 
		{
			_coinAudioSource.Play();
		}
		
		/// <summary>
		/// Returns while a jump sound is still playing, so rapid jumps do not cut each other off;
		/// otherwise it picks a random clip and a pitch between 0.85 and 1.15.
		/// </summary>
		public void playJump() 
		{	
			if (_jumpAudioSource.isPlaying) 
			{
				return;
			}	
			
			_jumpIndex = UnityEngine.Random.Range(0, jumps.Length);
			_jumpAudioSource.clip = jumps[_jumpIndex];
			
			_jumpAudioSource.pitch = 0.85f + UnityEngine.Random.value * 0.3f;
			
			_jumpAudioSource.Play();
		}
		
		public void Awake()
		{
			_coinAudioSource = transform.FindChild("CoinSound").GetComponent<AudioSource>();
			_jumpAudioSource = transform.FindChild("JumpSound").GetComponent<AudioSource>();
		}
	}
}
