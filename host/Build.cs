// Helpers the two scene builders share: plain objects, UI parts, placeholder art and skeleton data.
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
	public static GameObject obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		go.SetActive(active);
		return go;
	}

	public static T add<T>(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true) where T : Component, new()
	{
		return obj(name, parent, x, y, active).AddComponent<T>();
	}

	/// <summary>A button a user taps by its name, wired to the handler.</summary>
	public static Button button(string name, GameObject parent, UnityAction onClick, float x = 0, float y = 0, bool active = true)
	{
		var b = add<Button>(name, parent, x, y, active);
		b.gameObject.AddComponent<Image>().sprite = sprite(name);
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	public static Text text(string name, GameObject parent, string value = "", float x = 0, float y = 0, bool active = true)
	{
		var t = add<Text>(name, parent, x, y, active);
		t.text = value;
		return t;
	}

	public static Image image(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
	{
		var i = add<Image>(name, parent, x, y, active);
		i.sprite = sprite(name);
		return i;
	}

	/// <summary>Blank placeholder art.</summary>
	public static Sprite sprite(string name) { return new Sprite(name); }

	public static Sprite[] sprites(params string[] names) { return System.Array.ConvertAll(names, sprite); }

	/// <summary>A silent clip with a name.</summary>
	public static AudioClip[] clips(params string[] names) { return System.Array.ConvertAll(names, n => new AudioClip(n)); }

	public static T skeleton<T>(GameObject go, SkeletonDataAsset data) where T : SkeletonAnimation, new()
	{
		var s = go.AddComponent<T>();
		s.skeletonDataAsset = data;
		return s;
	}

	/// <summary>Placeholder skeleton data with one animation of each name, lasting that long.</summary>
	public static SkeletonDataAsset data(float duration, params string[] animations)
	{
		var d = new SkeletonDataAsset();
		foreach (var a in animations) d.Add(a, duration);
		return d;
	}

	public static T collider<T>(GameObject go, string tag) where T : Collider2D, new()
	{
		go.tag = tag;
		return go.AddComponent<T>();
	}
}

public static class Panels
{
	/// <summary>
	/// The top score panel (TopScoreController, with the scene's BRequest pointed at the score server)
	/// and the rename panel, both hidden. rename_ok runs after the typed name is kept.
	/// </summary>
	public static (GameObject topscore, GameObject rename) top_score(GameObject parent, UnityAction close, UnityAction open_rename, UnityAction rename_ok, UnityAction rename_close)
	{
		var topscore = Build.obj("topscore_panel", parent, active: false);
		var t = topscore.AddComponent<TopScoreController>();
		t.txt_name = Build.text("txt_name", topscore);
		t.txt_high_score = Build.text("txt_high_score", topscore);
		t.txt_rank = Build.text("txt_rank", topscore);
		t.request = Build.add<BRequest>("brequest");
		t.request.link = Host.score_server;
		Build.button("topscore_close", topscore, close);
		Build.button("rename", topscore, open_rename);
		var rename = Build.obj("rename_panel", parent, active: false);
		t.input_name = Build.add<InputField>("name_input", rename);
		Build.button("rename_ok", rename, t.save_name).onClick.AddListener(rename_ok);
		Build.button("rename_close", rename, rename_close);
		return (topscore, rename);
	}
}
