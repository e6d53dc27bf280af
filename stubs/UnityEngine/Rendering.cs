// Stand-in for Unity's rendering and audio (UnityEngine is not rebuilt): nothing is drawn or heard;
// the components keep the values the game sets, textures keep their pixels, sound keeps what played.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;

namespace UnityEngine {

	public class Texture2D : Object {
		public int width { get; private set; }
		public int height { get; private set; }
		Color32[] pixels;

		Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color32[width * height];
		}

		// y = 0 is the bottom row, as in Unity
		public Color GetPixel(int x, int y) { return pixels[(height - 1 - y) * width + x]; }

		internal static Texture2D Read(string file) {
			ImageResult img = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
			Texture2D t = new Texture2D(img.Width, img.Height) { name = Path.GetFileNameWithoutExtension(file) };
			for (int i = 0; i < t.pixels.Length; i++) {
				t.pixels[i] = new Color32(img.Data[i * 4], img.Data[i * 4 + 1], img.Data[i * 4 + 2], img.Data[i * 4 + 3]);
			}
			return t;
		}
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		internal Sprite(Texture2D texture) { this.texture = texture; name = texture.name; }
	}

	// a built-in shader, known by its name
	public class Shader : Object {
		/// <summary>
		/// Any name gives a shader here, while Unity gives null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object {
		public Color color = Color.white;
		public Material(Shader shader) { name = shader.name; }
		public Material(Material source) { name = source.name; color = source.color; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		Material m_material;
		Material shared;
		// reading material gives this renderer its own copy, as in Unity
		public Material material {
			get { if (m_material == null || m_material == shared) m_material = new Material(shared ?? new Material(Shader.Find("Sprites/Default"))); return m_material; }
			set { m_material = value; shared = value; }
		}
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TrailRenderer : Renderer { }

	// a perspective camera looking along +z
	public class Camera : Behaviour {
		const float fieldOfView = 90f;
		public float orthographicSize = 5f;

		public static Camera main {
			get {
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public Vector3 ViewportToWorldPoint(Vector3 v) {
			float h = v.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float w = h * Screen.width / Screen.height;
			return transform.position + new Vector3((v.x * 2f - 1f) * w, (v.y * 2f - 1f) * h, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
		}
	}

	public class AudioClip : Object { }

	// keeps what is playing and at which volume; the start prints the music
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public float time;
		public bool isPlaying { get; private set; }
		internal static AudioSource music;

		/// <summary>
		/// Here isPlaying stays true until Stop; in Unity it turns false when a clip that does not
		/// loop ends.
		/// </summary>
		public void Play() {
			isPlaying = clip != null;
			if (isPlaying && loop) music = this;
		}
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
}
