// Stand-in for the Unity engine's physics: plain, not the real engine. Bodies move by their velocity (no
// gravity: the track is the ground), wheels under a body drive, brake and steer it, box colliders that start
// to overlap, stay and part send the collision or trigger messages to both objects, a body that runs into a
// solid collider with no body stops (no bounce), and rays are cast against collider boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1, drag;
		public RigidbodyConstraints constraints;

		/// <summary>Changes the velocity by force / mass.</summary>
		public void AddForce(Vector3 force) { velocity += force / mass; }
		/// <summary>
		/// As with AddForce, the push goes into the velocity at once, not over the fixed time step
		/// as in Unity's default force mode. upwards only tilts the direction by a tenth of its
		/// value; Unity instead moves the explosion centre that many units down.
		/// </summary>
		public void AddExplosionForce(float force, Vector3 at, float radius, float upwards = 0)
		{
			Vector3 d = transform.position - at;
			float falloff = radius > 0 ? Mathf.Clamp01(1 - d.magnitude / radius) : 1;
			velocity += (d.normalized + Vector3.up * upwards * 0.1f).normalized * force * falloff / mass;
		}
	}

	public class Collider : Component
	{
		internal bool on = true;
		public bool enabled { get { return on; } set { on = value; } }
		public bool isTrigger;
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r) return r; }
				return null;
			}
		}
		internal virtual bool Box(out Vector3 center, out Vector3 extents) { center = extents = Vector3.zero; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;

		internal override bool Box(out Vector3 c, out Vector3 e)
		{
			// The returned extents bound the rotated box along the world axes. So a turned box
			// overlaps and is hit by rays over a larger area than Unity's exact oriented box.
			c = transform.TransformPoint(center);
			Vector3 h = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			Quaternion q = transform.rotation;
			Vector3 ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward;
			e = new Vector3(
				Math.Abs(ax.x * h.x) + Math.Abs(ay.x * h.y) + Math.Abs(az.x * h.z),
				Math.Abs(ax.y * h.x) + Math.Abs(ay.y * h.y) + Math.Abs(az.y * h.z),
				Math.Abs(ax.z * h.x) + Math.Abs(ay.z * h.y) + Math.Abs(az.z * h.z));
			return true;
		}
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
	}

	/// <summary>Always grounded: motor torque pushes its body along the body's forward, brake torque slows
	/// it, and the steer angle turns it in proportion to speed.</summary>
	public class WheelCollider : Collider
	{
		public float motorTorque, brakeTorque, steerAngle, radius = 0.5f;
		/// <summary>
		/// Both friction curves are stored, but Move never reads them, so there is no slip or grip,
		/// unlike Unity's tyre model.
		/// </summary>
		public WheelFrictionCurve sidewaysFriction, forwardFriction;
		public bool isGrounded { get { return true; } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		/// <summary>Metres between the axles, for turning: yaw rate = speed * tan(steer) / wheelbase.</summary>
		const float Wheelbase = 2.5f;
		static List<Component> tracked = new List<Component>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Track(Component c) { tracked.Add(c); }
		internal static void Reset() { tracked.Clear(); touching.Clear(); }

		static bool Alive(Component c) { return c && c.gameObject.activeInHierarchy; }

		internal static void Simulate(float dt)
		{
			tracked.RemoveAll(c => !c);
			foreach (Component c in tracked.ToArray())
				if (c is Rigidbody body && Alive(body)) Move(body, dt);
			Contacts();
		}

		static void Move(Rigidbody body, float dt)
		{
			if (body.constraints == RigidbodyConstraints.FreezeAll) return;
			WheelCollider[] wheels = body.GetComponentsInChildren<WheelCollider>();
			if (wheels.Length > 0)
			{
				Transform t = body.transform;
				float speed = Vector3.Dot(body.velocity, t.forward), drive = 0, brake = 0, steer = 0;
				int steering = 0;
				foreach (WheelCollider w in wheels)
				{
					if (!w.enabled) continue;
					drive += w.motorTorque / w.radius;
					brake += Math.Abs(w.brakeTorque) / w.radius;
					if (w.steerAngle != 0) { steer += w.steerAngle; steering++; }
				}
				speed += drive / body.mass * dt;
				float slow = brake / body.mass * dt;
				speed = Math.Abs(speed) <= slow ? 0 : speed - Math.Sign(speed) * slow;
				if (steering > 0)
				{
					float yaw = speed * (float)Math.Tan(steer / steering * Mathf.Deg2Rad) / Wheelbase * Mathf.Rad2Deg * dt;
					t.rotation = Quaternion.AngleAxis(yaw, Vector3.up) * t.rotation;
				}
				body.velocity = t.forward * speed;
			}
			body.velocity *= Math.Max(0, 1 - body.drag * dt);
			body.transform.position += body.velocity * dt;
		}

		/// <summary>A collider's box and body for one step, worked out once.</summary>
		struct Shape { public Rigidbody body; public Vector3 center, extents; }

		/// <summary>Overlaps of collider boxes where one side has a body (wheels left out).</summary>
		static void Contacts()
		{
			Dictionary<Collider, Shape> shapes = new Dictionary<Collider, Shape>();
			foreach (Component c in tracked)
			{
				Shape s;
				if (c is Collider col && !(c is WheelCollider) && col.enabled && Alive(col) && col.Box(out s.center, out s.extents))
				{
					s.body = col.attachedRigidbody;
					shapes[col] = s;
				}
			}
			List<Collider> all = new List<Collider>(shapes.Keys);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Shape sa = shapes[a], sb = shapes[b];
					if ((sa.body == null && sb.body == null) || sa.body == sb.body) continue;
					if (sa.body == null) { Collider t = a; a = b; b = t; }
					if (Overlap(sa, sb)) now.Add((a, b));
				}
			foreach (var pair in now) Notify(pair.Item1, pair.Item2, touching.Contains(pair) ? "Stay" : "Enter", shapes);
			foreach (var pair in touching)
				if (!now.Contains(pair) && shapes.ContainsKey(pair.Item1) && shapes.ContainsKey(pair.Item2))
					Notify(pair.Item1, pair.Item2, "Exit", shapes);
			touching = now;
		}

		static bool Overlap(Shape a, Shape b)
		{
			Vector3 d = a.center - b.center, e = a.extents + b.extents;
			return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
		}

		static void Notify(Collider a, Collider b, string phase, Dictionary<Collider, Shape> shapes)
		{
			Shape sa = shapes[a], sb = shapes[b];
			if (a.isTrigger || b.isTrigger)
			{
				Deliver(a, sa.body, "OnTrigger" + phase, b);
				Deliver(b, sb.body, "OnTrigger" + phase, a);
				return;
			}
			Vector3 va = sa.body ? sa.body.velocity : Vector3.zero;
			Vector3 vb = sb.body ? sb.body.velocity : Vector3.zero;
			// The contact point is the midpoint of the two box centres and the normal is a single
			// world axis, not the surface contact that Unity reports.
			Vector3 point = (sa.center + sb.center) * 0.5f, normal = Normal(sa.center - sb.center, sa.extents + sb.extents);
			Deliver(a, sa.body, "OnCollision" + phase, Hit(b, va - vb, point, normal, a));
			Deliver(b, sb.body, "OnCollision" + phase, Hit(a, va - vb, point, -normal, b));
			// the only response: a body moving into a solid collider that has none stops
			if (phase != "Exit" && sb.body == null && sa.body && Vector3.Dot(sa.body.velocity, normal) < 0) sa.body.velocity = Vector3.zero;
		}

		/// <summary>The axis of least penetration, pointing from the other box to this one.</summary>
		static Vector3 Normal(Vector3 d, Vector3 e)
		{
			float px = e.x - Math.Abs(d.x), py = e.y - Math.Abs(d.y), pz = e.z - Math.Abs(d.z);
			if (px <= py && px <= pz) return new Vector3(Math.Sign(d.x) >= 0 ? 1 : -1, 0, 0);
			if (pz <= py) return new Vector3(0, 0, Math.Sign(d.z) >= 0 ? 1 : -1);
			return new Vector3(0, Math.Sign(d.y) >= 0 ? 1 : -1, 0);
		}

		static Collision Hit(Collider other, Vector3 relative, Vector3 point, Vector3 normal, Collider self)
		{
			return new Collision
			{
				collider = other,
				relativeVelocity = relative,
				contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other } }
			};
		}

		/// <summary>To the collider's object, and to its body's object where that is another.</summary>
		static void Deliver(Collider to, Rigidbody body, string message, object arg)
		{
			Engine.Send(to.gameObject, message, arg, true);
			if (body && body.gameObject != to.gameObject) Engine.Send(body.gameObject, message, arg, true);
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity)
		{
			RaycastHit[] hits = RaycastAll(ray, distance);
			hit = default(RaycastHit);
			foreach (RaycastHit h in hits) if (hit.collider == null || h.distance < hit.distance) hit = h;
			return hits.Length > 0;
		}
		public static bool Raycast(Ray ray, float distance = float.PositiveInfinity) { RaycastHit h; return Raycast(ray, out h, distance); }

		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Component c in tracked)
			{
				Collider col = c as Collider;
				Vector3 center, e;
				if (col == null || !col.enabled || !Alive(col) || !col.Box(out center, out e)) continue;
				// near starts at 0, so a ray whose origin is inside a box hits it at distance 0.
				// Unity's raycasts do not detect colliders the ray starts inside.
				float near = 0, far = distance;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float o = ray.origin[i], d = ray.direction[i], lo = center[i] - e[i], hi = center[i] + e[i];
					if (Math.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
					miss = near > far;
				}
				if (!miss) hits.Add(new RaycastHit { collider = col, distance = near, point = ray.GetPoint(near) });
			}
			return hits.ToArray();
		}
	}
}
