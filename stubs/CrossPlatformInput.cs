// Small working replacement (not the standard assets' code) for the cross-platform input of Unity's
// standard assets: virtual axes and buttons, and an on-screen joystick that sets the two axes.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Dictionary<string, int> buttons = new Dictionary<string, int>();
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static bool GetButton(string name) => buttons.ContainsKey(name);
		/// <summary>True only in the step in which the button went down.</summary>
		public static bool GetButtonDown(string name) => buttons.TryGetValue(name, out int f) && f == Time.frameCount;
		public static void SetButtonDown(string name) { if (!buttons.ContainsKey(name)) buttons[name] = Time.frameCount + 1; }
		public static void SetButtonUp(string name) { buttons.Remove(name); }
	}

	public class Joystick : MonoBehaviour
	{
		public int MovementRange = 100;
		public Vector3 m_StartPos;

		/// <summary>The knob follows the pointer within MovementRange of its start; the axes are its offset over the range.</summary>
		public void OnDrag(Vector2 pointer)
		{
			Vector2 d = pointer - (Vector2)m_StartPos;
			float x = Mathf.Clamp(d.x, -MovementRange, MovementRange), y = Mathf.Clamp(d.y, -MovementRange, MovementRange);
			transform.position = m_StartPos + new Vector3(x, y, 0);
			CrossPlatformInputManager.SetAxis("Horizontal", x / MovementRange);
			CrossPlatformInputManager.SetAxis("Vertical", y / MovementRange);
		}

		public void OnPointerUp()
		{
			transform.position = m_StartPos;
			CrossPlatformInputManager.SetAxis("Horizontal", 0);
			CrossPlatformInputManager.SetAxis("Vertical", 0);
		}
	}
}
