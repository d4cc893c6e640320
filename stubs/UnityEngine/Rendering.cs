// Plain stand-in for the Unity engine (UnityEngine renderers, materials, shaders, textures, Graphics, Gizmos), written for this project's scripts; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		// The copies this renderer made of shared materials; accessing .material again returns the same one.
		readonly HashSet<Material> own = new HashSet<Material>();

		public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }
		public Material sharedMaterial {
			get => m_Materials.Length > 0 ? m_Materials[0] : null;
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}

		Material Instance(int i) {
			var m = m_Materials[i];
			if (m != null && !own.Contains(m)) {
				m = m_Materials[i] = new Material(m) { name = m.name + " (Instance)" };
				own.Add(m);
			}
			return m;
		}

		public Material material { get => m_Materials.Length > 0 ? Instance(0) : null; set => sharedMaterial = value; }
		public Material[] materials {
			get {
				var result = new Material[m_Materials.Length];
				for (int i = 0; i < result.Length; i++) result[i] = Instance(i);
				return result;
			}
			set => sharedMaterials = value;
		}

		// World bounds of what is drawn, through the transform.
		public Bounds bounds => Collider.WorldBox(transform, LocalBounds());
		internal virtual Bounds LocalBounds() => new Bounds();
	}

	public class MeshRenderer : Renderer {
		internal override Bounds LocalBounds() {
			var filter = GetComponent<MeshFilter>();
			return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds();
		}
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;

		internal override Bounds LocalBounds() => sprite != null ? sprite.bounds : new Bounds();
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		Sprite() { }

		// pivot is normalized (0.5, 0.5 = centre), as Sprite.Create takes it.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
			new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };

		// Local bounds in world units around the pivot.
		public Bounds bounds => new Bounds(new Vector3(rect.width * 0.5f - pivot.x, rect.height * 0.5f - pivot.y) / pixelsPerUnit,
			new Vector3(rect.width, rect.height) / pixelsPerUnit);
	}

	public class Font : Object { }

	// One store of properties keyed by Shader.PropertyToID, so names and ids reach the same value.
	public class Material : Object {
		readonly Dictionary<int, object> props;

		public Shader shader { get; set; }

		public Material(Shader shader) { this.shader = shader; props = new Dictionary<int, object>(); }
		public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<int, object>(source.props); }

		T Get<T>(int id) => props.TryGetValue(id, out object v) && v is T t ? t : default;

		public bool HasProperty(string name) => props.ContainsKey(Shader.PropertyToID(name));
		public bool HasProperty(int nameID) => props.ContainsKey(nameID);
		public void SetFloat(string name, float value) => props[Shader.PropertyToID(name)] = value;
		public void SetFloat(int nameID, float value) => props[nameID] = value;
		public float GetFloat(string name) => Get<float>(Shader.PropertyToID(name));
		public float GetFloat(int nameID) => Get<float>(nameID);
		public void SetColor(string name, Color value) => props[Shader.PropertyToID(name)] = value;
		public void SetColor(int nameID, Color value) => props[nameID] = value;
		public Color GetColor(string name) => Get<Color>(Shader.PropertyToID(name));
		public Color GetColor(int nameID) => Get<Color>(nameID);
		public void SetVector(string name, Vector4 value) => props[Shader.PropertyToID(name)] = value;
		public void SetVector(int nameID, Vector4 value) => props[nameID] = value;
		public Vector4 GetVector(string name) => Get<Vector4>(Shader.PropertyToID(name));
		public Vector4 GetVector(int nameID) => Get<Vector4>(nameID);
		public void SetTexture(string name, Texture value) => props[Shader.PropertyToID(name)] = value;
		public void SetTexture(int nameID, Texture value) => props[nameID] = value;
		public Texture GetTexture(string name) => Get<Texture>(Shader.PropertyToID(name));
		public Texture GetTexture(int nameID) => Get<Texture>(nameID);

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
	}

	public class Shader : Object {
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

		Shader() { }

		// Ids are handed out in order of first use and stay the same for the whole run.
		public static int PropertyToID(string name) {
			if (!ids.TryGetValue(name, out int id))
				ids[name] = id = ids.Count + 1;
			return id;
		}

		public static Shader Find(string name) => known.TryGetValue(name, out Shader s) ? s : null;

		// Stand-in only, not Unity API: makes a shader known to Find, as if the build held it.
		internal static Shader Register(string name) {
			if (!known.TryGetValue(name, out Shader s))
				known[name] = s = new Shader { name = name };
			return s;
		}
	}

	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture {
		public int depth { get; set; }
		public bool autoGenerateMips { get; set; } = true;
		// Stand-in only: what Graphics.Blit last drew into this texture.
		internal int blitCount;
		internal Material lastBlitMaterial;

		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }

		public void DiscardContents() { }
		public void Release() { }
	}

	public static class Graphics {
		// Nothing is drawn; the destination records the blit.
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) {
			if (dest == null)
				return;
			dest.blitCount++;
			dest.lastBlitMaterial = mat;
		}
	}

	// Editor drawing: nothing to draw here.
	public static class Gizmos {
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
