// Stand-in for UnityEngine's rendering, texture, particle, animation, audio and light types:
// renderers, materials, shaders, textures (PNG/JPG through StbImageWriteSharp/StbImageSharp),
// sprites, meshes, particles, Animator, AudioSource. They hold the values set on them; nothing is
// drawn. Renderer.bounds is the bounds of the object's shape (see IShapeBounds).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1,
		TwoSided = 2,
		ShadowsOnly = 3
	}
}

namespace UnityEngine
{
	using UnityEngine.Rendering;

	// A component whose shape knows its world bounds (RageSpline). Renderer.bounds asks it first.
	internal interface IShapeBounds
	{
		Bounds worldBounds { get; }
	}

	public class Renderer : Component
	{
		// The material renderers get when nothing set one, shared by all of them as an asset is.
		static Material s_DefaultMaterial;

		Material m_Material;
		// True once m_Material belongs to this renderer alone (made by the material getter or set
		// through the material setter). A clone starts sharing, so it is not copied.
		[NonSerialized] bool m_OwnsMaterial;

		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
		public bool receiveShadows = true;

		public Material sharedMaterial
		{
			get
			{
				if (m_Material == null)
				{
					if (s_DefaultMaterial == null)
						s_DefaultMaterial = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" };
					m_Material = s_DefaultMaterial;
					m_OwnsMaterial = false;
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
				m_OwnsMaterial = false;
			}
		}

		// As in Unity: the first read copies the shared material for this renderer only.
		public Material material
		{
			get
			{
				Material shared = sharedMaterial;
				if (!m_OwnsMaterial)
				{
					m_Material = new Material(shared) { name = shared.name + " (Instance)" };
					m_OwnsMaterial = true;
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
				m_OwnsMaterial = value != null;
			}
		}

		// The world bounds of the object's shape, else of an enabled collider, else a point.
		public Bounds bounds
		{
			get
			{
				foreach (Component c in GetComponents<Component>())
				{
					IShapeBounds shape = c as IShapeBounds;
					if (shape != null && c != null)
						return shape.worldBounds;
				}
				foreach (Collider2D col in GetComponents<Collider2D>())
				{
					if (col != null && col.enabled)
						return col.bounds;
				}
				return new Bounds(transform.position, Vector3.zero);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class LineRenderer : Renderer
	{
		// Unity's default line: two points along z.
		List<Vector3> m_Positions = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(0, 0, 1) };

		public float startWidth = 1;
		public float endWidth = 1;
		public float widthMultiplier = 1;
		public Color startColor = Color.white;
		public Color endColor = Color.white;
		public bool useWorldSpace = true;
		public int numCapVertices;

		public int positionCount
		{
			get { return m_Positions.Count; }
			set
			{
				if (value < 0) value = 0;
				while (m_Positions.Count > value) m_Positions.RemoveAt(m_Positions.Count - 1);
				while (m_Positions.Count < value) m_Positions.Add(Vector3.zero);
			}
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_Positions.Count)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			m_Positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			if (index < 0 || index >= m_Positions.Count)
			{
				Debug.LogError("LineRenderer.GetPosition index out of bounds!");
				return Vector3.zero;
			}
			return m_Positions[index];
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		// Every name is found; the same name gives the same shader.
		public static Shader Find(string name)
		{
			Shader shader;
			if (!s_Shaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader { name = name };
				s_Shaders[name] = shader;
			}
			return shader;
		}
	}

	public class Material : Object
	{
		Shader m_Shader;
		readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		public Texture mainTexture;

		public Material(Shader shader)
		{
			m_Shader = shader;
			name = "";
		}

		// A copy of source: its shader, name, texture and values.
		public Material(Material source)
		{
			if ((object)source == null)
				throw new ArgumentNullException("source");
			m_Shader = source.m_Shader;
			name = source.name;
			mainTexture = source.mainTexture;
			foreach (KeyValuePair<string, int> kv in source.m_Ints) m_Ints[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, float> kv in source.m_Floats) m_Floats[kv.Key] = kv.Value;
		}

		public void SetInt(string name, int value)
		{
			m_Ints[name] = value;
		}

		public int GetInt(string name)
		{
			int value;
			if (m_Ints.TryGetValue(name, out value)) return value;
			float f;
			if (m_Floats.TryGetValue(name, out f)) return (int)f;
			return 0;
		}

		public void SetFloat(string name, float value)
		{
			m_Floats[name] = value;
		}
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public FilterMode filterMode = FilterMode.Bilinear;

		protected Texture()
		{
		}

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		TextureFormat m_Format;
		// Row 0 is the bottom row, as in Unity. Null while the texture is blank.
		Color[] m_Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = Math.Max(width, 0);
			m_Height = Math.Max(height, 0);
			m_Format = textureFormat;
			name = "";
		}

		bool HasAlpha { get { return m_Format != TextureFormat.RGB24; } }

		Color[] Pixels
		{
			get
			{
				if (m_Pixels == null)
				{
					m_Pixels = new Color[m_Width * m_Height];
					Color blank = HasAlpha ? new Color(0, 0, 0, 0) : new Color(0, 0, 0, 1);
					for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = blank;
				}
				return m_Pixels;
			}
		}

		Color Stored(Color c)
		{
			if (!HasAlpha) c.a = 1;
			return c;
		}

		// Nothing is rendered here: the read area becomes blank.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			Color blank = Stored(new Color(0, 0, 0, 0));
			Color[] pixels = Pixels;
			int w = (int)source.width, h = (int)source.height;
			for (int y = destY; y < destY + h && y < m_Height; y++)
				for (int x = destX; x < destX + w && x < m_Width; x++)
					if (x >= 0 && y >= 0)
						pixels[y * m_Width + x] = blank;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_Width == 0 || m_Height == 0) return new Color(0, 0, 0, 0);
			// Repeat wrap mode, Unity's default for a new texture.
			x = ((x % m_Width) + m_Width) % m_Width;
			y = ((y % m_Height) + m_Height) % m_Height;
			return Pixels[y * m_Width + x];
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
				throw new ArgumentException("Texture2D.GetPixels: the block is outside the texture");
			Color[] result = new Color[blockWidth * blockHeight];
			Color[] pixels = Pixels;
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(pixels, (y + j) * m_Width + x, result, j * blockWidth, blockWidth);
			return result;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != m_Width * m_Height)
				throw new ArgumentException("Texture2D.SetPixels: the array size does not match the texture");
			Color[] pixels = Pixels;
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Stored(colors[i]);
		}

