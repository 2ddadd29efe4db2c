// Stand-in for Unity's engine Camera (perspective/orthographic projection only; Unity is not available here).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fov = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5;
		public bool orthographic;
		public float fieldOfView { get => fov; set => fov = value; }
		public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1;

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

		// Half extents of the view at depth 1 (perspective) or absolute (orthographic).
		Vector2 HalfView(float depth)
		{
			float h = orthographic ? orthographicSize : Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad) * depth;
			return new Vector2(h * aspect, h);
		}

		// Screen pixels (origin bottom-left); z = distance along the camera's forward axis.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 half = HalfView(l.z);
			if (half.y == 0) return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, l.z);
			return new Vector3((l.x / half.x * 0.5f + 0.5f) * Screen.width, (l.y / half.y * 0.5f + 0.5f) * Screen.height, l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector2 half = HalfView(p.z);
			Vector3 l = new Vector3((p.x / Screen.width - 0.5f) * 2 * half.x, (p.y / Screen.height - 0.5f) * 2 * half.y, p.z);
			return transform.position + transform.rotation * l;
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 o = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			Vector3 d = orthographic ? transform.rotation * Vector3.forward : o - transform.position;
			return new Ray(o, d);
		}
	}
}
