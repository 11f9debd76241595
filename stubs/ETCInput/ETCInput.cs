// Stand-in for Easy Touch controls' ETCInput: the joystick axes and touch buttons, set by the host
// and the tests; a pressed button is down for one frame and up the frame after.
using System.Collections.Generic;
using UnityEngine;

public static class ETCInput
{
	static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
	static readonly Dictionary<string, int> pressed = new Dictionary<string, int>();

	public static void SetAxis(string axis, float value) { axes[axis] = value; }

	/// <summary>The button is down during the next frame.</summary>
	public static void Press(string button) { pressed[button] = Time.frameCount + 1; }

	public static float GetAxis(string axis) { return axes.TryGetValue(axis, out var v) ? v : 0; }
	public static bool GetButtonDown(string button) { return pressed.TryGetValue(button, out var f) && f == Time.frameCount; }
	public static bool GetButtonUp(string button) { return pressed.TryGetValue(button, out var f) && f + 1 == Time.frameCount; }
}
