// Stand-in for Unity's engine Camera (perspective projection only; Unity is not available here).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fov = 60, nearClipPlane = 0.3f;

		public static Camera main
		{
			get
			{
				GameObject[] all = GameObject.FindGameObjectsWithTag("MainCamera");
				if (all == null) return null;
				foreach (GameObject go in all)
				{
					if (go == null || !go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		public static Camera mainCamera => main;

		// Half extents of the view at that depth.
		Vector2 HalfView(float depth)
		{
			float h = Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad) * depth;
			return new Vector2(Screen.height > 0 ? h * Screen.width / Screen.height : h, h);
		}

		// Screen pixels (origin bottom-left); z = distance along the camera's forward axis.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 half = HalfView(l.z);
			if (half.y == 0) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, l.z);
			return new Vector3((l.x / half.x * 0.5f + 0.5f) * Screen.width, (l.y / half.y * 0.5f + 0.5f) * Screen.height, l.z);
		}

		// From the near plane through the pixel.
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector2 half = HalfView(nearClipPlane);
			Vector3 l = new Vector3((p.x / Screen.width - 0.5f) * 2 * half.x, (p.y / Screen.height - 0.5f) * 2 * half.y, nearClipPlane);
			Vector3 o = transform.position + transform.rotation * l;
			return new Ray(o, o - transform.position);
		}
	}
}
