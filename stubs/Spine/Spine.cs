// Stand-in for the Spine runtime (Spine, Spine.Unity): skeleton components whose AnimationState plays
// placeholder skeleton data (each animation's length and the events it fires) on scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class EventData
	{
		public string Name { get; }
		public EventData(string name) { Name = name; }
	}

	public class Event
	{
		public EventData Data { get; }
		public Event(EventData data) { Data = data; }
	}

	public class TrackEntry
	{
		internal string animation;
		internal float time, duration;
		internal bool loop;
		internal (string name, float time)[] events;
		public override string ToString() { return animation; }
	}

	public delegate void TrackEntryDelegate(TrackEntry trackEntry);
	public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

	public class AnimationState
	{
		readonly Unity.SkeletonDataAsset data;
		readonly SortedDictionary<int, TrackEntry> tracks = new SortedDictionary<int, TrackEntry>();
		public float TimeScale = 1;
		public event TrackEntryDelegate Complete;
		public event TrackEntryEventDelegate Event;

		public AnimationState(Unity.SkeletonDataAsset data) { this.data = data; }

		/// <summary>A name the skeleton data lacks throws, as the runtime does.</summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			if (data == null || !data.animations.TryGetValue(animationName, out var a))
				throw new ArgumentException("Animation not found: " + animationName);
			var entry = new TrackEntry { animation = animationName, duration = a.duration, loop = loop, events = a.events };
			tracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex) { return tracks.TryGetValue(trackIndex, out var e) ? e : null; }

		/// <summary>Raises each event as the track passes its time, and Complete at the end of each loop.</summary>
		public void Update(float delta)
		{
			foreach (var pair in new List<KeyValuePair<int, TrackEntry>>(tracks)) {
				var entry = pair.Value;
				float from = entry.time, to = from + delta * TimeScale;
				if (from >= entry.duration && !entry.loop) continue;
				entry.time = to;
				while (true) {
					foreach (var (name, at) in entry.events)
						if (at > from && at <= Math.Min(to, entry.duration) && GetCurrent(pair.Key) == entry)
							Event?.Invoke(entry, new Event(new EventData(name)));
					if (to < entry.duration || GetCurrent(pair.Key) != entry) break;
					Complete?.Invoke(entry);
					if (!entry.loop || entry.duration <= 0 || GetCurrent(pair.Key) != entry) break;
					from = 0;
					to -= entry.duration;
					entry.time = to;
				}
			}
		}
	}
}

namespace Spine.Unity
{
	/// <summary>Placeholder skeleton data: each animation's length in seconds and the events it fires.</summary>
	public class SkeletonDataAsset
	{
		internal readonly Dictionary<string, (float duration, (string, float)[] events)> animations = new Dictionary<string, (float, (string, float)[])>();

		public SkeletonDataAsset Add(string animation, float duration, params (string name, float time)[] events)
		{
			animations[animation] = (duration, events);
			return this;
		}
	}

	public class SkeletonAnimation : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		[NonSerialized] AnimationState state;

		/// <summary>Each instance has its own state; clones never share it.</summary>
		public AnimationState AnimationState { get { return state ??= new AnimationState(skeletonDataAsset); } }

		void Update() { AnimationState.Update(Time.deltaTime); }
	}

	public class SkeletonGraphic : SkeletonAnimation { }
}
