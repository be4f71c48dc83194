// Stand-in for Unity's Physics, RaycastHit, LayerMask, Collision and ContactPoint: only the members the game calls.
// Every collider is a BoxCollider; queries and contacts are computed on oriented boxes; bodies are pushed out of what they overlap.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public float distance;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		// Unity's built-in layers and the game's own.
		static readonly string[] s_Names =
		{
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", null, null, null,
			"Hud", "Interactive", "Floor", "Wall", null, "Player", "Enemy"
		};

		public static int NameToLayer(string layerName)
		{
			return layerName == null ? -1 : Array.IndexOf(s_Names, layerName);
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	// What a Rigidbody's object hears about another collider it touches.
	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public ContactPoint[] contacts { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		// An oriented box in world space: unit axes, half extents along them.
		internal struct Box
		{
			public Vector3 center;
			public Vector3 axis0, axis1, axis2;
			public Vector3 half;

			public Vector3 Axis(int i) { return i == 0 ? axis0 : (i == 1 ? axis1 : axis2); }
			public static float Get(Vector3 v, int i) { return i == 0 ? v.x : (i == 1 ? v.y : v.z); }

			public Vector3 ClosestPoint(Vector3 p)
			{
				Vector3 d = p - center;
				Vector3 r = center;
				for (int i = 0; i < 3; i++)
				{
					float h = Get(half, i);
					r += Axis(i) * Mathf.Clamp(Vector3.Dot(d, Axis(i)), -h, h);
				}
				return r;
			}
		}

		// ---- Queries ----

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Cast(origin, direction, 0f, out hit, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, layerMask);
		}

		// Approximation: the sphere's centre is cast against each box grown by the radius.
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, radius, out hitInfo, maxDistance, layerMask);
		}

		// Nearest enabled collider in the mask (triggers included). Boxes that already hold the origin are ignored, as in Unity.
		static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir.sqrMagnitude == 0f) return false;
			bool found = false;
			float best = maxDistance;
			foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t;
				Vector3 normal;
				if (!RayBox(c.GetWorldBox(), origin, dir, radius, out t, out normal) || t > best) continue;
				if (found && t == best) continue;
				found = true;
				best = t;
				hitInfo.collider = c;
				hitInfo.distance = t;
				hitInfo.normal = normal;
				hitInfo.point = origin + dir * t - normal * radius;
			}
			return found;
		}

		// Slab test in the box's frame; dir is a unit vector. False when the origin is inside the (grown) box.
		static bool RayBox(Box box, Vector3 origin, Vector3 dir, float grow, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 rel = origin - box.center;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			bool inside = true;
			for (int i = 0; i < 3; i++)
			{
				Vector3 axis = box.Axis(i);
				float o = Vector3.Dot(rel, axis);
				float d = Vector3.Dot(dir, axis);
				float h = Box.Get(box.half, i) + grow;
				if (Math.Abs(o) >= h) inside = false;
				if (Math.Abs(d) < 1e-9f)
				{
					if (Math.Abs(o) > h) return false;
					continue;
				}
				float t1 = (-h - o) / d, t2 = (h - o) / d;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tMin)
				{
					tMin = t1;
					normal = d > 0f ? -axis : axis;
				}
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			if (inside || tMax < 0f) return false;
			distance = Math.Max(tMin, 0f);
			return true;
		}

		// ---- Physics step (called by the frame loop after FixedUpdate) ----

		const float ContactOffset = 0.01f, PartSpeed = 8f;

		// Colliders that touched (rigidbody side, other side) at the last step, with the distance from the body's box
		// centre to the other box where it rested after the overlap (-1 while they overlap).
		static Dictionary<Pair, float> s_Touching = new Dictionary<Pair, float>();

		internal static void Simulate(float dt)
		{
			// 1. Move the bodies.
			Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
			foreach (Rigidbody rb in bodies) rb.Integrate(dt);

			// 2. Overlaps of each body's colliders against the others, on a snapshot.
			BoxCollider[] all = Object.FindObjectsOfType<BoxCollider>();
			List<BoxCollider> live = new List<BoxCollider>();
			List<Rigidbody> owners = new List<Rigidbody>();
			List<Box> boxes = new List<Box>();
			foreach (BoxCollider c in all)
			{
				if (!c.enabled) continue;
				live.Add(c);
				owners.Add(c.attachedRigidbody);
				boxes.Add(c.GetWorldBox());
			}

			Dictionary<Pair, float> touching = new Dictionary<Pair, float>();
			List<KeyValuePair<Rigidbody, Vector3>> pushes = new List<KeyValuePair<Rigidbody, Vector3>>();
			List<Message> messages = new List<Message>();
			for (int i = 0; i < live.Count; i++)
			{
				Rigidbody rb = owners[i];
				if (rb == null) continue;
				for (int j = 0; j < live.Count; j++)
				{
					if (i == j || owners[j] == rb) continue;
					BoxCollider c = live[i], o = live[j];
					Pair pair = new Pair(c, o);
					// A contact lasts until the body's centre has moved off by the contact offset from where it rested
					// after the overlap: a body resting against a wall, or turning there, keeps touching it.
					float rest;
					bool begins = !s_Touching.TryGetValue(pair, out rest);
					bool inside = Overlap(boxes[i], boxes[j]);
					if (!inside && begins) continue;
					float off = inside ? -1f : (boxes[j].ClosestPoint(boxes[i].center) - boxes[i].center).magnitude;
					if (!inside && rest >= 0f && off > rest + ContactOffset) continue;
					touching[pair] = inside || rest < 0f ? off : rest;
					GameObject receiver = rb.gameObject;
					if (c.isTrigger || o.isTrigger)
					{
						if (begins) messages.Add(new Message("OnTriggerEnter", receiver, o));
						continue;
					}
					Vector3 moved = rb.transform.position - rb.m_LastPosition;
					if (inside && owners[j] == null) pushes.Add(new KeyValuePair<Rigidbody, Vector3>(rb, PushOut(boxes[i], boxes[j], moved)));
					else if (inside && i < j)
					{
						// Two bodies part sideways, half each, to the sides they came from, but no faster than the engine
						// lets them (its depenetration speed), so a rider walking into another stops and a charge runs through.
						Vector3 part = PushOut(boxes[i], boxes[j], moved - (owners[j].transform.position - owners[j].m_LastPosition)) * 0.5f;
						part.y = 0f;
						if (part.magnitude > PartSpeed * dt / 2f) part = part.normalized * (PartSpeed * dt / 2f);
						pushes.Add(new KeyValuePair<Rigidbody, Vector3>(rb, part));
						pushes.Add(new KeyValuePair<Rigidbody, Vector3>(owners[j], -part));
					}
					Vector3 point = boxes[j].ClosestPoint(boxes[i].center);
					ContactPoint contact = new ContactPoint();
					contact.point = point;
					contact.normal = (boxes[i].center - point).normalized;
					Collision collision = new Collision();
					collision.collider = o;
					collision.contacts = new ContactPoint[] { contact };
					messages.Add(new Message(begins ? "OnCollisionEnter" : "OnCollisionStay", receiver, collision));
				}
			}
			s_Touching = touching;

			// 3. Tell the bodies; a handler may have destroyed or turned off what a later message goes to.
			foreach (Message m in messages)
			{
				if (m.receiver == null || !m.receiver.activeInHierarchy) continue;
				m.receiver.SendMessage(m.name, m.arg);
			}

			// 4. A body does not stay inside a solid collider or another body: push it out.
			foreach (KeyValuePair<Rigidbody, Vector3> push in pushes)
				if (push.Key != null) push.Key.transform.position = push.Key.transform.position + push.Value;
			foreach (Rigidbody rb in bodies)
				if (!pushes.Exists(p => p.Key == rb)) rb.m_LastPosition = rb.transform.position;
		}

		// The shortest move along the solid box's axes that takes the body's box out of it, to the side where the body
		// was when it last touched no solid (a fast body may have passed the middle of a thin wall). A body standing on
		// the solid (its centre above the solid's top) and shortest out upwards is only set back up by what it moved down,
		// so it never sinks through a floor, and one that tilts into it stays where it is.
		static Vector3 PushOut(Box body, Box solid, Vector3 moved)
		{
			Vector3 d = body.center - solid.center;
			Vector3 best = Vector3.zero;
			float bestDepth = float.MaxValue;
			for (int k = 0; k < 3; k++)
			{
				if (k == 1 && Vector3.Dot(d, solid.axis1) < solid.half.y) continue;
				Vector3 n = solid.Axis(k);
				float reach = Box.Get(solid.half, k);
				for (int i = 0; i < 3; i++) reach += Box.Get(body.half, i) * Math.Abs(Vector3.Dot(body.Axis(i), n));
				float along = Vector3.Dot(d, n);
				float depth = reach - Math.Abs(along);
				if (depth >= bestDepth) continue;
				float before = along - Vector3.Dot(moved, n);
				float side = Math.Abs(before) >= reach - 1e-3f ? Math.Sign(before) : (along >= 0f ? 1f : -1f);
				bestDepth = depth;
				best = k == 1 ? n * Math.Min(depth, Math.Max(0f, -Vector3.Dot(moved, n))) : n * (side * reach - along);
			}
			return best;
		}

		struct Message
		{
			public readonly string name;
			public readonly GameObject receiver;
			public readonly object arg;
			public Message(string name, GameObject receiver, object arg) { this.name = name; this.receiver = receiver; this.arg = arg; }
		}

		// Separating-axis test of two oriented boxes; boxes that only touch do not overlap.
		static bool Overlap(Box a, Box b)
		{
			const float margin = 1e-4f;
			Vector3 d = b.center - a.center;
			float reach = a.half.magnitude + b.half.magnitude;
			if (d.sqrMagnitude > reach * reach) return false;

			float[,] r = new float[3, 3];
			float[,] absR = new float[3, 3];
			float[] t = new float[3];
			float[] ea = { a.half.x, a.half.y, a.half.z };
			float[] eb = { b.half.x, b.half.y, b.half.z };
			for (int i = 0; i < 3; i++)
			{
				t[i] = Vector3.Dot(d, a.Axis(i));
				for (int j = 0; j < 3; j++)
				{
					r[i, j] = Vector3.Dot(a.Axis(i), b.Axis(j));
					absR[i, j] = Math.Abs(r[i, j]) + 1e-6f;
				}
			}
			// a's axes
			for (int i = 0; i < 3; i++)
			{
				float rb = eb[0] * absR[i, 0] + eb[1] * absR[i, 1] + eb[2] * absR[i, 2];
				if (Math.Abs(t[i]) > ea[i] + rb - margin) return false;
			}
			// b's axes
			for (int j = 0; j < 3; j++)
			{
				float ra = ea[0] * absR[0, j] + ea[1] * absR[1, j] + ea[2] * absR[2, j];
				float dist = t[0] * r[0, j] + t[1] * r[1, j] + t[2] * r[2, j];
				if (Math.Abs(dist) > ra + eb[j] - margin) return false;
			}
			// cross products of one axis of each (unnormalized: lengths scale by sin of the angle)
			for (int i = 0; i < 3; i++)
			{
				int i1 = (i + 1) % 3, i2 = (i + 2) % 3;
				for (int j = 0; j < 3; j++)
				{
					float len = (float)Math.Sqrt(Math.Max(0f, 1f - r[i, j] * r[i, j]));
					if (len < 1e-4f) continue; // parallel edges: the face axes decide
					int j1 = (j + 1) % 3, j2 = (j + 2) % 3;
					float ra = ea[i1] * absR[i2, j] + ea[i2] * absR[i1, j];
					float rb = eb[j1] * absR[i, j2] + eb[j2] * absR[i, j1];
					float dist = t[i2] * r[i1, j] - t[i1] * r[i2, j];
					if (Math.Abs(dist) > ra + rb - margin * len) return false;
				}
			}
			return true;
		}

		// Two colliders compared by identity (not by Object's equality).
		struct Pair : IEquatable<Pair>
		{
			readonly Collider m_A, m_B;
			public Pair(Collider a, Collider b) { m_A = a; m_B = b; }
			public bool Equals(Pair other) { return ReferenceEquals(m_A, other.m_A) && ReferenceEquals(m_B, other.m_B); }
			public override bool Equals(object obj) { return obj is Pair p && Equals(p); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(m_A) * 31 + RuntimeHelpers.GetHashCode(m_B); }
		}
	}
}
