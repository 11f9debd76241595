// Replacement for the EvmeTo library: an Actor runs its actions each frame (MoveTo really moves it
// over time, Sequence runs one after another, Runnable calls once); LabelGui keeps its built text.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EvmeTo
{
	public abstract class ActorAction
	{
		/// <summary>Runs for delta seconds on the actor; true once the action has ended.</summary>
		internal abstract bool act(Actor actor, float delta);
	}

	public class Interpolation
	{
		readonly Func<float, float> apply;
		Interpolation(Func<float, float> apply) { this.apply = apply; }
		public static readonly Interpolation sine = new Interpolation(a => (1 - (float)Math.Cos(a * Math.PI)) / 2);
		internal float this[float a] { get { return apply(a); } }
	}

	public class ActionMoveTo : ActorAction
	{
		readonly float x, y, duration;
		readonly Interpolation interpolation;
		Vector3 start;
		float time = -1;

		public ActionMoveTo(float x, float y, float duration, Interpolation interpolation)
		{
			this.x = x; this.y = y; this.duration = duration; this.interpolation = interpolation;
		}

		internal override bool act(Actor actor, float delta)
		{
			if (time < 0) { start = actor.transform.position; time = 0; }
			time += delta;
			float a = duration <= 0 ? 1 : Math.Min(1, time / duration);
			float k = interpolation[a];
			actor.transform.position = new Vector3(start.x + (x - start.x) * k, start.y + (y - start.y) * k, start.z);
			return a >= 1;
		}
	}

	public class ActionRunnable : ActorAction
	{
		readonly Action run;
		public ActionRunnable(Action run) { this.run = run; }
		internal override bool act(Actor actor, float delta) { run(); return true; }
	}

	public class ActionSequence : ActorAction
	{
		readonly Queue<ActorAction> actions;
		public ActionSequence(params ActorAction[] actions) { this.actions = new Queue<ActorAction>(actions); }

		internal override bool act(Actor actor, float delta)
		{
			while (actions.Count > 0) {
				if (!actions.Peek().act(actor, delta)) return false;
				actions.Dequeue();
				delta = 0;
			}
			return true;
		}
	}

	public class Actor : MonoBehaviour
	{
		[NonSerialized] readonly List<ActorAction> actions = new List<ActorAction>();

		public void addAction(ActorAction action) { actions.Add(action); }

		void Update()
		{
			foreach (var a in actions.ToArray())
				if (a.act(this, Time.deltaTime)) actions.Remove(a);
		}
	}

	public class LabelGui : MonoBehaviour
	{
		string next = "";
		public string text = "";

		public void setText(string text) { next = text; }
		public void Build() { text = next; }
	}
}
