// Stand-in for Unity 4's runtime services (UnityEngine.dll): time, input, screen, application, resources, assets, logging, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		public const float FrameStep = 1f / 30f;
		static float _levelStart;
		public static float timeScale = 1;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float timeSinceLevelLoad { get { return time - _levelStart; } }

		internal static void Reset()
		{
			time = 0;
			deltaTime = 0;
			_levelStart = 0;
			timeScale = 1;
		}

		internal static void Advance()
		{
			// Each frame advances by a fixed 1/30 s times timeScale, where Unity measures the real
			// time the frame took.
			deltaTime = FrameStep * timeScale;
			time += deltaTime;
		}

		internal static void LevelLoaded() { _levelStart = time; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		Menu = 319
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static bool _pressed, _wasPressed;
		static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _oldKeys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return 0; } }

		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index"); }

		public static void SetMouse(Vector3 screenPosition, bool pressed)
		{
			mousePosition = screenPosition;
			_pressed = pressed;
		}

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed)
			{
				_keys.Add(key);
			}
			else
			{
				_keys.Remove(key);
			}
		}

		/// <summary>
		/// Only button 0 is ever reported here; Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && _pressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _pressed && !_wasPressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !_pressed && _wasPressed; }
		/// <summary>
		/// Only "Fire1" is known here, mapped to button 0, and other names give false; Unity throws
		/// for a button name not set up in its input manager.
		/// </summary>
		public static bool GetButtonDown(string name) { return name == "Fire1" && GetMouseButtonDown(0); }
		public static bool GetButtonUp(string name) { return name == "Fire1" && GetMouseButtonUp(0); }
		public static bool GetKeyDown(KeyCode key) { return _keys.Contains(key) && !_oldKeys.Contains(key); }

		internal static void EndFrame()
		{
			_wasPressed = _pressed;
			_oldKeys.Clear();
			_oldKeys.UnionWith(_keys);
		}

		internal static void Reset()
		{
			_pressed = _wasPressed = false;
			_keys.Clear();
			_oldKeys.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed size in this stub; Unity reports the real window or display size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 852; } }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Path.GetTempPath(), "persistent");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name) { Engine.LoadLevel(name); }

		public static void Quit()
		{
			Engine.Output("quit");
			Engine.QuitRequested = true;
		}

		public static void OpenURL(string url) { Engine.Output("url: " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Output("log: " + message); }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		static string _folder;

		public static void Register(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go != null)
			{
				Engine.Roots.Remove(go);
			}
			_assets[path] = asset;
		}

		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}

		public static Object Load(string path)
		{
			Object asset;
			if (_assets.TryGetValue(path, out asset))
			{
				return asset;
			}
			string dir = Path.Combine(Folder(), Path.GetDirectoryName(path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}

		static string Folder()
		{
			if (_folder == null)
			{
				DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
				while (d != null && !File.Exists(Path.Combine(d.FullName, "Game.sln")))
				{
					d = d.Parent;
				}
				_folder = Path.Combine(d == null ? Directory.GetCurrentDirectory() : d.FullName, "Resources");
			}
			return _folder;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Sprite : Object
	{
		public Texture2D texture = new Texture2D();
	}

	public class AudioClip : Object
	{
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Font : Object
	{
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		public bool isDone { get { return true; } }
		public string text { get; private set; }
		public string error { get; private set; }

		public WWW(string url) : this(url, null) { }

		/// <summary>
		/// The request completes, blocking, inside the constructor, so isDone is always true;
		/// Unity's WWW runs in the background and is polled or yielded on.
		/// </summary>
		public WWW(string url, WWWForm form)
		{
			text = "";
			try
			{
				HttpResponseMessage response = form == null
					? _client.GetAsync(url).Result
					: _client.PostAsync(url, new FormUrlEncodedContent(form._fields)).Result;
				text = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode)
				{
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public void Dispose() { }
	}
}