		public void Apply()
		{
		}

		// Top row first, as image files store it.
		byte[] Bytes(int components)
		{
			byte[] data = new byte[m_Width * m_Height * components];
			Color[] pixels = Pixels;
			for (int y = 0; y < m_Height; y++)
			{
				int row = m_Height - 1 - y;
				for (int x = 0; x < m_Width; x++)
				{
					Color c = pixels[y * m_Width + x];
					int o = (row * m_Width + x) * components;
					data[o] = ToByte(c.r);
					data[o + 1] = ToByte(c.g);
					data[o + 2] = ToByte(c.b);
					if (components == 4) data[o + 3] = ToByte(c.a);
				}
			}
			return data;
		}

		static byte ToByte(float v)
		{
			return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
		}

		public byte[] EncodeToPNG()
		{
			int components = HasAlpha ? 4 : 3;
			using (MemoryStream stream = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(Bytes(components), m_Width, m_Height,
					HasAlpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
				return stream.ToArray();
			}
		}

		// JPG has no alpha. Unity's default quality is 75.
		public byte[] EncodeToJPG()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WriteJpg(Bytes(3), m_Width, m_Height,
					StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, 75);
				return stream.ToArray();
			}
		}

		// Decodes PNG/JPG bytes; the texture takes the image's size. False on bad data.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0) return false;
			StbImageSharp.ImageResult image;
			try
			{
				image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				return false;
			}
			if (image == null || image.Data == null) return false;
			m_Width = image.Width;
			m_Height = image.Height;
			m_Format = TextureFormat.RGBA32;
			m_Pixels = new Color[m_Width * m_Height];
			for (int y = 0; y < m_Height; y++)
			{
				int row = m_Height - 1 - y;
				for (int x = 0; x < m_Width; x++)
				{
					int o = (row * m_Width + x) * 4;
					m_Pixels[y * m_Width + x] = new Color(image.Data[o] / 255f, image.Data[o + 1] / 255f,
						image.Data[o + 2] / 255f, image.Data[o + 3] / 255f);
				}
			}
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth)
		{
			m_Width = width;
			m_Height = height;
			name = "";
		}
	}

	public class Sprite : Object
	{
		Texture2D m_Texture;

		Sprite()
		{
		}

		public Texture2D texture { get { return m_Texture; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { m_Texture = texture, name = "" };
		}
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;

		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null) m_Mesh = new Mesh { name = "" };
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}

	public struct ParticleCollisionEvent
	{
		Vector3 m_Intersection;

		// For the host, which plays particle contacts.
		internal ParticleCollisionEvent(Vector3 intersection)
		{
			m_Intersection = intersection;
		}

		public Vector3 intersection { get { return m_Intersection; } }
	}

	public class ParticleSystem : Component
	{
		// The collision events of the contact being played. The host fills this list before it
		// sends OnParticleCollision; GetCollisionEvents hands them out.
		[NonSerialized] internal List<ParticleCollisionEvent> hostCollisionEvents = new List<ParticleCollisionEvent>();

		public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
		{
			collisionEvents.Clear();
			if (hostCollisionEvents != null) collisionEvents.AddRange(hostCollisionEvents);
			return collisionEvents.Count;
		}
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public class Light : Behaviour
	{
	}

	public struct AnimatorStateInfo
	{
		float m_Speed;

		internal AnimatorStateInfo(float speed)
		{
			m_Speed = speed;
		}

		// The authored speed of the state.
		public float speed { get { return m_Speed; } }
	}

	public class Animator : Behaviour
	{
		// The last state played on each layer.
		[NonSerialized] Dictionary<int, string> m_States = new Dictionary<int, string>();

		public float speed = 1;

		public void Play(string stateName)
		{
			Play(stateName, -1, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (m_States == null) m_States = new Dictionary<int, string>();
			m_States[layer < 0 ? 0 : layer] = stateName;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(1);
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public AudioClip clip;

		public void Play() { }

		public void Stop() { }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}
}
