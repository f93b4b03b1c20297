/*
 * Animates the overlay piece that PlatformController shows when a platform turns harmless. Setting
 * width stretches the middle piece along z and moves the end caps to match. deploy grows the
 * sliced part from zero, and displace shrinks the whole object before handing it to the pool.
 */
using UnityEngine;
using branoren;

namespace doodleRope
{
public class OverlayPlatformController : MonoBehaviour
{
	protected Renderer _middleRenderer;

	private float _lerp = -1;

	private float _widthNext = 1;
	private float _widthPrev = -1;

	public Transform slicedTransform;
	public Transform leftTransform;
	public Transform middleTransform;
	public Transform rightTransform;

	public float width
	{
		get { return _widthNext; }
		set
		{
			// A previous width of -1 marks the first set since OnEnable. The size is then applied
			// at once instead of springing from leftover scale.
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
		}
	}

	/// <summary>
	/// Reassigning the previous width swaps previous and next. After widths 1 then 2, reverting
	/// gives 1, and reverting again gives 2.
	/// </summary>
	public void revertWidth()
	{
		width = _widthPrev;
	}

	private float _deployLerp = -1;
	private float _displaceLerp = -1;

	public void deploy() 
	{
		slicedTransform.localScale = Vector3.zero;
		// Vector3.Lerp clamps its factor at 0, so starting at -0.5 holds zero scale for 0.1
		// seconds. The part then grows to full size over 0.2 seconds.
		_deployLerp = -0.5F;
	}

	private float velocity = 0.5F;
	private float elasticity = 0.6F;
	private float strength = 0.4F;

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
				
		// Each cap keeps its original offset multiplied by the width. A cap first at z -1.3 sits
		// at -2.6 when the width is 2.
		leftPosition.z = 	_originalLeftPosition.z * 	localScale.z;
		rightPosition.z = 	_originalRightPosition.z * 	localScale.z;
		
		leftTransform.localPosition = leftPosition;
		rightTransform.localPosition = rightPosition;
	}

	private Vector3 _originalLeftPosition;
	private Vector3 _originalRightPosition;

	public virtual void Awake()
	{
		_middleRenderer = middleTransform.GetComponent<Renderer>();

		_originalLeftPosition = leftTransform.localPosition;
		_originalRightPosition = rightTransform.localPosition;
	}

	public void OnEnable()
	{
		_widthPrev = -1;
	}

	public virtual void Update()
	{
		if( _lerp != -1 )
		{
			Vector3 localScale = middleTransform.localScale;
			float dist = _widthNext - localScale.z;
			
			// Damped spring. Velocity keeps 60% of its value and gains 40% of the remaining gap.
			// With velocity 0 and a gap of 1, the steps are 0.4, then 0.48, so the width overshoots
			// before settling.
			velocity = velocity * elasticity + dist * strength;
			localScale.z += velocity;
			
			updateSize( localScale );
		}

		if( _deployLerp != -1 )
		{
			_deployLerp = Mathf.Clamp( _deployLerp + 5 * Time.deltaTime, -1, 1 );

			slicedTransform.localScale = Vector3.Lerp( Vector3.zero, Vector3.one, _deployLerp );

			if( _deployLerp == 1 )
			{
				_deployLerp = -1;
			}
		}

		if( _displaceLerp != -1 )
		{
			_displaceLerp = Mathf.Clamp01( _displaceLerp + 5 * Time.deltaTime );
			transform.localScale = Vector3.Lerp( Vector3.one, Vector3.zero, _displaceLerp );

			if( _displaceLerp == 1 )
			{
				_displaceLerp = -1;
				ObjectPool.poolInstance( gameObject );
			}
		}
	}
}
}
