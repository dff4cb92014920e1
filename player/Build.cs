using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What a scene builder uses to make the objects a Unity scene held: plain objects, UI controls wired as the
/// inspector would, blank placeholder art, and fields filled by name (public and [SerializeField] alike).
/// </summary>
public static class Build
{
	public static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		var go = new GameObject(name, components);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static T Comp<T>(string name, Transform parent) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	/// <summary>A prefab: outside every scene until instantiated.</summary>
	public static GameObject Prefab(string name, params Type[] components)
	{
		var go = Host.MakeAsset(new GameObject(name));
		foreach (var t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>A UI object (with a RectTransform).</summary>
	public static GameObject UI(string name, Transform parent)
	{
		return Obj(name, parent, typeof(RectTransform));
	}

	public static GameObject Canvas(string name, Camera camera = null)
	{
		var go = UI(name, null);
		go.AddComponent<Canvas>().worldCamera = camera;
		return go;
	}

	/// <summary>A panel: inactive unless the scene expects it awake at load.</summary>
	public static T Panel<T>(string name, Transform parent, bool active = false) where T : Component
	{
		var go = UI(name, parent);
		var panel = go.AddComponent<T>();
		go.SetActive(active);
		return panel;
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		var t = UI(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>A label translated by TranslateTextBehaviour through the key.</summary>
	public static Text Label(string name, Transform parent, string key)
	{
		var t = Text(name, parent, key);
		Set(t.gameObject.AddComponent<TranslateTextBehaviour>(), "_optionalTranslationKey", key);
		return t;
	}

	public static Image Image(string name, Transform parent)
	{
		var i = UI(name, parent).AddComponent<Image>();
		i.sprite = Sprite(name);
		return i;
	}

	public static Button Button(string name, Transform parent, UnityAction onClick, string labelKey = null)
	{
		var go = UI(name, parent);
		var image = go.AddComponent<Image>();
		var b = go.AddComponent<Button>();
		b.targetGraphic = image;
		if (onClick != null) b.onClick.AddListener(onClick);
		if (labelKey != null) Label("Text", go.transform, labelKey);
		return b;
	}

	public static Toggle Toggle(string name, Transform parent, UnityAction<bool> onChange = null)
	{
		var t = UI(name, parent).AddComponent<Toggle>();
		if (onChange != null) t.onValueChanged.AddListener(onChange);
		return t;
	}

	public static Slider Slider(string name, Transform parent, UnityAction<float> onChange = null)
	{
		var s = UI(name, parent).AddComponent<Slider>();
		if (onChange != null) s.onValueChanged.AddListener(onChange);
		return s;
	}

	public static Camera MainCamera(string name, Vector3 position)
	{
		var go = Obj(name, null);
		go.tag = "MainCamera";
		go.transform.position = position;
		var cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		return cam;
	}

	/// <summary>Blank placeholder art.</summary>
	public static Sprite Sprite(string name) { return UnityEngine.Sprite.Create(name); }

	public static Sprite[] Sprites(string name, int count)
	{
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++) sprites[i] = Sprite(name + "_" + i);
		return sprites;
	}

	/// <summary>A sound prefab: it plays its placeholder clip, named as the prefab, when instantiated.</summary>
	public static GameObject SoundPrefab(string name)
	{
		var source = Prefab(name).AddComponent<AudioSource>();
		source.clip = AudioClip.Create(name, 1f);
		return source.gameObject;
	}

	public static AnimationCurve Curve(float from, float to) { return AnimationCurve.Linear(0, from, 1, to); }

	/// <summary>Fills a field by name, public or not, as the scene's inspector does.</summary>
	public static void Set(object target, string field, object value)
	{
		for (var type = target as Type ?? target.GetType(); type != null; type = type.BaseType)
		{
			var f = type.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	public static object Get(object target, string field)
	{
		for (var type = target as Type ?? target.GetType(); type != null; type = type.BaseType)
		{
			var f = type.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(target);
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}
}
