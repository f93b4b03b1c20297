/*
 * Makes a platform from three sand pieces that crumble under a player. Every 1.5 seconds on a
 * harmful platform, the current piece drops with rising speed and the next one becomes current.
 * When the third piece goes, the player and its connected object switch to Fly and the collider
 * turns off. Once that piece falls below -1000, respawn grows all pieces back from zero and turns
 * the collider on again.
 */
using branoren;
using UnityEngine;

namespace doodleRope
{
public class PlatformSandController : PlatformController
{
		private Transform _topTransform;
		private Transform _middleTransform;
		private Transform _bottomTransform;

		private Transform _fallingPartTransform;
		private float _fallingIncrement = 0;
		private Transform[] _transforms;
		private Vector3[] _localPositions;

		private int _transformIndex = 0;
		private Vector2 _localPosition;

		public override PlayerController player 
		{ 
			set
			{
				base.player = value;

				_spendTime = 0;

				if( value != null && !isHarmless )
				{
					_particles.Play();
				}
				else
				{
					_particles.Stop();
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
				}
			}
		}

		public void respawn()
		{
			_isSpawn = true;

			// The local named transform hides the component's own transform inside this loop.
			for( int i = 0; i < 3; ++i )
			{
				Transform transform = _transforms[ i ];
				transform.localPosition = _localPositions[ i ];
				transform.localScale = Vector3.zero;
			}
		}

		public override void reset()
		{
			base.reset();

			respawn();

			_spendTime = 0;
		}

		public override void OnEnable()
		{
			base.OnEnable();

			Collider2D collider2D = GetComponent<Collider2D>();
			collider2D.enabled = true;

			_fallingPartTransform = null;
			_transformIndex = 0;
			_isSpawn = false;

			// The first enable finds SandPlat-1 to SandPlat-3 and stores their starting positions.
			// Later enables put the pieces back there at full size.
			if( _transforms != null )
			{
				for( int i = 0; i < 3; ++i )
				{
					Transform transform = _transforms[ i ];
					transform.localPosition = _localPositions[ i ];
					transform.localScale = Vector3.one * 1;
				}
			}
			else
			{
				_transforms = new Transform[ 3 ];
				_localPositions = new Vector3[ 3 ];

				for( int i = 0; i < 3; ++i )
				{
					_transforms[i] = transform.FindChild( "SandPlat-" + ( i + 1 ) );
					_localPositions[i] = _transforms[i].localPosition;
				}
			}

			_localPosition = _transforms[_transformIndex].localPosition;
		}

		private bool _isSpawn = false;
		private float _spendTime = 0;

		public override void Update()
		{
			base.Update();

			if( _isSpawn )
			{
				Transform pieceTransform = null;
				for( int i = 0; i < 3; ++i )
				{
					pieceTransform = _transforms[i];
					pieceTransform.localScale = Vector3.Lerp( pieceTransform.localScale, Vector3.one * 1, 0.1F );
				}

				// All three pieces grow alike, so the last one stands for them all. Scale closes
				// 10% of the gap each frame (1 - 0.9^n), so it passes 0.975 after 36 frames.
				if( pieceTransform.localScale.x > 0.975F )
				{
					for( int i = 0; i < 3; ++i )
					{
						pieceTransform = _transforms[i];
						pieceTransform.localScale = Vector3.one;
					}

					Collider2D collider2D = GetComponent<Collider2D>();
					collider2D.enabled = true;

					_transformIndex = 0;
					_isSpawn = false;
				}
			}

			if( _player != null )
			{
				if( !isHarmless )
				{
					_spendTime += Time.deltaTime;

					Transform transform = _transforms[ _transformIndex ];

					float delta = 0.9F + (Random.value * 0.2F);
					Vector3 localScale = new Vector3( delta, delta, delta ) * 1;
					transform.localScale = Vector3.Lerp( transform.localScale, localScale, 0.25F ) ;

					Stats.setValue( "_spendTime", _spendTime, Color.yellow );

					if( _spendTime > 1.5F )
					{
						_transformIndex++;
						_spendTime = 0;

						_actionAudioSource.Play();

						if( _transformIndex == 3 )
						{
							_player.connected.state = PlayerController.State.Fly;
							_player.state = PlayerController.State.Fly;
							player = null;

							Collider2D collider2D = GetComponent<Collider2D>();
							collider2D.enabled = false;

							SettingManager.instance.platformFallCount++;
						}

						_fallingPartTransform = transform;
						_fallingIncrement = 2;
						_localPosition = transform.localPosition;
					}
				}
			}

			if( _fallingPartTransform != null )
			{
				Vector2 localPosition =  _fallingPartTransform.localPosition;
				// Speed is multiplied by 1.35 every frame. Starting from 2 at 60 frames per
				// second, the first step is about 0.067 units and the second about 0.09.
				localPosition.y -= _fallingIncrement * 2 * Time.smoothDeltaTime;
				_fallingIncrement *= 1.35F;

				_fallingPartTransform.localPosition = localPosition;

				if( _fallingPartTransform.localPosition.y < -1000 )
				{
					_fallingPartTransform = null;

					if( _transformIndex == 3 )
					{
						respawn();
					}
				}
			}
		}
}
}
