/*
 * Runs one level platform. The first time a player is assigned, it awards points and collects any
 * pending coin. It also holds pooled obstacle, decoration, bonus and leaderboard objects and
 * animates its width. When isHarmless turns true and a "PlatformSafe" child exists, the sliced
 * body shrinks to half over 0.2 seconds and is hidden. The overlay then appears at half size with
 * the same width and grows to full. destroy and OnEnable reset this state so a pooled platform can
 * be reused.
 */
using branoren;
using UnityEngine;

namespace doodleRope
{
public class PlatformController : MonoBehaviour
{
		// Properties =========================================================================================================
		[HideInInspector]
		public int index = 0;

		[HideInInspector]
		public bool isVisited;

		protected PlayerController _player;
		/// <summary>
		/// A pending bonus is collected, pooled and sounded once. Points go to both the game score
		/// and the social score only on the first assignment after OnEnable, since isVisited then
		/// stays true.
		/// </summary>
		public virtual PlayerController player
		{
			get { return _player; }
			set 
			{ 
				_player = value;

				if( _bonus != null )
				{
					CoinController coin = _bonus.GetComponent<CoinController>();
					coin.collect();

					ObjectPool.poolInstance( _bonus );

					_bonus = null;
					
					_player.soundManager.playCoin();
				}

				if( !isVisited )
				{
					GameStateManager.Score += points;
					SocialDecorator.instance.score += points;
				}

				isVisited = true;
			} 
		}

		public void playHit()
		{
			// Pitch is random between 0.85 and 1.15.
			_hitAudioSource.pitch = 0.85F + (Random.value * 0.3F);
			_hitAudioSource.Play();
		}

		private bool _isHarmless;
		public virtual bool isHarmless
		{
			get { return _isHarmless; }
			set 
			{
				// Only a change from false to true, on a platform with an overlay, starts the
				// shrink in Update. A repeated true does not start it.
				if( value )
				{
					if( _overlayTransform != null && _isHarmless == false )
					{
						_displaceLerp = 0;
					}
				}

				_isHarmless = value;
			}
		}


		[HideInInspector]
		public GameObject 	_leaderboard;
		protected GameObject 	_obstacle;
		protected GameObject 	_decoration;
		protected GameObject	_bonus;

		public Transform slicedTransform;
		public Transform leftTransform;
		public Transform middleTransform;
		public Transform rightTransform;
		private Transform _overlayTransform;
		private Vector3 _originalLeftPosition;
		private Vector3 _originalRightPosition;

		protected Renderer	 			_middleRenderer;
		protected AudioSource 			_actionAudioSource;
		protected AudioSource 			_hitAudioSource;
		protected AudioSource 			_boosterPassabilityAudioSource;
		protected AudioSource 			_boosterSizeAudioSource;
		protected BoxCollider2D 		_boxCollider;
		protected ParticleSystem 		_particles;
		protected ParticleSystem.EmissionModule 		_particlesEmission;

		public int points = 1;
		public string propName = string.Empty;

		private float _lerp = -1;

		private float _widthNext = 1;
		private float _widthPrev = -1;

		private float _deployLerp = -1;
		private float _displaceLerp = -1;

		private float velocity = 0.5F;
		private float elasticity = 0.6F;
		private float strength = 0.4F;
		
		public float slip = 0;

		public static float pitchSequencer = 1;

		public PlatformController nextPlatform;
		
		public float width
		{
			get { return _widthNext; }
			set
			{
				if( _widthPrev == -1 )
				{
					_widthPrev = _widthNext;
					_widthNext = value;
					
					Vector3 localScale = middleTransform.localScale;
					localScale.z = _widthNext;
					updateSize( localScale );
				}
				else
				{
					_widthPrev = _widthNext;
					_widthNext = value;
					
					if( _widthNext != _widthPrev )
					{
						_lerp = 0;
					}
				}

				// The collider takes the target width at once while the visuals are still
				// springing. A width of 1.5 gives a collider 3.9 wide.
				Vector2 size = _boxCollider.size;
				size.x = 2.6F * _widthNext;
				_boxCollider.size = size;
			}
		}

		public void revertWidth()
		{
			width = _widthPrev;
		}

		public void createBonus( string name )
		{
			_bonus = ObjectPool.getInstance( name );
			_bonus.transform.SetParent( transform, false );
			_bonus.transform.localPosition = new Vector3( 0, 1, -0.8F );
		}

		/// <summary>
		/// Picks the L or S variant of propName with equal odds and puts it at x -0.75 with depth
		/// between -0.5 and 0.5. It is turned by 0, 90, 180 or 270 degrees, because Random.Range
		/// with ints excludes 4.
		/// </summary>
		public void createDecoration()
		{
			string variationName;
			if( Random.value < 0.5F ) { variationName = "L"; } 
			else { variationName = "S"; }

			_decoration = ObjectPool.getInstance( propName + variationName );
			_decoration.transform.SetParent( slicedTransform, false );
			_decoration.transform.localPosition = new Vector3( -0.75F, 0,  Random.value - 0.5F );
			_decoration.transform.localRotation = Quaternion.AngleAxis( Random.Range( 0, 4 ) * 90, Vector3.up );
		}
		
		public void createObstacle( string name )
		{
			_obstacle = ObjectPool.getInstance( name );
			_obstacle.transform.SetParent( transform, false );
			if( Random.value < 0.5F ) 
			{
				_obstacle.transform.localPosition = new Vector3( -1, 0,  0 );
			} 
			else 
			{
				_obstacle.transform.localPosition = new Vector3( 1, 0,  0 );
			}
		}

