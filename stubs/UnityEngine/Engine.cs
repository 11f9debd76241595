// Stand-in for the engine's (Unity's) player loop, scenes, time, input, application and WWW. Headless:
// the host example and the tests drive it (Register, Frame, Run, Touch, PressKey).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
	public static class Engine
	{
		public const float step = 1f / 30f;
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static bool loading;
		internal static Action on_frame, on_unload;
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static string pending_scene;
		static bool in_frame;

		public static bool QuitRequested;
		public static string CurrentScene;
		public static IReadOnlyList<GameObject> Roots { get { return roots; } }

		/// <summary>The host registers the code that builds each scene's objects.</summary>
		public static void Register(string scene, Action builder) { builders[scene] = builder; }

		internal static void Report(string line) { Console.Out.WriteLine(line); }

		internal static void exception(Exception e) { Console.Error.WriteLine("exception: " + e); }

		internal static IEnumerable<GameObject> all_objects()
		{
			var stack = new Stack<Transform>(roots.Select(r => r.transform).Reverse());
			while (stack.Count > 0) {
				var t = stack.Pop();
				yield return t.gameObject;
				for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
			}
		}

		internal static void Load(string scene)
		{
			if (in_frame) { pending_scene = scene; return; }
			if (!builders.TryGetValue(scene, out var build)) throw new ArgumentException("No scene named " + scene);
			Report("scene " + scene);
			roots.Clear();
			Physics2D.touching.Clear();
			on_unload?.Invoke();
			CurrentScene = scene;
			loading = true;
			try { build(); }
			finally { loading = false; }
			foreach (var go in roots.ToArray())
				if (go.activeInHierarchy) go.activate();
		}

		/// <summary>One frame: Start, Update, coroutines, invokes, tweens, LateUpdate, triggers, then a scene load.</summary>
		public static void Frame()
		{
			Time.frameCount++;
			in_frame = true;
			try {
				var live = behaviours();
				foreach (var b in live)
					if (!b.started && b.isActiveAndEnabled) { b.started = true; b.send("Start"); }
				foreach (var b in live)
					if (b.started && b.isActiveAndEnabled) b.send("Update");
				foreach (var b in live)
					if (b.isActiveAndEnabled) b.step_coroutines();
				foreach (var b in live)
					if (b.isActiveAndEnabled) b.step_invokes();
				on_frame?.Invoke();
				foreach (var b in behaviours())
					if (b.started && b.isActiveAndEnabled) b.send("LateUpdate");
				Physics2D.step();
			}
			finally { in_frame = false; }
			if (pending_scene != null) {
				var scene = pending_scene;
				pending_scene = null;
				Load(scene);
			}
		}

		/// <summary>Runs frames for that many seconds of fixed steps, or until the game quits.</summary>
		public static void Run(float seconds)
		{
			for (int i = (int)Math.Ceiling(seconds / step - 0.001); i > 0 && !QuitRequested; i--) Frame();
		}

		static List<MonoBehaviour> behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in all_objects())
				if (go.activeInHierarchy)
					foreach (var c in go.components)
						if (c is MonoBehaviour b) list.Add(b);
			return list;
		}

		/// <summary>A touch on an object: OnMouseDown to its enabled scripts.</summary>
		public static void Touch(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour b && b.enabled) b.send("OnMouseDown");
		}

		/// <summary>The key is down during the next frame.</summary>
		public static void PressKey(KeyCode key) { Input.pressed[key] = Time.frameCount + 1; }
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static int frameCount;
		public static float deltaTime { get { return Engine.step * timeScale; } }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		internal static readonly Dictionary<KeyCode, int> pressed = new Dictionary<KeyCode, int>();
		public static bool GetKeyDown(KeyCode key) { return pressed.TryGetValue(key, out var f) && f == Time.frameCount; }
	}

	public static class Application
	{
		public static void Quit() { Engine.QuitRequested = true; Engine.Report("quit"); }
		public static void OpenURL(string url) { Engine.Report("open " + url); }
	}

	/// <summary>A real HTTP GET, finished in the constructor.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		public string text, error;

		public WWW(string url)
		{
			try {
				var response = client.GetAsync(url).GetAwaiter().GetResult();
				text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) {
				error = e.InnerException?.Message ?? e.Message;
			}
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadScene(string sceneName) { Engine.Load(sceneName); }
	}
}
