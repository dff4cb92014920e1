// Stand-in for Unity: camera, physics, audio and the visual-only components, written from the project's callers.
// Nothing is drawn: visual types keep what is set and compute what is asked.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An orthographic camera: pixels map to world units by orthographicSize.</summary>
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public int pixelWidth { get { return Screen.width; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (var o in Host.FindAll(typeof(Camera)))
					if (((Camera)o).enabled && ((Camera)o).CompareTag("MainCamera")) return (Camera)o;
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// The orthographic mapping is used even when orthographic is false, unlike Unity;
			// orthographicSize 5 on this 720-pixel screen gives 5 / 360 world units per pixel.
			float unit = orthographicSize / (Screen.height / 2f);
			var t = transform;
			return t.position + t.right * ((p.x - Screen.width / 2f) * unit) + t.up * ((p.y - Screen.height / 2f) * unit) + t.forward * p.z;
		}
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward); }
	}

	/// <summary>A collider is a sphere around its object (radius times the object's largest scale).</summary>
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Any collider that is not a SphereCollider counts as a sphere of radius 0.5, whatever its
		/// Unity shape.
		/// </summary>
		internal virtual float Radius { get { return 0.5f; } }
		internal virtual Vector3 Center { get { return Vector3.zero; } }
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; }
		internal override float Radius { get { return radius; } }
		internal override Vector3 Center { get { return center; } }
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			direction = direction.normalized;
			float best = float.MaxValue;
			foreach (var o in Host.FindAll(typeof(Collider)))
			{
				var c = (Collider)o;
				if (!c.enabled) continue;
				Vector3 s = c.transform.lossyScale;
				float r = c.Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				Vector3 center = c.transform.TransformPoint(c.Center);
				Vector3 oc = center - origin;
				float along = Vector3.Dot(oc, direction);
				float d2 = oc.sqrMagnitude - along * along;
				if (d2 > r * r) continue;
				float dist = along - (float)Math.Sqrt(r * r - d2);
				// An origin inside the sphere still hits, at the centre's distance along the ray,
				// when the centre lies ahead; Unity's Raycast misses colliders that contain its
				// origin.
				if (dist < 0) dist = along;
				if (dist < 0 || dist > maxDistance || dist >= best) continue;
				best = dist;
				hit = new RaycastHit { collider = c, distance = dist, point = origin + direction * dist };
			}
			return hit.collider != null;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray.origin, ray.direction, out hit, maxDistance); }
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray.origin, ray.direction, out hit, float.MaxValue); }
	}

	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
		public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
	}

	/// <summary>Plays by printing "audio: clip name" on the player's output.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }
		public float time { get; set; }

		void Awake() { if (playOnAwake && clip != null) Play(); }
		public void Play()
		{
			// isPlaying stays true until Stop, even past the clip's length; Unity's turns false
			// when a non-looping clip ends.
			isPlaying = true;
			if (clip != null) Host.Output("audio: " + clip.name);
		}
		public void Stop() { isPlaying = false; }
	}

	public class Texture : Object
	{
		public int width { get; set; } = 1;
		public int height { get; set; } = 1;
	}
	public class Texture2D : Texture { public Texture2D(int w, int h) { width = w; height = h; } }

	public class Sprite : Object
	{
		public Texture2D texture { get; set; } = new Texture2D(1, 1);
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(texture.width / 100f, texture.height / 100f, 0)); } }
		public static Sprite Create(string name) { return new Sprite { name = name }; }
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}

	public class Material : Object
	{
		public Material() { }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; name = source.name; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Unity's getter gives each renderer its own copy; this one returns the same Material
		/// object each time.
		/// </summary>
		public Material material { get; set; } = new Material();
		public string sortingLayerName { get; set; } = "Default";
	}
	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class ParticleSystem : Component
	{
		public Color startColor { get; set; } = Color.white;
		public float startSize { get; set; } = 1f;
		public float duration { get; set; } = 1f;
		public bool loop { get; set; }
		public float time { get; set; }
		public bool isPlaying { get; private set; }
		/// <summary>The system's renderer material (a particle system carries a ParticleSystemRenderer).</summary>
		public Material material
		{
			get { return Renderer().material; }
			set { Renderer().material = value; }
		}
		ParticleSystemRenderer Renderer()
		{
			return GetComponent<ParticleSystemRenderer>() ?? gameObject.AddComponent<ParticleSystemRenderer>();
		}
		public void Play() { Play(true); }
		public void Play(bool withChildren) { isPlaying = true; time = 0; }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { Stop(); }
		public void Clear() { }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			if (restart) time = 0;
			time += t;
			if (loop && duration > 0) time %= duration;
		}
	}

	/// <summary>A curve of keys; Evaluate interpolates linearly between them (clamped at the ends).</summary>
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1)); }
		public int length { get { return keys.Length; } }
		public float Evaluate(float t)
		{
			if (keys == null || keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time)
				{
					float span = keys[i].time - keys[i - 1].time;
					float f = span <= 0 ? 1f : (t - keys[i - 1].time) / span;
					// Straight-line, where Unity uses the keys' tangents; keys (0,0) and (2,10)
					// give 5 at t = 1.
					return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * f;
				}
			return keys[keys.Length - 1].value;
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>Keeps the state it is told to play; no animation runs.</summary>
	public class Animator : Behaviour
	{
		public string CurrentState { get; private set; }
		public void Play(string stateName) { CurrentState = stateName; }
		public void Play(int stateNameHash) { CurrentState = stateNameHash.ToString(); }
		public string Trigger { get; private set; }
		public void SetTrigger(string name) { Trigger = name; }
	}

	public class CanvasRenderer : Component
	{
		float m_alpha = 1f;
		public void SetAlpha(float alpha) { m_alpha = alpha; }
		public float GetAlpha() { return m_alpha; }
		/// <summary>
		/// Only the alpha is kept; Unity stores the whole colour.
		/// </summary>
		public void SetColor(Color c) { m_alpha = c.a; }
	}

	public class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}
}
