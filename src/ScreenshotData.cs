/*
 * Pairs an off-screen render target with a readable texture of the same size, so a camera can
 * render into one and readPixels can copy the result into the other.
 */
using UnityEngine;
using branoren;

namespace doodleRope 
{
	public class ScreenshotData
	{
		public enum Type: int {
			None, Common, Vehicle, Distance, Speed
		}

		public Type type;
		
		private RenderTexture _renderTexture;
		private Texture2D _texture;
		public string name = string.Empty;
		
		public ScreenshotData(int width, int height) {
			_renderTexture = new RenderTexture(width, height, 16);
			_texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		}
		
		public RenderTexture renderTexture {
			get {
				return _renderTexture;
			}
		}
		
		public Texture2D texture {
			get {
				return _texture;
			}
			set {
				_texture = value;
			}
		}
		
		public void readPixels() {
			// ReadPixels reads from the active render texture, so that is set first; Apply uploads
			// the copied pixels, and the active target is reset afterwards.
			RenderTexture.active = _renderTexture;
			_texture.ReadPixels(new Rect(0, 0, _texture.width, _texture.height), 0, 0);
			_texture.Apply();
			RenderTexture.active = null;
		}
	}
}
