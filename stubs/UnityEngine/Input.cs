// Stand-in for Unity's Input: the host sets the mouse and touches for each frame.
namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	public static class Input
	{
		static bool s_Down, s_Held, s_Up;
		static Touch[] s_Touches = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		public static int touchCount { get { return s_Touches.Length; } }

		public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down; }
		public static bool GetMouseButton(int button) { return button == 0 && s_Held; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_Up; }
		public static Touch GetTouch(int index) { return s_Touches[index]; }

		// Host: the state of the left button for the next frame.
		public static void SetMouseButton(bool down, bool held, bool up)
		{
			s_Down = down;
			s_Held = held;
			s_Up = up;
		}

		// Host: the touches for the next frame.
		public static void SetTouches(params Touch[] touches) { s_Touches = touches; }

		internal static void Reset()
		{
			SetMouseButton(false, false, false);
			s_Touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}
}
