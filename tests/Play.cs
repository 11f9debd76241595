// Test helper: each test starts the game afresh, from a new prefs file, a seed and the menu scene.
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	/// <summary>Resets the game's statics, then starts the host on a new prefs file.</summary>
	public static void Fresh(int seed = 1)
	{
		foreach (var f in typeof(Data).GetFields(BindingFlags.Static | BindingFlags.Public))
			if (!f.Name.StartsWith("key_")) f.SetValue(null, f.FieldType == typeof(string) ? "" : System.Activator.CreateInstance(f.FieldType));
		Data.cost_gold_save_level = 2000;
		Host.Start(Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".json"), seed);
	}

	/// <summary>Runs typed commands as a user would and returns what the last one printed.</summary>
	public static string Do(params string[] commands)
	{
		string last = "";
		foreach (var c in commands) last = Host.Run(c);
		return last;
	}
}
