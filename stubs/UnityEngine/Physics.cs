// Stand-in for Unity's engine physics (PhysX): spheres and axis-aligned boxes, linear motion only; Unity is not available here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Impulse }	// the only mode the game uses

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
		// Velocity of the other body relative to the receiver, before the contact impulse.
		public Vector3 relativeVelocity { get; internal set; }
		// Obsolete in Unity 4, where it returns relativeVelocity; kept so.
		public Vector3 impactForceSum => relativeVelocity;
	}

	public abstract class Collider : Component
	{
		internal static readonly List<Collider> s_All = new List<Collider>();
		static int s_NextId;
		internal readonly int m_Id = ++s_NextId;
		// World shape, refreshed by Physics before use: sphere (m_C, m_R) or box (m_C +- m_E).
		internal Vector3 m_C, m_E;
		internal float m_R;
		internal Rigidbody m_Rb;

		protected Collider() { s_All.Add(this); }
		public bool isTrigger { get; set; }
		internal abstract bool IsSphere { get; }
		internal bool Live => this != null && gameObject != null && gameObject.activeInHierarchy;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal abstract void UpdateShape();

		public Bounds bounds
		{
			get
			{
				UpdateShape();
				return new Bounds(m_C, IsSphere ? new Vector3(m_R, m_R, m_R) * 2 : m_E * 2);
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			UpdateShape();
			Vector3 o = ray.origin, d = ray.direction;
			float t;
			if (IsSphere)
			{
				Vector3 oc = o - m_C;
				float b = Vector3.Dot(oc, d), c = oc.sqrMagnitude - m_R * m_R, disc = b * b - c;
				if (c <= 0 || disc < 0) return false; // origin inside or miss
				t = -b - MathF.Sqrt(disc);
				if (t < 0) return false;
			}
			else
			{
				Bounds bb = new Bounds(m_C, m_E * 2);
				if (bb.Contains(o) || !bb.IntersectRay(ray, out t)) return false;
			}
			if (t > maxDistance) return false;
			// The hit carries only the collider; the distance t is not stored, whereas Unity's
			// RaycastHit also gives point, normal and distance.
			hit = new RaycastHit { collider = this };
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override bool IsSphere => true;
		internal override void UpdateShape()
		{
			Vector3 s = transform.lossyScale;
			m_C = transform.position;
			m_R = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override bool IsSphere => false;
		// World AABB of the (possibly rotated) box.
		internal override void UpdateShape()
		{
			// Contacts, raycasts and bounds all use this axis-aligned box, so a rotated box
			// collides as its larger enclosing box rather than as the oriented box Unity
			// simulates.
			Vector3 s = transform.lossyScale, h = Vector3.Scale(size, s) * 0.5f;
			Quaternion q = transform.rotation;
			Vector3 ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward;
			m_C = transform.position;
			for (int i = 0; i < 3; i++)
				m_E[i] = Mathf.Abs(ax[i] * h.x) + Mathf.Abs(ay[i] * h.y) + Mathf.Abs(az[i] * h.z);
		}
	}

	public class Rigidbody : Component
	{
		internal static readonly List<Rigidbody> s_All = new List<Rigidbody>();
		internal Vector3 v;

		public Rigidbody() { s_All.Add(this); }
		public float mass { get; set; } = 1;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public Vector3 velocity { get => v; set => v = value; }
		internal bool Dynamic => !isKinematic;
		internal float InvMass => mass > 0 ? 1 / mass : 0;

		// Bodies never sleep here: there is nothing to wake.
		public void WakeUp() { }

		// An impulse changes the velocity at once.
		public void AddForce(Vector3 f, ForceMode mode) { v += f * InvMass; }

		// Unity: linear falloff with the distance to the body's closest collider point; the direction is taken from
		// the explosion point shifted down by upwardsModifier; nothing beyond the radius.
		public void AddExplosionForce(float force, Vector3 pos, float radius, float upwardsModifier, ForceMode mode)
		{
			// The mode is passed on to AddForce, which ignores it and always adds force/mass to
			// the velocity, as Unity does only for ForceMode.Impulse.
			Vector3 target = transform.position;
			float dist = float.MaxValue;
			foreach (Collider c in Collider.s_All)
			{
				if (!c.Live || c.attachedRigidbody != this) continue;
				c.UpdateShape();
				Vector3 p = Physics.ClosestPoint(c, pos);
				float d = Vector3.Distance(p, pos);
				if (d < dist) { dist = d; target = c.m_C; }
			}
			if (dist == float.MaxValue) dist = Vector3.Distance(target, pos);
			if (radius > 0 && dist > radius) return;
			Vector3 dir = (target - (pos - Vector3.up * upwardsModifier)).normalized;
			float scale = radius > 0 ? 1 - dist / radius : 1;
			AddForce(dir * force * scale, mode);
		}
	}

	public static class Physics
	{
		/// <summary>
		/// Gravity is fixed here, whereas Unity's Physics.gravity is a settable property with this
		/// default.
		/// </summary>
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		/// <summary>
		/// Restitution and friction are the same for every pair here, whereas Unity takes them from
		/// each collider's physic material.
		/// </summary>
		const float Restitution = 0.3f, Friction = 0.6f, Slop = 0.002f, Margin = 0.01f, BounceSpeed = 1f;
		const int Iterations = 10, MaxSubsteps = 32;

		static readonly HashSet<(int, int)> s_Ignored = new HashSet<(int, int)>();
		static HashSet<(int, int)> s_Touching = new HashSet<(int, int)>(), s_Triggering = new HashSet<(int, int)>();

		class Contact
		{
			public Rigidbody ra, rb;
			public Vector3 n, pt; // pt: accumulated friction impulse
			public float pen, bias, pn;
		}

		static (int, int) Key(Collider a, Collider b) => a.m_Id < b.m_Id ? (a.m_Id, b.m_Id) : (b.m_Id, a.m_Id);

		public static void IgnoreCollision(Collider a, Collider b) { if (a != null && b != null) s_Ignored.Add(Key(a, b)); }

		static List<Collider> LiveColliders()
		{
			Collider.s_All.RemoveAll(c => c == null);
			List<Collider> l = new List<Collider>();
			foreach (Collider c in Collider.s_All)
				if (c.Live) { c.UpdateShape(); c.m_Rb = c.attachedRigidbody; l.Add(c); }
			return l;
		}

		internal static Vector3 ClosestPoint(Collider c, Vector3 p)
		{
			if (c.IsSphere)
			{
				Vector3 d = p - c.m_C;
				return d.magnitude <= c.m_R ? p : c.m_C + d.normalized * c.m_R;
			}
			Vector3 lo = c.m_C - c.m_E, hi = c.m_C + c.m_E;
			return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
		}

		// Colliders whose bounds reach the sphere (Unity 4 checks bounding volumes too).
		public static Collider[] OverlapSphere(Vector3 p, float r)
		{
			List<Collider> res = new List<Collider>();
			foreach (Collider c in LiveColliders())
			{
				Bounds b = c.bounds;
				Vector3 lo = b.min, hi = b.max, q = new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
				if ((q - p).sqrMagnitude <= r * r) res.Add(c);
			}
			return res.ToArray();
		}

		// Contact normal n points from a to b; pen > 0 means overlap (pen > -Margin counts as touching).
		static bool Touch(Collider a, Collider b, out Vector3 n, out float pen)
		{
			n = Vector3.up; pen = 0;
			if (a.IsSphere && b.IsSphere)
			{
				Vector3 d = b.m_C - a.m_C;
				float dist = d.magnitude;
				pen = a.m_R + b.m_R - dist;
				if (dist > 1e-6f) n = d / dist;
			}
			else if (a.IsSphere != b.IsSphere)
			{
				Collider s = a.IsSphere ? a : b, box = a.IsSphere ? b : a;
				Vector3 q = ClosestPoint(box, s.m_C), d = s.m_C - q; // box -> sphere
				float dist = d.magnitude;
				if (dist > 1e-6f) { n = d / dist; pen = s.m_R - dist; }
				else
				{   // centre inside the box: push out through the nearest face
					Vector3 rel = s.m_C - box.m_C; float best = float.MaxValue; int ax = 1;
					for (int i = 0; i < 3; i++) { float f = box.m_E[i] - Mathf.Abs(rel[i]); if (f < best) { best = f; ax = i; } }
					n = Vector3.zero; n[ax] = rel[ax] >= 0 ? 1 : -1; pen = best + s.m_R;
				}
				if (s == a) n = -n;
			}
			else
			{
				Vector3 d = b.m_C - a.m_C; int ax = 1; pen = float.MaxValue;
				for (int i = 0; i < 3; i++)
				{
					float o = a.m_E[i] + b.m_E[i] - Mathf.Abs(d[i]);
					if (o < pen) { pen = o; ax = i; }
				}
				n = Vector3.zero; n[ax] = d[ax] >= 0 ? 1 : -1;
			}
			return pen > -Margin;
		}

		static bool IsDyn(Rigidbody r) => r != null && r.Dynamic;
		static Vector3 Vel(Rigidbody r) => IsDyn(r) ? r.v : Vector3.zero;
		static float Inv(Rigidbody r) => IsDyn(r) ? r.InvMass : 0;

		/// <summary>
		/// Only linear motion is simulated: contacts never change rotation here, unlike Unity.
		/// </summary>
		internal static void Step(float dt)
		{
			if (dt <= 0) return;
			List<Collider> cols = LiveColliders();
			Rigidbody.s_All.RemoveAll(r => r == null);
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Rigidbody r in Rigidbody.s_All)
				if (r.gameObject != null && r.gameObject.activeInHierarchy && r.Dynamic) bodies.Add(r);

			// Velocities, and the substep count that keeps each move under half the body's smallest collider size.
			int steps = 1;
			foreach (Rigidbody r in bodies)
			{
				if (r.useGravity) r.v += gravity * dt;
				float size = float.MaxValue;
				foreach (Collider c in cols)
					if (c.m_Rb == r && !c.isTrigger) size = Mathf.Min(size, c.IsSphere ? c.m_R * 2 : 2 * Mathf.Min(c.m_E.x, Mathf.Min(c.m_E.y, c.m_E.z)));
				if (size < float.MaxValue && size > 1e-4f)
					steps = Math.Max(steps, Mathf.CeilToInt(r.v.magnitude * dt / (0.5f * size)));
			}
			steps = Math.Min(steps, MaxSubsteps);
			float h = dt / steps;

			HashSet<(int, int)> touching = new HashSet<(int, int)>(), triggering = new HashSet<(int, int)>();
			List<Collision[]> enters = new List<Collision[]>();
			List<Collider> enterA = new List<Collider>(), trigA = new List<Collider>(), trigB = new List<Collider>();
			List<Contact> contacts = new List<Contact>();
			for (int s = 0; s < steps; s++)
			{
				if (s > 0) foreach (Collider c in cols) c.UpdateShape();
				contacts.Clear();
				for (int i = 0; i < cols.Count; i++)
					for (int j = i + 1; j < cols.Count; j++)
					{
						Collider a = cols[i], b = cols[j];
						Rigidbody ra = a.m_Rb, rb = b.m_Rb;
						bool trig = a.isTrigger || b.isTrigger;
						if (ra == rb || !trig && !IsDyn(ra) && !IsDyn(rb)) continue;
						(int, int) key = Key(a, b);
						if (s_Ignored.Contains(key) || !Touch(a, b, out Vector3 n, out float pen)) continue;
						if (trig)
						{
							if (pen > 0 && triggering.Add(key) && !s_Triggering.Contains(key)) { trigA.Add(a); trigB.Add(b); }
							continue;
						}
						Vector3 rel = Vel(rb) - Vel(ra);
						float vn = Vector3.Dot(rel, n);
						// Bounce when the approach is fast and closes within this substep; otherwise a gap (pen < 0) may close exactly.
						float bias = vn < -BounceSpeed && vn * h <= pen ? -Restitution * vn : pen < 0 ? pen / h : 0;
						contacts.Add(new Contact { ra = ra, rb = rb, n = n, pen = pen, bias = bias });
						if (touching.Add(key) && !s_Touching.Contains(key))
						{
							enterA.Add(a);
							enters.Add(new[] {
								new Collision { collider = b, rigidbody = rb, relativeVelocity = rel },
								new Collision { collider = a, rigidbody = ra, relativeVelocity = -rel } });
						}
					}

				for (int it = 0; it < Iterations; it++)
					foreach (Contact c in contacts)
					{
						float ia = Inv(c.ra), ib = Inv(c.rb), k = ia + ib;
						if (k <= 0) continue;
						float vn = Vector3.Dot(Vel(c.rb) - Vel(c.ra), c.n);
						float pn = Mathf.Max(c.pn + (c.bias - vn) / k, 0), dp = pn - c.pn;
						c.pn = pn;
						if (IsDyn(c.ra)) c.ra.v -= c.n * (dp * ia);
						if (IsDyn(c.rb)) c.rb.v += c.n * (dp * ib);
						// Friction: accumulated tangential impulse kept within the Coulomb cone of the normal impulse.
						Vector3 rel = Vel(c.rb) - Vel(c.ra), vt = rel - c.n * Vector3.Dot(rel, c.n), pt = c.pt - vt / k;
						if (pt.magnitude > Friction * c.pn) pt = pt.normalized * (Friction * c.pn);
						Vector3 jt = pt - c.pt;
						c.pt = pt;
						if (IsDyn(c.ra)) c.ra.v -= jt * ia;
						if (IsDyn(c.rb)) c.rb.v += jt * ib;
					}

				foreach (Contact c in contacts)
				{
					float ia = Inv(c.ra), ib = Inv(c.rb), k = ia + ib, corr = Mathf.Max(c.pen - Slop, 0) * 0.8f;
					if (k <= 0 || corr <= 0) continue;
					if (IsDyn(c.ra)) c.ra.transform.position -= c.n * (corr * ia / k);
					if (IsDyn(c.rb)) c.rb.transform.position += c.n * (corr * ib / k);
				}
				foreach (Rigidbody r in bodies)
					if (r.Dynamic) r.transform.position += r.v * h;
			}
			s_Touching = touching;
			s_Triggering = triggering;

			// Only enter messages are sent; Unity also sends OnCollisionStay, OnCollisionExit,
			// OnTriggerStay and OnTriggerExit, which never arrive here.
			for (int i = 0; i < enters.Count; i++)
			{
				Collision[] e = enters[i];
				Send(enterA[i], e[0].collider, "OnCollisionEnter", e[0]);
				Send(e[0].collider, enterA[i], "OnCollisionEnter", e[1]);
			}
			for (int i = 0; i < trigA.Count; i++)
			{
				Send(trigA[i], trigB[i], "OnTriggerEnter", trigB[i]);
				Send(trigB[i], trigA[i], "OnTriggerEnter", trigA[i]);
			}
		}

		// Message to the receiver collider's GameObject and, if elsewhere, its rigidbody's GameObject.
		static void Send(Collider to, Collider other, string msg, object arg)
		{
			if (to == null || other == null || to.gameObject == null) return;
			to.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody r = to.m_Rb;
			if (r != null && r.gameObject != to.gameObject && r.gameObject != null)
				r.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
