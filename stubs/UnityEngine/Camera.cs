// Stand-in for Unity's Camera: projection between the screen (pixels, origin bottom left) and the world, perspective
// (fieldOfView, vertical, in degrees) or orthographic (orthographicSize = half the view's height in world units),
// seen from the camera's transform looking along its forward; the view fills the screen.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public bool orthographic;
		public float orthographicSize = 1;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go != null ? go.GetComponent<Camera>() : null;
			}
		}

		public float pixelWidth
		{
			get { return Screen.width; }
		}

		public float pixelHeight
		{
			get { return Screen.height; }
		}

		/// <summary>Half the view's width and height at one unit of depth (perspective) or in all (orthographic).</summary>
		Vector2 HalfExtent
		{
			get
			{
				float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
				return new Vector2(h * pixelWidth / pixelHeight, h);
			}
		}

		/// <summary>The screen point in the camera's own axes: x, y from -1 to 1 across the view, z the depth.</summary>
		Vector3 ToView(Vector3 screen)
		{
			return new Vector3(screen.x * 2 / pixelWidth - 1, screen.y * 2 / pixelHeight - 1, screen.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ToView(position);
			Vector2 e = HalfExtent;
			if (orthographic)
				return new Ray(transform.position + transform.rotation * new Vector3(v.x * e.x, v.y * e.y, 0), transform.forward);
			return new Ray(transform.position, transform.rotation * new Vector3(v.x * e.x, v.y * e.y, 1));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 v = ToView(position);
			Vector2 e = HalfExtent;
			float depth = orthographic ? 1 : v.z;
			return transform.position + transform.rotation * new Vector3(v.x * e.x * depth, v.y * e.y * depth, v.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 e = HalfExtent;
			float depth = orthographic ? 1 : p.z;
			return new Vector3((p.x / (e.x * depth) + 1) * pixelWidth / 2, (p.y / (e.y * depth) + 1) * pixelHeight / 2, p.z);
		}
	}
}
