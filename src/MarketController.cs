using System.Collections.Generic;
using UnityEngine;

using branoren;

namespace doodleRope
{
	public class MarketController : MonoBehaviour
	{
		public const int CharacterPrice = 199;
		
		public const int STATE_SHOW_ROOM = 0; // showing products list with Equip and Back buttons
		public const int STATE_LOTTERY = 1; // showing products list with Equip, Lottery, Slot and Rolete buttons
		
		public const int STATE_GIFT = 2; // showing products list with Equip, Purchase and Elastik button
		
		private bool _isPlayerRewarded = false;
		
		/// <summary>
		/// Array order is the carousel order and the item index; name is the key used by the
		/// lookups below.
		/// </summary>
		private readonly MarketItemData[] vehicles = new MarketItemData[] 
		{ // rarity 0: 100%, 1: 90%, 2: 80%, 3: 70%, 4: 60%, 5: 50%, 6: 40%, 7: 30%, 8: 20%, 9: 10%, 10: 0% of luck
			new MarketItemData() {name = "Char6", alias = "Panda", height = 1.0f, width = 0.9f, rarity = 0},
			new MarketItemData() {name = "Char4", alias = "Fireman", height = 1.0f, width = 0.55f, rarity = 10},
			new MarketItemData() {name = "Char2", alias = "Sumo", height = 1.00f, width = 0.90f, rarity = 10},
			new MarketItemData() {name = "Char5", alias = "Monkey", height = 1.15f, width = 0.6f, rarity = 10},
			new MarketItemData() {name = "Char3", alias = "Bandit", height = 1.2f, width = 0.75f, rarity = 10},
			new MarketItemData() {name = "Char1", alias = "Alpinist", height = 1.30f, width = 0.75f, rarity = 10}
		};
		
		/// <summary>
		/// Linear lookup by name. An unknown name throws rather than returning a default, and
		/// getCharacterWidth and getCharacterAlias below behave the same way.
		/// </summary>
		public float getCharacterHeight(string bundleName)
		{
			for (var i = 0; i < vehicles.Length; i++) 
			{
				var vehicleObj = vehicles[i];
				
				if (vehicleObj.name == bundleName) 
				{
					return vehicleObj.height;
				}
			}
			
			throw new UnityException("Cannot find character '" + bundleName + "'");
		}
		
		public float getCharacterWidth(string bundleName)
		{
			for (var i = 0; i < vehicles.Length; i++) 
			{
				var vehicleObj = vehicles[i];
				
				if (vehicleObj.name == bundleName) 
				{
					return vehicleObj.width;
				}
			}
			
			throw new UnityException("Cannot find character '" + bundleName + "'");
		}
		
		public string getCharacterAlias(string bundleName) 
		{
			for (var i = 0; i < vehicles.Length; i++) 
			{
				var vehicleObj = vehicles[i];
				
				if (vehicleObj.name == bundleName) 
				{
					return vehicleObj.alias;
				}
			}
			
			throw new UnityException("Cannot find character '" + bundleName + "'");
		}
		
		public int characterCount {get {return vehicles.Length;}}

		/// <summary>
		/// The swipe area is the middle half of the screen height, full width. It is measured once
		/// when the object is created, so later screen changes do not update it.
		/// </summary>
		public readonly Rect scrollRect = new Rect(0f, Screen.height * 0.25f, Screen.width, Screen.height * 0.50f);
		
		[SerializeField]
		private int _state = -1; // STATE_SHOW_ROOM, STATE_LOTTERY or STATE_GIFT - change room, Lottery or Gift pack room type
		public int state { 
			get {return _state;}
			set
			{
				_state = value;
			}
		}
		
		private List<MarketItemRenderer> _itemRendererList = new List<MarketItemRenderer>();
		
		private int _selectedIndex = -1; // selected character index
		
