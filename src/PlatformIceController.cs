/*
 * Makes a harmful platform react to a player with ice effects. While a player stands on it, the
 * action sound and particles run, and both particle systems follow the player's x position every
 * frame.
 */
using UnityEngine;

namespace doodleRope
{
public class PlatformIceController : PlatformController
{
		private ParticleSystem _burstParticles;

		public override PlayerController player 
		{
			set
			{
				base.player = value;

				if( value != null && !isHarmless )
				{
					Vector3 playerPosition = value.transform.position;
					Vector3 particlesPosition = _burstParticles.transform.position;
					particlesPosition.x = playerPosition.x;
					_burstParticles.transform.position = particlesPosition;

					_actionAudioSource.Play();
					_particles.Play();
				}
				else
				{
					_actionAudioSource.Stop();
					_particles.Stop();
				}

				// The burst plays on any assignment while harmful, arriving or leaving. When a
				// player is set, it first moves to that player's x.
				if( !isHarmless ) 
				{
					_burstParticles.Play();
				}
			} 
		}
		public override bool isHarmless 
		{
			set
			{ 
				base.isHarmless = value;

				if( value )
				{
					_particles.Stop();
					_burstParticles.Stop();
				}
			}
		}

		public override void Awake()
		{
			base.Awake();

			Transform burstTransform = transform.FindChild( "BurstParticles" );

			_burstParticles = burstTransform.GetComponent<ParticleSystem>();
		}

		public override void Update()
		{
			base.Update();

			if( _player != null )
			{
				Vector3 playerPosition = _player.transform.position;
				Vector3 particlesPosition = _particles.transform.position;
				particlesPosition.x = playerPosition.x;
				
				_particles.transform.position = particlesPosition;
				_burstParticles.transform.position = particlesPosition;
			}
		}
}
}
