// Stand-in for Unity's Camera and Screen: a perspective camera placed by its transform, on a fixed-size screen.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public class Camera : Behaviour
	{
		// Vertical field of view, in degrees. Fields so that Instantiate copies them.
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		static float Aspect { get { return (float)Screen.width / Screen.height; } }

		float TanHalfFov { get { return (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0); } }

		// Screen pixels (origin bottom left) to a ray from the near plane through that pixel.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float tan = TanHalfFov;
			float nx = position.x / Screen.width * 2f - 1f;
			float ny = position.y / Screen.height * 2f - 1f;
			Vector3 local = new Vector3(nx * tan * Aspect, ny * tan, 1f);
			Quaternion rot = transform.rotation;
			Vector3 origin = transform.position + rot * (local * nearClipPlane);
			return new Ray(origin, rot * local);
		}

		// World point to screen pixels; z is the depth along the camera's forward.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tan = TanHalfFov;
			float nx = local.x / (local.z * tan * Aspect);
			float ny = local.y / (local.z * tan);
			return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
		}
	}
}