		public void destroy()
		{
			if( _leaderboard != null ) 		{ ObjectPool.poolInstance( _leaderboard ); 	}
			if( _obstacle != null ) 		{ ObjectPool.poolInstance( _obstacle );		}
			if( _decoration != null ) 		{ ObjectPool.poolInstance( _decoration );	}
			if( _bonus != null ) 			{ ObjectPool.poolInstance( _bonus );		}

			nextPlatform = null;
			_leaderboard = null;
			_obstacle = null;
			_decoration = null;
			_bonus = null;

			// Undoes the shrink and resets width state, so a reused platform starts at full scale
			// and takes its next width without the spring.
			transform.localScale = Vector3.one;
			if( _overlayTransform != null ) { _overlayTransform.gameObject.SetActive( false ); }

			_lerp = -1;
			_deployLerp = -1;
			_displaceLerp = -1;
			_widthNext = 1;
			_widthPrev = -1;
		}

		public void displace()
		{
			_displaceLerp = 0;
		}

		public virtual void reset()
		{
			
		}

		private void updateSize( Vector3 localScale )
		{
			middleTransform.localScale = localScale;

			Vector3 leftPosition = leftTransform.localPosition;
			Vector3 rightPosition = rightTransform.localPosition;
				
			leftPosition.z = 	_originalLeftPosition.z * 	localScale.z;
			rightPosition.z = 	_originalRightPosition.z * 	localScale.z;

			leftTransform.localPosition = leftPosition;
			rightTransform.localPosition = rightPosition;
		}

		/// <summary>
		/// ActionSound, Particles and PlatformSafe may be missing and stay null. HitSound and both
		/// booster sounds are read with no null check.
		/// </summary>
		public virtual void Awake()
		{
			_middleRenderer = middleTransform.GetComponent<Renderer>();

			// Components
			if( transform.FindChild( "ActionSound" ) != null ) { _actionAudioSource = transform.FindChild( "ActionSound" ).GetComponent<AudioSource>(); }
			_hitAudioSource = transform.FindChild( "HitSound" ).GetComponent<AudioSource>();
			_boosterPassabilityAudioSource = transform.FindChild( "BoostPassabilitySound" ).GetComponent<AudioSource>();
			_boosterSizeAudioSource = transform.FindChild( "BoostSizeSound" ).GetComponent<AudioSource>();
			_boxCollider = GetComponent<BoxCollider2D>();

			Transform particlesTransform = transform.FindChild( "Particles" );
			if( particlesTransform != null )
			{
				_particles = particlesTransform.GetComponent<ParticleSystem>();
				_particlesEmission = _particles.emission;
			}

			_originalLeftPosition = leftTransform.localPosition;
			_originalRightPosition = rightTransform.localPosition;

			_overlayTransform = transform.FindChild( "PlatformSafe" );
		}

		public void OnDrawGizmos()
		{
			if( nextPlatform != null )
			{
				Vector3 to = nextPlatform.transform.position - 	transform.position;

				GizmosLite.color = Color.grey;
				GizmosLite.drawArrowXY( transform.position, to, 0.65f, 25f );
			}		
		}

		public virtual void OnEnable()
		{
			// Goes through the virtual setter so subclass reactions run. Because the value is
			// false, no shrink starts.
			isHarmless = false;
			isVisited = false;

			if( _overlayTransform != null )
			{
				_overlayTransform.gameObject.SetActive( false );
				_overlayTransform.localScale = Vector3.one;
			}
			
			slicedTransform.gameObject.SetActive( true );
			slicedTransform.localScale = Vector3.one;

			_widthPrev = -1;
		}

		public void OnCollisionEnter2D( Collision2D collision )
		{
			if( collision.gameObject.CompareTag( "Player" ) )
			{
				if( collision.enabled )
				{
				}
			}
		}

		public virtual void Update()
		{
			if( _lerp != -1 )
			{
				Vector3 localScale = middleTransform.localScale;
				float dist = _widthNext - localScale.z;

				velocity = velocity * elasticity + dist * strength;
				localScale.z += velocity;
			
				updateSize( localScale );
			}

			if( _deployLerp != -1 )
			{
				// The factor is clamped at 0, and the overlay is resized only above 0. Reaching 1
				// ends the animation.
				_deployLerp = Mathf.Clamp( _deployLerp + 5 * Time.deltaTime, 0, 1 );

				if( _deployLerp > 0 )
				{
					_overlayTransform.localScale = Vector3.Lerp( Vector3.one * 0.5F, Vector3.one, _deployLerp );

					if( _deployLerp == 1 )
					{
						_deployLerp = -1;
					}
				}
			}

			if( _displaceLerp != -1 )
			{
				_displaceLerp = Mathf.Clamp01( _displaceLerp + 5 * Time.deltaTime );
				slicedTransform.localScale = Vector3.Lerp( Vector3.one, Vector3.one * 0.5F, _displaceLerp );

				// At the end of the shrink the overlay takes over. It is shown at half size with
				// this width and grown back to full by the branch above on later frames, while the
				// sliced body is hidden.
				if( _displaceLerp == 1 )
				{
					_displaceLerp = -1;

					OverlayPlatformController platform = _overlayTransform.GetComponent<OverlayPlatformController>();
					platform.gameObject.SetActive( true );
					platform.transform.localScale = Vector3.one * 0.5f;
					platform.width = width;

					_deployLerp = 0;

					slicedTransform.gameObject.SetActive( false );
				}
			}
		}
}
}
