/*
 * Shows one character entry in a carousel. init places the item empty at the origin with zero
 * scale. The first time it becomes visible it fetches two character models from the object pool,
 * lays them side by side under itself and sets their saturation from availability. Update then
 * eases saturation toward 1 or 0. destroy hands both models back to the pool, so the next
 * OnBecameVisible fetches them again.
 */
using System;
using branoren;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace doodleRope
{
public class MarketItemRenderer : MonoBehaviourProxy
{
	private readonly Vector3 _itemScale = Vector3.one;
	private readonly Vector3 _itemSelectedScale = Vector3.one * 1.5F;
	
	private int _index = 0;
	
	private string _characterName;
	public string characterName { get { return _characterName; } }

	private string _characterAlias;
	public string characterAlias { get { return _characterAlias; } }

	private bool _isAvailable;
	public bool isAvailable 
	{ 
		get { return _isAvailable; }
		set { _isAvailable = value; }
	}

	private bool _selected;

	public int index 
	{
		get { return _index; }
	}
	public bool selected
	{
		get {  return _selected ; } 
		set {
  			_selected = value;
		}
	}

	private MarketController _parentList;
	public MarketController parentList 
	{
		get { return _parentList ; }
		set
		{
			// The reparenting below keeps local values, because its second argument is false,
			// rather than preserving the world pose.
			_parentList = value;
			
			// Make the item a child of the carousel list.
			transform.SetParent(value.transform.FindChild("CarouselList"), false);
		}
	}

	protected Transform contentTransform;
	protected Transform content_2_Transform;
	protected float _lerp = -1;
	protected float _angleIncrement;
	protected float _angle;

	private float _saturation = -1;

	/// <summary>
	/// Scale is set to zero here and nothing in this class raises it again. Availability starts
	/// false, so without a later change the fade heads toward saturation 0.
	/// </summary>
	public void init( int index, string characterName, string characterAlias )
	{
		_index = index;
		_characterName = characterName;
		_characterAlias = characterAlias;

		_angleIncrement = 0.5F;
		_angle = 90;
		isAvailable = false;

		mouseEnabled = true;
		collider.enabled = true;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.zero;
	}

	public void destroy()
	{
		// Nulling the references afterwards makes the models count as unloaded, so OnBecameVisible
		// fetches fresh instances the next time.
		if( contentTransform )
		{
			ObjectPool.poolInstance( contentTransform.gameObject );
		}

		if( content_2_Transform )
		{
			ObjectPool.poolInstance( content_2_Transform.gameObject );
		}

		contentTransform = null;
		content_2_Transform = null;
		_parentList = null;
		_selected = false;
	}

	public static void setLayerRecursively( GameObject gameObject, int layerNumber ) 
	{
		Transform[] transforms = gameObject.GetComponentsInChildren<Transform>( true );

		foreach( Transform trans in transforms )
		{
			trans.gameObject.layer = layerNumber;
		}
	}

	public static void disableShadows( GameObject gameObject ) 
	{
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>( true );
		
		foreach( Renderer renderer in renderers )
		{
			renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			renderer.receiveShadows = false;
		}
	}

	/// <summary>
	/// Materials are touched only when the value changes, so repeated equal writes do nothing.
	/// Reading Renderer.material gives each renderer its own material instance, so other objects
	/// that share the asset are unaffected.
	/// </summary>
	public float saturation 
	{
		get { return _saturation; }
		set
		{
			if( _saturation != value )
			{
				_saturation = value;

				Renderer[] childRenderers = transform.GetComponentsInChildren<Renderer>();
				foreach( Renderer childRenderer in childRenderers )
				{
					Material material = childRenderer.material;
					material.SetFloat( "_Saturation", value );
				}
			}
		}
	}

	public void OnBecameVisible()
	{
		Console.trace( "OnBecameVisible(): " + characterName + ", " + isAvailable );
		
		// Each character needs two pooled prefabs keyed by its name plus "1" or "2". They are
		// loaded from "Characters/" when the pool has none.
		if( contentTransform == null )
		{
				if( !ObjectPool.hasInstance( characterName + "1" ) )
				{
					 ObjectPool.poolInstanceFromResourses( "Characters/" + characterName + "1", 1 );
				}			

				if( !ObjectPool.hasInstance( characterName + "2" ) )
				{
					ObjectPool.poolInstanceFromResourses( "Characters/" + characterName + "2", 1 );
				}			

			GameObject contentGameObject = ObjectPool.getInstance( characterName + "1" );
			GameObject content_2_GameObject = ObjectPool.getInstance( characterName + "2" );

			contentTransform = contentGameObject.transform;
			content_2_Transform = content_2_GameObject.transform;

			contentTransform.SetParent( transform, false );
			content_2_Transform.SetParent( transform, false );

				float charHeight = DoodleRope.instance.market.getCharacterHeight( characterName );
				float charWidth = DoodleRope.instance.market.getCharacterWidth( characterName );

			// The two models are mirrored around the item centre and split in depth. With width
			// 0.5 and height 2, they land at (-0.5, 1, -0.25) and (0.5, 1, 0.25).
			contentTransform.localPosition 	= new Vector3( -charWidth, charHeight-1, -0.25F );
			contentTransform.localRotation = Quaternion.identity;
			contentTransform.localScale = Vector3.one;
			
			content_2_Transform.localPosition	= new Vector3( charWidth, charHeight-1, 0.25F );
			content_2_Transform.localRotation = Quaternion.identity;
			content_2_Transform.localScale = Vector3.one;
				
			setLayerRecursively( contentTransform.gameObject, LayerMask.NameToLayer( "UI" ) );
			disableShadows( contentTransform.gameObject );

			setLayerRecursively( content_2_Transform.gameObject, LayerMask.NameToLayer( "UI" ) );
			disableShadows( content_2_Transform.gameObject );

			// Resetting to -1 gets past the setter's equality check. The 1 or 0 below therefore
			// reaches the new materials even if the field already held that value from an earlier
			// use.
			_saturation = -1;

			// Setting the initial saturation level:
			if( isAvailable )
			{
				saturation = 1;
			}
			else
			{
				saturation = 0;
			}
		}
	}

	/// <summary>
	/// Fades run only once models are loaded. Saturation rises 1 per second and falls 1.5 per
	/// second, so a full fade in takes 1 second and a fade out about 0.67 seconds.
	/// </summary>
	public void Update()
	{
		if( contentTransform )
		{
			if( isAvailable )
			{
				if( saturation < 1 )
				{
					saturation = Mathf.Clamp01( saturation + 1 * Time.deltaTime );
				}
			}
			else
			{
				if( saturation > 0 )
				{
					saturation = Mathf.Clamp01( saturation - 1.5F * Time.deltaTime );
				}
			}
		}
	}
}
}
