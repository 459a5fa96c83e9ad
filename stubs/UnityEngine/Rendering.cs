// Stand-in for Unity's rendering types the game touches (renderers, materials, textures, lights, line renderers,
// GL, Graphics, GUI, Gizmos): plain, nothing is drawn; values set are kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		public Bounds bounds
		{
			// Unity gives the world-space box around the rendered geometry; this stub gives a
			// unit-size box centred on the transform position, whatever the mesh.
			get { return new Bounds(transform.position, Vector3.one); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		/// <summary>The points set, in order.</summary>
		public readonly List<Vector3> positions = new List<Vector3>();

		public void SetVertexCount(int count)
		{
			while (positions.Count < count)
				positions.Add(Vector3.zero);
			positions.RemoveRange(count, positions.Count - count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}
	}

	public class Light : Behaviour
	{
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public int passCount = 1;
		/// <summary>Host-facing: the shader properties set (colours, floats, textures), by name.</summary>
		public readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		/// <summary>
		/// Always true here, for any pass; Unity returns false when that pass should not be
		/// rendered.
		/// </summary>
		public bool SetPass(int pass)
		{
			return true;
		}

		public void SetColor(string propertyName, Color color)
		{
			properties[propertyName] = color;
		}

		public void SetFloat(string propertyName, float value)
		{
			properties[propertyName] = value;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			properties[propertyName] = texture;
		}
	}

	public class Texture : Object
	{
	}

	public enum TextureFormat
	{
		RGB24
	}

	public enum FilterMode
	{
		Point
	}

	public class Texture2D : Texture
	{
		public FilterMode filterMode;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}
	}

	public static class GL
	{
		public const int QUADS = 7;

		public static void Begin(int mode) { }
		public static void End() { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
		public static void Color(Color c) { }
		public static void LoadOrtho() { }
		public static void LoadPixelMatrix() { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void TexCoord2(float x, float y) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture) { }
	}

	public static class GUI
	{
		/// <summary>
		/// Returns the position unchanged, so scrolling never moves, unlike Unity.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			return scrollPosition;
		}

		public static void EndScrollView() { }
		public static void Label(Rect position, string text) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