		public bool mouseEnabled {
			set
			{
				for (var i = 0; i < _itemRendererList.Count; i++) 
				{
					var itemRenderer = _itemRendererList[i];	
					
					itemRenderer.mouseEnabled = value;
				}
			}
		}

		MarketPanel marketPanel {get {return DoodleRope.instance.marketPanel;}}
		
		///
		/// Market main stuff
		///
		
		private MarketItemRenderer _selectedItem;	
		/// <summary>
		/// Setting a null value throws. Every renderer is deselected first, so exactly one stays
		/// selected.
		/// </summary>
		public MarketItemRenderer selectedItem {
			get {return _selectedItem;}
			set
			{
				for (var i = 0; i < _itemRendererList.Count; i++) 
				{
					var itemRenderer = _itemRendererList[i];	
					itemRenderer.selected = false; // deselect others
				}
				
				_selectedIndex = value.index; // set a new selection
				
				_selectedItem = value;
				
				_selectedItem.selected = true;
				
				marketPanel.item = value; // update a info about selected item
			}
		}

		private void onPanelClick(CustomEvent customEvent)
		{
			Console.trace("onPanelClick: " + _enabled);
			
			if (!_enabled) 
			{
				// An empty list means the market is already closed, so the click does nothing.
				if (_itemRendererList.Count == 0) // cant' be close in animation	
				{
					return;
				}
				
				close();
				
				marketPanel.close(); // close PurchaseMarketPanel too
			}
		}
		
		private void onItemRendererClick(CustomEvent customEvent) 
		{	
			Console.trace("onItemRendererClick");
			
			// Clicking the item that is already selected does nothing.
			if (selectedItem == customEvent.target as MarketItemRenderer) // second click
			{
				Console.trace("second click");
				
				return;
			}
			
			selectedItem = customEvent.target as MarketItemRenderer;
			
			// Starts a fresh ease that moves the newly selected item to the center.
			_scrollToPosition = 1f; // re-arrange items to position
			
			marketPanel.updateGui();
		}
		
		/// <summary>
		/// Indexes renderers by vehicle position, so the market must be open with one renderer per
		/// vehicle. The vehicleName argument is not used.
		/// </summary>
		public void updateVehicles(string vehicleName) // enable or disable available character in Show room mode
		{
			Console.trace("updateVehicles()");
			
			if (state == MarketController.STATE_SHOW_ROOM) 
			{
				for (var i = 0; i < vehicles.Length; i++) 
				{
					var isAvailable = SettingManager.instance.isCharacterAvailable(vehicles[i].name); // to show opened or locked
					
					var itemRenderer = _itemRendererList[i];
					
					itemRenderer.isAvailable = isAvailable;
					
					itemRenderer.mouseEnabled = true; // but enabled in Show room mode
				}
			}
		}
		
		///
		/// Selection
		///  
		
		private bool _enabled; // UserActions enabled
		
		private float _inputDelay;
		
		private Transform _carouselTransform;
		
		private float itemAreaWidth;
		
