/*
 * Renders a scene through a pair of cameras into off-screen buffers and merges the two images into
 * one picture. activate picks the cameras and either renders at once or arms a timer that Update
 * advances each frame. makePicture only fills the render textures. getScreenshotByIndex later
 * copies them into textures and combines them, so it returns whatever the last render produced.
 * Start must run before activate and before any read, since it creates the three buffers.
 */
using UnityEngine;
using UnityEngine.UI;

using branoren;

namespace doodleRope 
{
	public class PaparazzoController : MonoBehaviour
	{
		private const int width = 800;
		private const int height = 800;
	
		private const int _count = 1;

		private ScreenshotData _screenShotBackground;
		private ScreenshotData _screenShotForeground;
		private ScreenshotData _screenShotResult;

		private Camera _cameraCurrent;
		private Camera _cameraForegroundCurrent;

		private float _delay;
		/// <summary>
		/// -1 means no capture is pending, and Update ignores the timer until activate sets it to
		/// 0.
		/// </summary>
		private float _counter = -1;


		public ScreenshotData getScreenshotByIndex(int index) {
			_screenShotBackground.readPixels();
			_screenShotForeground.readPixels();

			// Each call creates a new Texture2D, so the one it replaces is destroyed.
			Destroy(_screenShotResult.texture);
			_screenShotResult.texture = combine(_screenShotBackground.texture, _screenShotForeground.texture);

			return _screenShotResult;
		}

		public void activate(float delay, Camera camera, Camera foreground, string characterName = ""){
			Console.trace("PaparazzoController::activate()");

			// The name goes on the result that getScreenshotByIndex returns.
			_screenShotResult.name = characterName;

			_cameraCurrent = camera;
			_cameraForegroundCurrent = foreground;

			if(delay == 0) {
				makePicture();
			} else {
				// A random extra of up to half a second is added; for a delay of 2 the picture is
				// taken between 2 and 2.5 seconds later.
				_delay = delay + Random.value * 0.5f;
				_counter = 0;
			}
		}

		public Texture2D combine(Texture2D aBaseTexture, Texture2D aToCopyTexture)
		{
			int width = aBaseTexture.width;
			int height = aBaseTexture.height;
			Texture2D newtexture = new Texture2D(width, height, TextureFormat.RGBA32, false);
			Color[] base_colors = aBaseTexture.GetPixels();
			Color[] to_copy_colors = aToCopyTexture.GetPixels();
			
			Color[] merged_colors = new Color[base_colors.Length];
			int pixel_count = base_colors.Length;
			for(int i = 0;i < pixel_count;i++)
			{
				// A black foreground pixel lets the background show through, so foreground
				// (0,0,0,1) keeps the base pixel while (0.1,0,0,1) replaces it. The foreground
				// must have at least as many pixels as the base.
				if(to_copy_colors[i] == Color.black) {
					merged_colors[i] = base_colors[i];
				} else {
					merged_colors[i] = to_copy_colors[i];
				}
			}
			newtexture.SetPixels(merged_colors);
			newtexture.Apply(false);
			return newtexture;
		}

		private void makePicture() {
			// Each camera is switched on only for its manual Render into the buffer, then its
			// target is cleared and it is switched off again, so it draws nothing during normal
			// frames.
			_cameraCurrent.gameObject.SetActive(true);
			_cameraCurrent.targetTexture = _screenShotBackground.renderTexture;
			_cameraCurrent.Render();
			_cameraCurrent.targetTexture = null;
			_cameraCurrent.gameObject.SetActive(false);

			_cameraForegroundCurrent.gameObject.SetActive(true);
			_cameraForegroundCurrent.targetTexture = _screenShotForeground.renderTexture;
			_cameraForegroundCurrent.Render();
			_cameraForegroundCurrent.targetTexture = null;
			_cameraForegroundCurrent.gameObject.SetActive(false);
		}

		public void Start () {
			_screenShotBackground = new ScreenshotData(width, height);
			_screenShotForeground = new ScreenshotData(width, height);
			_screenShotResult = new ScreenshotData(width, height);
		}
		
		public void Update () {
			if(_counter != -1) {
				// Rendering happens once the counter passes the delay, and -1 then stops further
				// captures until the next activate.
				if(_counter > _delay) {
					makePicture();
					_counter = -1;
				} else {
					_counter += Time.deltaTime;
				}
			}
		}
	}
}
