// Stand-in for Unity 4's built-in components (UnityEngine.dll): renderers, text, particles, animator, audio, camera, 2D colliders.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material _material;
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Vector3 Size = new Vector3(100, 100, 0);

		public Material material
		{
			get { return _material ?? (_material = new Material()); }
			set { _material = value; }
		}

		/// <summary>
		/// Bounds here are the fixed Size centred on the position, ignoring sprite, mesh, scale and
		/// rotation, whereas Unity derives them from the rendered geometry.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Size); } }

		internal override Component Copy()
		{
			Renderer copy = (Renderer)base.Copy();
			copy._material = null;
			return copy;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class LineRenderer : Renderer
	{
		readonly Vector3[] _positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		public bool loop = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	public class Animator : Behaviour
	{
		class ClipEvent
		{
			public string After, Message;
			public float Seconds;
		}

		Dictionary<string, float> _parameters = new Dictionary<string, float>();
		List<ClipEvent> _events = new List<ClipEvent>();
		List<KeyValuePair<string, float>> _due = new List<KeyValuePair<string, float>>();
		bool _entered;
		public float speed = 1;

		public void AddEvent(string after, string message, float seconds) { _events.Add(new ClipEvent { After = after, Message = message, Seconds = seconds }); }

		void Reach(string state)
		{
			foreach (ClipEvent e in _events.Where(e => e.After == state))
			{
				_due.Add(new KeyValuePair<string, float>(e.Message, e.Seconds));
			}
		}

		void SetParameter(string name, float value)
		{
			float old;
			if (!_parameters.TryGetValue(name, out old) || old != value)
			{
				_parameters[name] = value;
				Reach(name + "=" + value.ToString(CultureInfo.InvariantCulture));
			}
		}

		public void SetTrigger(string name) { Reach(name); }
		public void SetInteger(string name, int value) { SetParameter(name, value); }
		public void SetFloat(string name, float value) { SetParameter(name, value); }
		public int GetInteger(string name) { float v; return _parameters.TryGetValue(name, out v) ? (int)v : 0; }
		public float GetFloat(string name) { float v; return _parameters.TryGetValue(name, out v) ? v : 0; }
		public void Play(string stateName) { Reach(stateName); }
		public void Play(string stateName, int layer, float normalizedTime) { Reach(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Reach(stateName); }
		/// <summary>
		/// Empty here; Unity moves the current state to the given normalized time.
		/// </summary>
		public void ForceStateNormalizedTime(float normalizedTime) { }

		internal override void EngineUpdate()
		{
			if (!_entered)
			{
				_entered = true;
				Reach("");
			}
			for (int i = 0; i < _due.Count; i++)
			{
				_due[i] = new KeyValuePair<string, float>(_due[i].Key, _due[i].Value - Time.deltaTime * speed);
			}
			List<KeyValuePair<string, float>> ready = _due.Where(d => d.Value <= 0).ToList();
			_due.RemoveAll(d => d.Value <= 0);
			foreach (KeyValuePair<string, float> d in ready)
			{
				gameObject.SendMessage(d.Key);
			}
		}

		internal override Component Copy()
		{
			Animator copy = (Animator)base.Copy();
			copy._parameters = new Dictionary<string, float>(_parameters);
			copy._events = _events.ToList();
			copy._due = new List<KeyValuePair<string, float>>();
			return copy;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			Engine.Output("sound: " + (clip == null ? "(none)" : clip.name));
		}
	}

	public class Camera : Behaviour
	{
		public Matrix4x4 projectionMatrix = Matrix4x4.identity;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// One world unit per pixel with the screen centre at the origin, ignoring the camera's
			// projection and x and y position, which Unity applies.
			return new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, transform.position.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z - transform.position.z);
		}
	}

	public class Collider : Component
	{
	}

	public class MeshCollider : Collider
	{
	}

	public class Collider2D : Behaviour
	{
		internal virtual bool OverlapPoint(Vector2 p) { return false; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal override bool OverlapPoint(Vector2 p)
		{
			Vector3 c = transform.position;
			return Mathf.Abs(p.x - c.x) <= size.x / 2 && Mathf.Abs(p.y - c.y) <= size.y / 2;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics2D
	{
		/// <summary>
		/// The direction is ignored: only colliders containing the origin are hit, lowest z first,
		/// whereas Unity casts along the direction and orders hits by distance.
		/// </summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
		{
			return Engine.SceneObjects()
				.Where(g => g.activeInHierarchy)
				.Reverse()
				.OrderBy(g => g.transform.position.z)
				.Select(g => g.GetComponent<Collider2D>())
				.Where(c => c != null && c.enabled && c.OverlapPoint(origin))
				.Select(c => new RaycastHit2D { collider = c, point = origin })
				.ToArray();
		}
	}
}
