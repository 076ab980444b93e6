/*
 * Builds scene objects in code the way Unity's scene and prefab files would. Obj creates and
 * places a GameObject, and Sprite, Text, Btn, Decor and Prefab add components and child objects on
 * top of it. Every sprite and clip comes from Blank or Clip, which carry only a name. The Scenes
 * methods call these helpers to build each scene, and Common adds the camera and advertisement
 * object that every scene starts with.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds what Unity's scene and prefab files would hold: objects, placeholder art and the usual components.
/// </summary>
public static class Build
{
	public static GameObject Obj(string name, float x = 0, float y = 0, GameObject parent = null, string tag = "Untagged")
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		// Set after the parent is attached, so x and y are relative to the parent; z is always 0.
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static GameObject Sprite(string name, float x, float y, float w = 0, float h = 0, GameObject parent = null, string tag = "Untagged")
	{
		GameObject go = Obj(name, x, y, parent, tag);
		go.AddComponent<SpriteRenderer>().sprite = Blank(name);
		// The collider is added only for a positive width, and h is ignored otherwise, so
		// Sprite("X", 0, 0) draws but cannot be hit.
		if (w > 0)
		{
			go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
		}
		return go;
	}

	public static Button Btn(string name, float x, float y, string scene = null, GameObject parent = null, string text = null)
	{
		GameObject go = Sprite(name, x, y, 200, 80, parent);
		// Each button holds three empty TextMesh children, Text0 to Text2, inside its 200 by 80
		// collider.
		for (int i = 0; i < 3; i++)
		{
			Text("Text" + i, 0, 0, "", go);
		}
		Button b = go.AddComponent<Button>();
		// Normal reuses the sprite already on the renderer; Over is a fresh blank named NAME_Over.
		b.Normal = go.GetComponent<SpriteRenderer>().sprite;
		b.Over = Blank(name + "_Over");
		b.Scene = scene;
		if (text != null)
		{
			b.Text = text;
		}
		return b;
	}

	public static TextMesh Text(string name, float x, float y, string text = "", GameObject parent = null)
	{
		GameObject go = Obj(name, x, y, parent);
		go.AddComponent<MeshRenderer>();
		TextMesh t = go.AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	public static TextDecor Decor(string name, float x, float y, GameObject parent = null)
	{
		GameObject go = Obj(name, x, y, parent);
		// Shadow sits 2 right and 2 down from Face, and TextDecor is added only after both
		// children exist.
		Text("Shadow", 2, -2, "", go);
		Text("Face", 0, 0, "", go);
		return go.AddComponent<TextDecor>();
	}

	public static GameObject Prefab(string path, string tag = "Untagged")
	{
		// The object is named after the last path segment, so "Menu/LBPlayerItem" gives
		// "LBPlayerItem". With no slash, LastIndexOf gives -1 and the whole path is kept. It is
		// registered under the full path.
		GameObject go = Obj(path.Substring(path.LastIndexOf('/') + 1), 0, 0, null, tag);
		Resources.Register(path, go);
		return go;
	}

	public static Sprite Blank(string name)
	{
		Sprite s = new Sprite { name = name };
		s.texture.name = name;
		return s;
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	public static void Common()
	{
		GameObject cam = Obj("Main Camera", 0, 0, null, "MainCamera");
		// The camera sits at z -10, looking at the z 0 plane where Obj places everything. The
		// MainCamera tag is what Camera.main looks up.
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>();
		// scMenu later sets this AudioSource's clip.
		cam.AddComponent<AudioSource>();
		Obj("Advertisement").AddComponent<Advertisement>();
	}

	public static GameAnalytics Analytics(GameObject go)
	{
		GameAnalytics ga = go.AddComponent<GameAnalytics>();
		// GetEnvironmentVariable gives null when the variable is unset.
		ga.ServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		return ga;
	}
}
