// Stand-in for the engine's (Unity's) UI: images, texts, buttons and text inputs that keep their
// state for the host's screen print; a button's onClick runs the handlers the scene wired.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		// A listener's exception is logged and the rest still run, as the engine does.
		public void Invoke()
		{
			foreach (var l in listeners.ToArray()) {
				try { l(); }
				catch (Exception e) { UnityEngine.Engine.exception(e); }
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		float fill = 1;
		public float fillAmount { get { return fill; } set { fill = Math.Clamp(value, 0f, 1f); } }
		public void SetNativeSize() { }
	}

	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class InputField : Behaviour
	{
		public string text = "";
	}
}
