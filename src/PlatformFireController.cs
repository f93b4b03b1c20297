/*
 * Makes a platform that burns a player standing on it. Particles and sound grow stronger on
 * landing. After 3.5 seconds on a harmful platform, the player and its connected object switch to
 * Fly and are detached. A red tint that deepens with standing time is given to the player and
 * eased into the three piece materials.
 */
using branoren;
using UnityEngine;

namespace doodleRope
{
public class PlatformFireController : PlatformController
{
		private Material[] _materials;

		public override PlayerController player 
		{
			set
			{ 
				base.player = value;

				_spendTime = 0;

				// MinMaxCurve is a struct, so this copy is edited and written back below.
				ParticleSystem.MinMaxCurve emission = _particlesEmission.rate;

				if( value != null )
				{
					emission.constantMax = 50;
					emission.constantMin = 50;

					if( !isHarmless )
					{
						_actionAudioSource.Play();
					}

					_particles.startSpeed = 3;
				}
				else
				{
					emission.constantMax = 5;
					emission.constantMin = 5;

					_actionAudioSource.Stop();

					_particles.startSpeed = 0.75F;
				}

				_particlesEmission.rate = emission;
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
				}
				else
				{
					_particles.Play();
				}
			}
		}

		public override void reset()
		{
			base.reset();

			_spendTime = 0;
		}

		public override void Awake()
		{
			base.Awake();

			Renderer leftRenderer = leftTransform.GetComponent<Renderer>();
			Renderer middleRenderer = middleTransform.GetComponent<Renderer>();
			Renderer rightRenderer = rightTransform.GetComponent<Renderer>();

			_materials = new Material[] { leftRenderer.material, middleRenderer.material, rightRenderer.material };
		}

		private float _spendTime = 0;

		public override void Update()
		{
			base.Update();

			if( _player != null )
			{
				if( !isHarmless )
				{
					_spendTime += Time.deltaTime;

					Stats.setValue( "_spendTime", _spendTime, Color.red );

					float delta = 0.95F + (Random.value * 0.1F);
					Vector3 localScale = new Vector3( delta, delta, delta ) * 1;
					slicedTransform.localScale = Vector3.Lerp( slicedTransform.localScale, localScale, 0.25F ) ;

					if( _spendTime > 3.5F )
					{
						_player.connected.state = PlayerController.State.Fly;
						_player.state = PlayerController.State.Fly;
						player = null;

						SettingManager.instance.platformFallCount++;
					}
				}
			}

			// Green and blue fall with standing time, reaching (1, 0.5, 0.5) at 1.75 seconds and
			// pure red at 3.5. The materials move toward the target by half of deltaTime each
			// frame, so they lag behind it.
			Color color = new Color( 1, 1 - ( _spendTime / 3.5F ), 1 - ( _spendTime / 3.5F ) );

			if( player != null ) 
			{
				player.color = color;
			}
			foreach( Material material in _materials )
			{
				material.color = Color.Lerp( material.color, color, 0.5F * Time.deltaTime );
			}
		}
}
}
