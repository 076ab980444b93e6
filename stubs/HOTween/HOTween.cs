// Stand-in for the HOTween tweening library (Holoville.HOTween): tweens change a named field or property over scaled time,
// loop and yoyo, run one after another in a sequence, and call their callbacks. Every ease is linear.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum LoopType
	{
		Restart,
		Yoyo,
		Incremental
	}

	public enum EaseType
	{
		Linear,
		EaseOutSine,
		EaseInBack,
		EaseOutBack,
		EaseOutElastic
	}

	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	public interface IHOTweenComponent
	{
	}

	public abstract class ABSTweenComponent : IHOTweenComponent
	{
		internal abstract bool Advance(float dt);
	}

	public class TweenParms
	{
		internal readonly List<Tuple<string, object, bool>> _props = new List<Tuple<string, object, bool>>();
		internal int _loops = 1;
		internal LoopType _loopType;
		internal TweenDelegate.TweenCallback _onUpdate, _onStepComplete;

		public TweenParms Prop(string propName, object endVal) { return Prop(propName, endVal, false); }
		public TweenParms Prop(string propName, object endVal, bool isRelative)
		{
			_props.Add(Tuple.Create(propName, endVal, isRelative));
			return this;
		}
		public TweenParms Loops(int loops, LoopType loopType)
		{
			_loops = loops;
			_loopType = loopType;
			return this;
		}
		public TweenParms Ease(EaseType easeType) { return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallback callback) { _onUpdate = callback; return this; }
		public TweenParms OnStepComplete(TweenDelegate.TweenCallback callback) { _onStepComplete = callback; return this; }
	}

	public class SequenceParms
	{
	}

	public class Tweener : ABSTweenComponent
	{
		class Channel
		{
			public MemberInfo Member;
			public object Start, End, Value;
			public bool Relative;
		}

		readonly object _target;
		readonly float _duration;
		readonly TweenParms _parms;
		readonly List<Channel> _channels = new List<Channel>();
		float _elapsed;
		int _loop;
		bool _started;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			_target = target;
			_duration = duration;
			_parms = parms;
			foreach (Tuple<string, object, bool> p in parms._props)
			{
				MemberInfo m = (MemberInfo)target.GetType().GetProperty(p.Item1) ?? target.GetType().GetField(p.Item1, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				_channels.Add(new Channel { Member = m, Value = p.Item2, Relative = p.Item3 });
			}
		}

		object Get(MemberInfo m) { return m is PropertyInfo ? ((PropertyInfo)m).GetValue(_target) : ((FieldInfo)m).GetValue(_target); }

		void Set(MemberInfo m, object v)
		{
			if (m is PropertyInfo)
			{
				((PropertyInfo)m).SetValue(_target, v);
			}
			else
			{
				((FieldInfo)m).SetValue(_target, v);
			}
		}

		static object Lerp(object a, object b, float t)
		{
			if (a is Vector3)
			{
				Vector3 va = (Vector3)a, vb = (Vector3)b;
				return va + (vb - va) * t;
			}
			float fa = Convert.ToSingle(a), fb = Convert.ToSingle(b);
			float f = fa + (fb - fa) * t;
			return a is int ? (object)(int)Math.Round(f) : f;
		}

		static object Add(object a, object b)
		{
			return a is Vector3 ? (object)((Vector3)a + (Vector3)b) : Lerp(a, Convert.ToSingle(a) + Convert.ToSingle(b), 1);
		}

		internal override bool Advance(float dt)
		{
			UnityEngine.Object unityTarget = _target as UnityEngine.Object;
			if (!ReferenceEquals(unityTarget, null) && unityTarget == null)
			{
				return true;
			}
			if (!_started)
			{
				_started = true;
				foreach (Channel c in _channels)
				{
					c.Start = Get(c.Member);
					object end = c.Value is Vector3 || c.Start is Vector3 ? c.Value : Convert.ChangeType(c.Value, c.Start.GetType());
					c.End = c.Relative ? Add(c.Start, end) : end;
				}
			}
			_elapsed += dt;
			bool stepDone = _elapsed >= _duration;
			float t = stepDone ? 1 : _elapsed / _duration;
			// Only Yoyo changes direction here; Incremental loops restart from the first start
			// value like Restart, whereas HOTween's Incremental adds the whole change again on
			// every loop.
			if (_parms._loopType == LoopType.Yoyo && _loop % 2 == 1)
			{
				t = 1 - t;
			}
			foreach (Channel c in _channels)
			{
				Set(c.Member, t == 1 ? c.End : t == 0 ? c.Start : Lerp(c.Start, c.End, t));
			}
			if (_parms._onUpdate != null)
			{
				_parms._onUpdate();
			}
			if (!stepDone)
			{
				return false;
			}
			_elapsed = 0;
			_loop++;
			if (_parms._onStepComplete != null)
			{
				_parms._onStepComplete();
			}
			return _parms._loops >= 0 && _loop >= _parms._loops;
		}
	}

	public class Sequence : ABSTweenComponent
	{
		readonly List<ABSTweenComponent> _items = new List<ABSTweenComponent>();

		public Sequence() { }
		public Sequence(SequenceParms parms) { }

		public void Append(IHOTweenComponent twMember)
		{
			HOTween._running.Remove((ABSTweenComponent)twMember);
			_items.Add((ABSTweenComponent)twMember);
		}

		public void Play() { HOTween.Run(this); }

		internal override bool Advance(float dt)
		{
			while (_items.Count > 0 && _items[0].Advance(dt))
			{
				_items.RemoveAt(0);
				dt = 0;
			}
			return _items.Count == 0;
		}
	}

	public static class HOTween
	{
		internal static readonly List<ABSTweenComponent> _running = new List<ABSTweenComponent>();
		static HOTweenComponent _host;

		public static void Init() { Init(false, false, false); }

		/// <summary>
		/// All three flags are ignored: the host object is always kept across scene loads and never
		/// renamed, whereas HOTween keeps it only when permanentInstance is true and renames it to
		/// show the tween count when asked.
		/// </summary>
		public static void Init(bool permanentInstance, bool renameInstanceToCountTweens, bool allowOverwriteManager)
		{
			if (_host == null)
			{
				_running.Clear();
				GameObject go = new GameObject("HOTween");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_host = go.AddComponent<HOTweenComponent>();
			}
		}

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			Tweener t = new Tweener(p_target, p_duration, p_parms);
			Run(t);
			return t;
		}

		internal static void Run(ABSTweenComponent tween)
		{
			Init();
			_running.Add(tween);
		}

		internal static void Update(float dt)
		{
			foreach (ABSTweenComponent t in _running.ToList())
			{
				if (t.Advance(dt))
				{
					_running.Remove(t);
				}
			}
		}
	}

	public class HOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			HOTween.Update(Time.deltaTime);
		}
	}
}
