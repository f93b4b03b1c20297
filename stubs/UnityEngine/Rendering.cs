// Stand-in for the Unity engine: cameras, textures with real pixels and PNG output, renderers, materials, animator, particles, gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine.Rendering {
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine {
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Camera : Behaviour {
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public RenderTexture targetTexture;

		// The camera looks along +z without rotation; z of the point is the distance from the camera.
		public Vector3 ViewportToWorldPoint(Vector3 p) {
			float aspect = targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Screen.height;
			float halfHeight = orthographic ? orthographicSize : p.z * MathF.Tan(fieldOfView * 0.5f * MathF.PI / 180f);
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - 0.5f) * 2f * halfHeight * aspect, c.y + (p.y - 0.5f) * 2f * halfHeight, c.z + p.z);
		}
		// Nothing is drawn: the target is filled with the background colour.
		public void Render() {
			if (targetTexture != null) {
				Array.Fill(targetTexture.pixels, backgroundColor);
			}
		}
	}

	public class Texture : Object {
		internal Color[] pixels;
		public int width { get; protected set; }
		public int height { get; protected set; }

		protected Texture(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
	}

	public class RenderTexture : Texture {
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) : base(width, height) { }
	}

	// Pixels are stored row by row from the bottom row up, as in Unity.
	public class Texture2D : Texture {
		public TextureFormat format { get; private set; }

		/// <summary>
		/// The mipmap flag is ignored and only one level of pixels exists, unlike Unity, which
		/// builds a mip chain when the flag is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipmap = true) : base(width, height) {
			this.format = format;
		}
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) {
			if (colors.Length != pixels.Length) {
				throw new UnityException("Texture2D.SetPixels: " + colors.Length + " colours for " + pixels.Length + " pixels");
			}
			Array.Copy(colors, pixels, pixels.Length);
		}
		// Copies a block of RenderTexture.active (there is no screen to read without one).
		public void ReadPixels(Rect source, int destX, int destY) {
			RenderTexture from = RenderTexture.active;
			if (from == null) {
				return;
			}
			int sx = (int)source.x, sy = (int)source.y;
			for (int y = 0; y < (int)source.height; y++) {
				for (int x = 0; x < (int)source.width; x++) {
					int fx = sx + x, fy = sy + y, tx = destX + x, ty = destY + y;
					if (fx >= 0 && fy >= 0 && fx < from.width && fy < from.height && tx >= 0 && ty >= 0 && tx < width && ty < height) {
						pixels[ty * width + tx] = from.pixels[fy * from.width + fx];
					}
				}
			}
		}
		/// <summary>
		/// Empty: pixels set here are read straight from the array, so there is nothing to upload,
		/// where Unity's Apply sends the changes to the GPU.
		/// </summary>
		public void Apply(bool updateMipmaps = true) { }

		public byte[] EncodeToPNG() {
			int channels = format == TextureFormat.RGB24 ? 3 : 4;
			byte[] raw = new byte[height * (1 + width * channels)];
			int i = 0;
			for (int y = height - 1; y >= 0; y--) {
				raw[i++] = 0;
				for (int x = 0; x < width; x++) {
					Color c = pixels[y * width + x];
					raw[i++] = channel(c.r);
					raw[i++] = channel(c.g);
					raw[i++] = channel(c.b);
					if (channels == 4) {
						raw[i++] = channel(c.a);
					}
				}
			}
			MemoryStream packed = new MemoryStream();
			using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true)) {
				z.Write(raw, 0, raw.Length);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			bigEndian(header, 0, (uint)width);
			bigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = (byte)(channels == 4 ? 6 : 2);
			chunk(png, "IHDR", header);
			chunk(png, "IDAT", packed.ToArray());
			chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte channel(float v) { return (byte)MathF.Round(Math.Clamp(v, 0f, 1f) * 255f); }
		static void bigEndian(byte[] b, int at, uint v) {
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}
		static uint[] _crcTable;
		static void chunk(Stream s, string type, byte[] data) {
			if (_crcTable == null) {
				_crcTable = new uint[256];
				for (uint n = 0; n < 256; n++) {
					uint c = n;
					for (int k = 0; k < 8; k++) {
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					}
					_crcTable[n] = c;
				}
			}
			byte[] b = new byte[12 + data.Length];
			bigEndian(b, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) {
				b[4 + i] = (byte)type[i];
			}
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xFFFFFFFFu;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc = _crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
			}
			bigEndian(b, 8 + data.Length, crc ^ 0xFFFFFFFFu);
			s.Write(b, 0, b.Length);
		}
	}

	public class Material : Object {
		public Color color = Color.white;
		Dictionary<string, float> _floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) { _floats[name] = value; }
	}

	public class Renderer : Component {
		Material _material;
		public Material material {
			// The first read makes a new white Material, while Unity's renderer.material returns a
			// copy of the renderer's shared material.
			get { return _material ?? (_material = new Material()); }
			set { _material = value; }
		}
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public bool receiveShadows = true;
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer {
		public Color color = Color.white;
	}

	public class RuntimeAnimatorController : Object { }

	// Keeps the state last played and the trigger last set (and not reset) so a run can show them.
	public class Animator : Behaviour {
		public RuntimeAnimatorController runtimeAnimatorController;
		public string state { get; private set; }
		public string trigger { get; private set; }
		public void Play(string stateName) { state = stateName; }
		public void SetTrigger(string name) { trigger = name; }
		public void ResetTrigger(string name) {
			if (trigger == name) {
				trigger = null;
			}
		}
	}

	public class ParticleSystem : Component {
		public struct MinMaxCurve {
			public float constantMin;
			public float constantMax;
			public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
		}
		// Like Unity's, a copy of the module still changes its system.
		public struct EmissionModule {
			ParticleSystem _system;
			internal EmissionModule(ParticleSystem system) { _system = system; }
			public MinMaxCurve rate {
				get { return _system._rate; }
				set { _system._rate = value; }
			}
		}

		MinMaxCurve _rate = new MinMaxCurve(10f);
		public float startSpeed = 5f;
		public bool isPlaying { get; private set; }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		/// <summary>
		/// Play only sets isPlaying; no particle is emitted or counted, unlike Unity.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	// Nothing is drawn.
	public static class Gizmos {
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