		public void open(int selectedIndex = -1, bool isPlayerRewarded = false) 
		{
			_selectedItem = null; // when no one selected currently
			
			_enabled = true; // user interaction mode
			
			_carouselTransform = this.transform.FindChild("CarouselList"); // carousel - "container" with itemRenderers
			
			gameObject.SetActive(true); // turn ON a display
			
			_inputDelay = 0f; // no input delays
			
			itemAreaWidth = Screen.width / 2.25f; // width of item display area
			
			state = MarketController.STATE_SHOW_ROOM; // default mode always
			
			_isPlayerRewarded = isPlayerRewarded;
			
			// ObjectPool
			
			if (!ObjectPool.hasInstance("MarketItemRenderer")) { // not create yet
				
				// The pool is filled once with one renderer per vehicle; later opens reuse the
				// pooled objects.
				ObjectPool.poolInstanceFromResourses("MarketItemRenderer", vehicles.Length);
			}
			
			for (var i = 0; i < vehicles.Length; i++) 
			{
				var isAvailable = SettingManager.instance.isCharacterAvailable(vehicles[i].name); // to show opened or locked
				
				var itemRendererObj = ObjectPool.getInstance("MarketItemRenderer");
				
				var itemRenderer = itemRendererObj.GetComponent<MarketItemRenderer>();
				
				itemRenderer.init(i, vehicles[i].name, vehicles[i].alias);
				
				itemRenderer.isAvailable = isAvailable;
				
				_itemRendererList.Add(itemRenderer); // add to list
				itemRenderer.addEventListener("click", onItemRendererClick); // tap selects the item
			}
			
			if (selectedIndex != -1) // store selected index
			{
				_selectedIndex = selectedIndex;
			}
			else // character currently equipped
			{
				var vehicleName = SettingManager.instance.character; // current selected character
				Console.trace("vehicleName = " + vehicleName);
				
				for (var i = 0; i < vehicles.Length; i++) 
				{
					if (vehicleName == vehicles[i].name) 
					{
						_selectedIndex = i; // try to find
						
						break;
					}
				}
			}
			
			// If neither the argument nor the equipped name matches, _selectedIndex keeps its
			// earlier value, and -1 would throw here.
			selectedItem = _itemRendererList[_selectedIndex]; // set selected character (settings select)
			
			for (var i = 0; i < _itemRendererList.Count; i++) // put all item renderers on "carousel" rotation list circle
			{
				var itemRenderer = _itemRendererList[i];
				
				itemRenderer.parentList = this; // give the reference
				
				// Items are placed out of view until the first updateList call positions them.
				itemRenderer.localPosition = new Vector3(0f, 1000f, 500f); // outisde of bounds
			}
			
			_mouseVelocity = Vector2.zero; // for simulate a control inertia lag
			
			_lastPosition = Vector2.zero; // last finger touch position (or mouse button use on Desktop builds)
			
			_scrollToPosition = 0;  // to reposition stickman to center, count as percent value 1 - 0 (100 - 0%)
			
			// Items take up only half the circle: with 6 items each step is PI/6 (30 degrees), so
			// they span 150 degrees.
			_sectorAngle = (2f * Mathf.PI) / (_itemRendererList.Count * 2f); // divide circle into pieces
			
			// The selected item is placed at -PI/2, which updateList treats as the front-center
			// slot.
			_scroll = -(_selectedIndex * _sectorAngle + (Mathf.PI / 2)); // scroll circle angle
			
			_scrollOriginal = _scroll; // original scroll
		}
		
		public void close() // just destroy and back
		{
			for (var i = 0; i < _itemRendererList.Count; i++) 
			{
				var itemRenderer = _itemRendererList[i];
				
				itemRenderer.removeEventListener("click", onItemRendererClick);
				itemRenderer.destroy(); // clean up
				
				ObjectPool.poolInstance(itemRenderer.gameObject); // reference back (not really destroyed instantly)
			}
			
			// Clearing the list also stops Update from driving the carousel.
			_itemRendererList.Clear(); // no more next time, instantiate again
			
			gameObject.SetActive(false); // turn OFF a display
		}
		
		float _scrollOriginal; // original state scroll of rotation circle
		
		float _sectorAngle;
		
		float _scrollToPosition; // scroll smooth to center
		
		float _scroll; // circle angle rotation
		
		float degToRad(float angle) { // convert degrees to radians
			return (angle * Mathf.Deg2Rad);
		}
		
		float radToDeg(float angle) { // convert radians to degrees
			return (angle * Mathf.Rad2Deg);
		}
		
