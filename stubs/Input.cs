// Stand-in for Unity's input (UnityEngine: Input, KeyCode): the example presses and releases keys and
// buttons and moves the mouse; each frame reads them, so a press or release shows for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { LeftArrow, RightArrow, UpArrow, DownArrow, Space, LeftShift, Mouse0, Mouse1 }

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

		// Screen units from the screen's centre.
		public static Vector3 mousePosition;

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) held.Add(key);
			else held.Remove(key);
		}

		internal static void NextFrame()
		{
			before.Clear();
			before.UnionWith(now);
			now.Clear();
			now.UnionWith(held);
		}

		public static bool GetKey(KeyCode key) => now.Contains(key);
		public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !before.Contains(key);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => before.Contains(KeyCode.Mouse0 + button) && !now.Contains(KeyCode.Mouse0 + button);

		public static float GetAxisRaw(string axisName) => axisName == "Horizontal" ? Axis(KeyCode.RightArrow, KeyCode.LeftArrow) : Axis(KeyCode.UpArrow, KeyCode.DownArrow);
		static float Axis(KeyCode plus, KeyCode minus) => (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);
	}
}
