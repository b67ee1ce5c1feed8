// Stand-in for Unity's built-in components and assets (UnityEngine): Camera, renderers, TextMesh,
// BoxCollider, Sprite, Texture2D, AudioClip and AudioSource.
using System;
using System.Linq;

namespace UnityEngine {
	public class Camera : Behaviour {
		public bool orthographic = true;
		public float orthographicSize = 4.8f;

		public static Camera main {
			get {
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		/// <summary>
		/// This always uses an orthographic mapping and ignores the orthographic flag and the
		/// camera's rotation, unlike Unity, which projects with perspective when orthographic is
		/// false.
		/// </summary>
		float pixelsPerUnit { get { return Screen.height / (2 * orthographicSize); } }

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * pixelsPerUnit + Screen.width / 2f, (p.y - c.y) * pixelsPerUnit + Screen.height / 2f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - Screen.width / 2f) / pixelsPerUnit + c.x, (p.y - Screen.height / 2f) / pixelsPerUnit + c.y, p.z + c.z);
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public int sortingOrder;

		// A renderer's bounds come from what it draws; only TextMesh has a size here.
		public virtual Bounds bounds {
			get {
				TextMesh tm = GetComponent<TextMesh>();
				Vector3 size = tm == null ? Vector3.zero : Vector3.Scale(tm.localSize(), transform.lossyScale);
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x), Math.Abs(size.y), 0));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component {
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1;

		// A fixed glyph size: 0.1 units for an ASCII character, 0.2 for a wide one, 0.25 a line.
		public const float glyph = 0.1f, lineHeight = 0.25f;

		internal Vector3 localSize() {
			string[] lines = (text ?? "").Split('\n');
			float width = lines.Max(l => l.Sum(ch => ch < 128 ? glyph : glyph * 2));
			return new Vector3(width * characterSize, lines.Length * lineHeight * characterSize, 0);
		}
	}

	public class BoxCollider : Component {
		public Vector3 size = Vector3.one;
		public Vector3 center;
		public bool enabled = true;
	}

	public class Texture2D : Object {
		public int width, height;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}

		// Width and height as the PNG header gives them; anything else is unreadable.
		internal static Texture2D fromPng(byte[] bytes) {
			if (bytes == null || bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return null;
			return new Texture2D(bigEndian(bytes, 16), bigEndian(bytes, 20));
		}

		static int bigEndian(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }
	}

	public class Sprite : Object {
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = "texture " + texture.width + "x" + texture.height };
		}
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop in this stub, whereas in Unity it turns false once the
		/// clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}
}