		void updateList() { // circle list - iterate itemRenderers in circle		
			for (var i = 0; i < _itemRendererList.Count; i++) 
			{
				var angle = _scroll + (i * _sectorAngle);
				
				var position = new Vector3();	 // 3D position container
				
				position.x = 6.5f * Mathf.Cos(angle);
				position.z = 6.5f * Mathf.Sin(angle);
				
				// An item is opaque only within about ±0.3 rad of -PI/2. At 0.15 rad off, alpha =
				// -4*0.0225+0.35 = 0.26.
				float alpha = -4 * Mathf.Pow((-Mathf.PI / 2) - angle, 2) + 0.35f;
				
				alpha = Mathf.Clamp01 (alpha);
				
				// While a drag is on, whichever item passes the 0.1 alpha threshold becomes the
				// selection, so dragging changes it without a click and a tap's selection stays.
				if (alpha > 0.1d && _selectedIndex != i && _lastPosition.sqrMagnitude != 0) { // dispatch selection among a circle
					
					_selectedIndex = i; // currently most visible
					
					_selectedItem = _itemRendererList[_selectedIndex];
					
					marketPanel.item = _selectedItem; // update info
					
					marketPanel.updateGui();
					
					Console.trace("new selection: " + _selectedIndex);
				}
				
				// Rotating by the angle minus 90 degrees keeps each item turned toward the
				// circle's center.
				Quaternion rotation = Quaternion.AngleAxis(radToDeg(angle)- 90f, Vector3.up); // rotate to face the center
				
				Vector3 scale = new Vector3(); // do bigger one by alpha
				
				// sin(PI+angle) equals 1 at -PI/2, so the front item gets scale 1 + alpha; items
				// behind shrink toward 0.
				scale.x = 0.5f + Mathf.Sin(Mathf.PI + angle) * 0.5f + alpha;
				
				scale.y = scale.x; // uniform scale
				
				scale.z = scale.x; // uniform scale
				
				var itemRenderer = _itemRendererList[i];
				
				itemRenderer.localPosition = position; // 3D position
				
				itemRenderer.localRotation = rotation; // 3D rotate
				
				itemRenderer.localScale = scale; // 3D scale
			}
		}
		
		Vector2 _mouseVelocity = Vector2.zero; // vector with [x, y] values with amount of input movement on display
		
		Vector2 _lastPosition = Vector2.zero; // last finger touch position (or mouse button use on Desktop builds)
		
		void updateScroll() { // slip items in a circle rotation list by horizontal touch gesture
			
			// Input is read only when _inputDelay is exactly 0; easing and inertia below still run
			// either way.
			if (_inputDelay == 0 ) // inputControl not locked, touch or mouse click enabled
			{
				if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) { // mobiles touch tracks
					
					if (Input.touchCount > 0) { // screen touch
						
						Touch touch = Input.GetTouch(0); // get first touch

						if (scrollRect.Contains(touch.position) && (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)) 
						{
							Vector2 mousePosition = touch.position;
							
							// A zero last position means a new drag, so the first sample adds no
							// velocity and avoids a jump from the origin.
							if (_lastPosition.sqrMagnitude != 0)  // lastPosition != Vector2.zero
							{
								_mouseVelocity = Vector2.Lerp(_mouseVelocity, mousePosition - _lastPosition, 15 * Time.deltaTime); // to simulate inertia
								
								DoodleRope.instance.soundManager.playSlideCharacter(); // play a tracking sound
							}
							
							_lastPosition = mousePosition; // store
							
							_scrollToPosition = 0f; // disable center repositioning
						} else { // outside this screen area or touch ended
							
							_lastPosition = Vector2.zero; // doesn't need to keep track
							
							_scrollToPosition = 1f; // need to reposition itemRenderer selected to center
						}
						
					} else { // finger up
						
						_lastPosition = Vector2.zero; // doesn't need to keep track
						
						_scrollToPosition = 1f; // need to reposition itemRenderer selected to center
					}
					
				} else { // standalone desktop - just use mouse
					
					if (scrollRect.Contains(Input.mousePosition) && Input.GetMouseButton(0)) {
						
						Vector2 mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
						
						if (_lastPosition.sqrMagnitude != 0)  // lastPosition != Vector2.zero
						{
							_mouseVelocity = Vector2.Lerp(_mouseVelocity, mousePosition - _lastPosition, 15 * Time.deltaTime); // to simulate inertia
							
							DoodleRope.instance.soundManager.playSlideCharacter(); // play a tracking sound
						}
						
						_lastPosition = mousePosition; // store
						
						_scrollToPosition = 0f; // disable center repositioning
						
					} else {
						
						_lastPosition = Vector2.zero; // doesn't need to keep track as mouse button not pressing
						
						_scrollToPosition = 1f; // need to reposition itemRenderer selected to center
					}
				}
			}
			
