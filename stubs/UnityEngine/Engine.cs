// Stand-in for the Unity 4 player loop: scenes, the frame's message order, coroutines, destruction and cloning.
// Not Unity API: the host program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static Action<string> Output = Console.WriteLine;
		public static Action<string> BuildScene;
		public static bool QuitRequested;

		internal static readonly List<GameObject> Roots = new List<GameObject>();
		static readonly List<Object> _pendingDestroy = new List<Object>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		static string _pendingLevel;
		static int _hold;
		static int _frame;
		static GameObject _mouseTarget;

		public static void Reset()
		{
			foreach (GameObject go in Roots.ToList())
			{
				Kill(go);
			}
			Roots.Clear();
			_pendingDestroy.Clear();
			_coroutines.Clear();
			_pendingLevel = null;
			_mouseTarget = null;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			GUI.Reset();
		}

		public static void LoadScene(string name)
		{
			foreach (GameObject go in Roots.Where(g => !g._dontDestroy).ToList())
			{
				Kill(go);
			}
			_pendingLevel = null;
			_mouseTarget = null;
			Time.LevelLoaded();
			Application.loadedLevelName = name;
			Output("scene: " + name);
			_hold++;
			BuildScene(name);
			_hold--;
			Awaken();
		}

		public static IEnumerable<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in Roots.ToList())
			{
				AddTree(root, list);
			}
			return list;
		}

		static void AddTree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform._children)
			{
				AddTree(child.gameObject, list);
			}
		}

		static List<Behaviour> LiveBehaviours()
		{
			return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g._components).OfType<Behaviour>().ToList();
		}

		internal static void Awaken()
		{
			if (_hold > 0)
			{
				return;
			}
			foreach (MonoBehaviour b in LiveBehaviours().OfType<MonoBehaviour>())
			{
				if (!b._awoken && !b._destroyed)
				{
					b._awoken = true;
					// OnEnable is never sent here, though Unity sends it right after Awake.
					Call(b, "Awake");
				}
			}
		}

		public static void Frame()
		{
			_frame++;
			Time.Advance();
			Awaken();
			List<MonoBehaviour> starting;
			while ((starting = LiveBehaviours().OfType<MonoBehaviour>().Where(b => b.enabled && !b._started && !b._destroyed && !_pendingDestroy.Contains(b)).ToList()).Count > 0)
			{
				foreach (MonoBehaviour b in starting)
				{
					b._started = true;
					Call(b, "Start");
				}
			}
			MouseMessages();
			// Only Update is sent each frame; FixedUpdate and LateUpdate, which Unity also calls,
			// never run here.
			foreach (Behaviour b in LiveBehaviours())
			{
				if (b.enabled && !b._destroyed && (!(b is MonoBehaviour) || ((MonoBehaviour)b)._started))
				{
					b.EngineUpdate();
					Call(b as MonoBehaviour, "Update");
				}
			}
			_coroutines.RemoveAll(c => c._done || c._owner._destroyed || !c._owner.gameObject.activeInHierarchy);
			foreach (Coroutine c in _coroutines.ToList())
			{
				if (c._frame != _frame && !c._owner._destroyed && Ready(c))
				{
					Step(c);
				}
			}
			_coroutines.RemoveAll(c => c._done || c._owner._destroyed || !c._owner.gameObject.activeInHierarchy);
			GUI.BeginFrame();
			foreach (MonoBehaviour b in LiveBehaviours().OfType<MonoBehaviour>())
			{
				if (b.enabled && b._started && !b._destroyed)
				{
					Call(b, "OnGUI");
				}
			}
			GUI.EndFrame();
			foreach (Object o in _pendingDestroy.ToList())
			{
				Kill(o);
			}
			_pendingDestroy.Clear();
			Input.EndFrame();
			if (_pendingLevel != null)
			{
				LoadScene(_pendingLevel);
			}
		}

		/// <summary>
		/// Only the left button's OnMouseDown, OnMouseUp and OnMouseUpAsButton are sent; Unity also
		/// sends OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseDrag.
		/// </summary>
		static void MouseMessages()
		{
			if (Input.GetMouseButtonDown(0))
			{
				_mouseTarget = TopmostAt(Input.mousePosition);
				if (_mouseTarget != null)
				{
					_mouseTarget.SendMessage("OnMouseDown");
				}
			}
			if (Input.GetMouseButtonUp(0) && _mouseTarget != null)
			{
				GameObject target = _mouseTarget;
				_mouseTarget = null;
				target.SendMessage("OnMouseUp");
				if (TopmostAt(Input.mousePosition) == target)
				{
					target.SendMessage("OnMouseUpAsButton");
				}
			}
		}

		static GameObject TopmostAt(Vector3 screen)
		{
			RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(screen), Vector2.zero);
			return hits.Length > 0 ? hits[0].collider.gameObject : null;
		}

		internal static void Call(MonoBehaviour b, string message)
		{
			if (b == null)
			{
				return;
			}
			MethodInfo m = FindMethod(b.GetType(), message);
			if (m == null)
			{
				return;
			}
			try
			{
				// The result is discarded, so a Start or other message declared as IEnumerator
				// never runs its body here, whereas Unity runs it as a coroutine.
				m.Invoke(b, null);
			}
			catch (TargetInvocationException e)
			{
				Output("exception: " + e.InnerException);
			}
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (!_methods.TryGetValue(key, out found))
			{
				for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
				}
				_methods[key] = found;
			}
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { _owner = owner, _routine = routine, _frame = _frame };
			_coroutines.Add(c);
			Step(c);
			return c;
		}

		static bool Ready(Coroutine c)
		{
			if (c._wait is WaitForSeconds)
			{
				return Time.time >= c._resumeAt;
			}
			if (c._wait is Coroutine)
			{
				return ((Coroutine)c._wait)._done;
			}
			// Any other yielded value resumes on the next frame, so a WaitForEndOfFrame does not
			// resume later in the same frame as it does in Unity.
			return true;
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (!c._routine.MoveNext())
				{
					c._done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Output("exception: " + e);
				c._done = true;
				return;
			}
			c._wait = c._routine.Current;
			WaitForSeconds w = c._wait as WaitForSeconds;
			if (w != null)
			{
				c._resumeAt = Time.time + w._seconds;
			}
		}

		internal static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null))
			{
				_pendingDestroy.Add(obj);
			}
		}

		/// <summary>
		/// No OnDisable or OnDestroy message is sent when an object is removed, unlike Unity.
		/// </summary>
		static void Kill(Object obj)
		{
			Component c = obj as Component;
			if (c != null)
			{
				c._destroyed = true;
				c.gameObject._components.Remove(c);
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null || go._destroyed)
			{
				return;
			}
			foreach (Transform child in go.transform._children.ToList())
			{
				Kill(child.gameObject);
			}
			foreach (Component comp in go._components)
			{
				comp._destroyed = true;
			}
			go._destroyed = true;
			if (go.transform.parent != null)
			{
				go.transform.parent._children.Remove(go.transform);
			}
			Roots.Remove(go);
		}

		public static void LoadLevel(string name)
		{
			_pendingLevel = name;
		}

		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			_hold++;
			GameObject copy = CloneTree(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (Component c in map.Values.OfType<MonoBehaviour>())
			{
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Object v = f.GetValue(c) as Object;
						Object mapped;
						if (!ReferenceEquals(v, null) && map.TryGetValue(v, out mapped))
						{
							f.SetValue(c, mapped);
						}
					}
				}
			}
			_hold--;
			Awaken();
			return copy;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(original.name);
			go.tag = original.tag;
			go._active = original._active;
			map[original] = go;
			map[original.transform] = go.transform;
			if (parent != null)
			{
				go.transform.parent = parent;
			}
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localScale = original.transform.localScale;
			go.transform.localRotation = original.transform.localRotation;
			foreach (Component c in original._components.Where(c => !(c is Transform)))
			{
				Component copy = c.Copy();
				copy._destroyed = false;
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in original.transform._children)
			{
				CloneTree(child.gameObject, go.transform, map);
			}
			return go;
		}
	}
}
