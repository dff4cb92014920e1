// Stand-in for the TouchScript input library, written from the project's callers: TouchManager raises touches from
// the host's taps and drags, and the gestures fire for a touch whose ray from Camera.main hits their object's Collider.
using System;
using System.Collections.Generic;
using UnityEngine;
using TouchScript.Gestures;

namespace TouchScript
{
	public interface ITouch
	{
		int Id { get; }
		Vector2 Position { get; }
	}

	public class TouchEventArgs : EventArgs
	{
		public IList<ITouch> Touches { get; private set; }
		public TouchEventArgs(IList<ITouch> touches) { Touches = touches; }
	}

	public class TouchManager
	{
		class TouchPoint : ITouch
		{
			public int Id { get; set; }
			public Vector2 Position { get; set; }
			public Transform Target;
		}

		/// <summary>
		/// Here the manager is a plain object that always exists; in TouchScript it is a component
		/// that must be present in the scene.
		/// </summary>
		static readonly TouchManager s_instance = new TouchManager();
		readonly Dictionary<int, TouchPoint> m_touches = new Dictionary<int, TouchPoint>();
		public static TouchManager Instance { get { return s_instance; } }

		public event EventHandler<TouchEventArgs> TouchesBegan;
		public event EventHandler<TouchEventArgs> TouchesMoved;
		public event EventHandler<TouchEventArgs> TouchesEnded;

		/// <summary>Host side: a finger goes down at a pixel position.</summary>
		public void BeginTouch(int id, Vector2 position)
		{
			var t = new TouchPoint { Id = id, Position = position, Target = HitTarget(position) };
			m_touches[id] = t;
			if (TouchesBegan != null) TouchesBegan(this, new TouchEventArgs(new List<ITouch> { t }));
			foreach (var g in Gestures(t.Target)) g.TouchBegan();
		}

		public void MoveTouch(int id, Vector2 position)
		{
			TouchPoint t;
			if (!m_touches.TryGetValue(id, out t)) return;
			t.Position = position;
			if (TouchesMoved != null) TouchesMoved(this, new TouchEventArgs(new List<ITouch> { t }));
		}

		public void EndTouch(int id, Vector2 position)
		{
			TouchPoint t;
			if (!m_touches.TryGetValue(id, out t)) return;
			m_touches.Remove(id);
			t.Position = position;
			if (TouchesEnded != null) TouchesEnded(this, new TouchEventArgs(new List<ITouch> { t }));
			var end = HitTarget(position);
			foreach (var g in Gestures(t.Target)) g.TouchEnded(end != null && t.Target != null && (end == t.Target || end.IsChildOf(t.Target)));
		}

		/// <summary>
		/// Hit testing here is a single physics raycast from Camera.main. TouchScript instead
		/// hit-tests through its touch layers, which the empty TouchLayer here does not do.
		/// </summary>
		static Transform HitTarget(Vector2 position)
		{
			var cam = Camera.main;
			if (cam == null) return null;
			RaycastHit hit;
			var ray = cam.ScreenPointToRay(position);
			return Physics.Raycast(ray, out hit, float.MaxValue) ? hit.transform : null;
		}

		static List<Gesture> Gestures(Transform target)
		{
			var list = new List<Gesture>();
			for (var t = target; t != null; t = t.parent)
				foreach (var g in t.GetComponents<Gesture>())
					if (g.isActiveAndEnabled) list.Add(g);
			return list;
		}
	}
}

namespace TouchScript.Gestures
{
	public abstract class Gesture : MonoBehaviour
	{
		internal virtual void TouchBegan() { }
		internal virtual void TouchEnded(bool overTarget) { }
	}

	public class TapGesture : Gesture
	{
		public event EventHandler<EventArgs> Tapped;
		internal override void TouchEnded(bool overTarget) { if (overTarget && Tapped != null) Tapped(this, EventArgs.Empty); }
	}

	public class PressGesture : Gesture
	{
		public event EventHandler<EventArgs> Pressed;
		internal override void TouchBegan() { if (Pressed != null) Pressed(this, EventArgs.Empty); }
	}

	public class ReleaseGesture : Gesture
	{
		public event EventHandler<EventArgs> Released;
		internal override void TouchEnded(bool overTarget) { if (Released != null) Released(this, EventArgs.Empty); }
	}
}

namespace TouchScript.Layers
{
	public class TouchLayer : MonoBehaviour { }
}
