// Stand-in for Unity's Collider and BoxCollider: only the members the game and Physics call.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		// Fields (not properties) so that Instantiate copies them.
		public bool enabled = true;
		public bool isTrigger;

		// The Rigidbody that owns this collider: on its object or the nearest parent, else null.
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
	}

	public class BoxCollider : Collider
	{
		// In the local space of the transform, which also rotates and scales the box.
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// The box in world space: centre, unit axes and half extents along them.
		internal Physics.Box GetWorldBox()
		{
			Transform t = transform;
			Quaternion rot = t.rotation;
			Vector3 scale = t.lossyScale;
			Physics.Box box;
			box.center = t.TransformPoint(center);
			box.axis0 = rot * Vector3.right;
			box.axis1 = rot * Vector3.up;
			box.axis2 = rot * Vector3.forward;
			box.half = new Vector3(
				Math.Abs(size.x * scale.x) * 0.5f,
				Math.Abs(size.y * scale.y) * 0.5f,
				Math.Abs(size.z * scale.z) * 0.5f);
			return box;
		}
	}
}