			float angleMin = -Mathf.PI / 2; // start point -90 degree
			
			// With 6 items at PI/6 each, the end angle is -(5*PI/6 + PI/2), which puts the last
			// item at the front.
			float angleMax = -((_itemRendererList.Count - 1) * _sectorAngle + (Mathf.PI / 2)); // end point
			
			if (_scroll > angleMin) { // reposition back		
				
				// The overshoot past an end also damps velocity: at 1 rad out the factor is 0, and
				// at 0.5 rad it is 0.75.
				float angle = -Mathf.Pow(_scroll - angleMin, 2) + 1;
				
				angle = Mathf.Clamp01 (angle); // 0 - 1: decelerate smooth
				
				_mouseVelocity *= angle; // decelerate this vector too near +/- at scroll reposition
				
				_scroll = Mathf.Lerp(_scroll, angleMin, 8 * Time.smoothDeltaTime); // non linearly and delayed
				
			} else {
				
				if (_scroll < angleMax) { // reposition another way
					
					float angle = -Mathf.Pow(_scroll - angleMax, 2) + 1;
					
					angle = Mathf.Clamp01 (angle); // 0 - 1: decelerate smooth
					
					_mouseVelocity *= angle; // decelerate this vector too near +/- at scroll reposition
					
					_scroll = Mathf.Lerp(_scroll, angleMax, 8 * Time.smoothDeltaTime); // non linearly and delayed
				}
			}
			
			if (_scrollToPosition > 0) // to proper (center) position itemRenderer
			{
				_scrollToPosition = Mathf.Clamp01 (_scrollToPosition - 6.75f * Time.smoothDeltaTime);
				
				// When _scrollToPosition reaches 0 the weight is 1, so the selected item ends
				// exactly at -PI/2.
				_scroll = Mathf.Lerp(_scroll, -(_selectedIndex * _sectorAngle + (Mathf.PI / 2)), 1f - LerpEase.easeInOut(_scrollToPosition));  
			}
			
			// The horizontal drag velocity is turned into angle at 0.0045 rad per pixel per frame,
			// then decays at 4.2 per second.
			_scroll = Mathf.Lerp (_scroll, _scroll + _mouseVelocity.x * 0.0045f, 15 * Time.smoothDeltaTime); // inertion

			_mouseVelocity *= (1 - 4.2f * Time.smoothDeltaTime); // decelerate to zero
		}
		
		public void Update() { // update every frame transformations, animation

			if (_itemRendererList.Count > 0) {
				
				updateScroll(); // for proper swipes
				
				updateList(); // renderers update
			}
		}
	}

	class MarketItemData {
		
		private string _name;
		
		public string name {get {return _name;} set {_name = value;}} 
		
		private string _alias;
		
		public string alias {get {return _alias;} set {_alias = value;}}
		
		/// <summary>
		/// Values set through the property are clamped to 0..10.
		/// </summary>
		private int _rarity = 10; // max 10 min 0
		public int rarity {
			get {
				return _rarity;
			}
			set {
				_rarity = Mathf.Clamp(value, 0, 10);
			}
		}
		
		private float _height = 1.0f;
		
		public float height {get {return _height;} set {_height = value;}}
		
		private float _width = 1.0f;
		
		public float width {get {return _width;} set {_width = value;}}
	}
}
