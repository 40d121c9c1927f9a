// The host's scene-building helpers: objects, components, the one generic helper that fills the references a
// scene would wire and the builder leaves null, and the tables from src/Data.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	public static class Build
	{
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };

		public static T Data<T>(string file)
		{
			return JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)), json);
		}

		public static GameObject Obj(string name, Transform parent = null, Vector3? at = null, string tag = null)
		{
			GameObject g = new GameObject(name);
			if (parent != null) g.transform.SetParentLocal(parent);
			if (at.HasValue) g.transform.localPosition = at.Value;
			if (tag != null) g.tag = tag;
			return g;
		}

		static void SetParentLocal(this Transform t, Transform parent)
		{
			Vector3 p = t.localPosition;
			t.parent = parent;
			t.localPosition = p;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}

		/// <summary>An object named after its main component, carrying it.</summary>
		public static T Add<T>(Transform parent = null, string name = null) where T : Component
		{
			return Obj(name ?? typeof(T).Name, parent).AddComponent<T>();
		}

		public static BoxCollider Box(GameObject g, Vector3 size, bool trigger = false)
		{
			BoxCollider b = g.AddComponent<BoxCollider>();
			b.size = size;
			b.isTrigger = trigger;
			return b;
		}

		/// <summary>Creates the field's object (a child named after the field) under the given parent.</summary>
		public static Object Put(Component c, string field, Transform under)
		{
			FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			Object v = Make(f.FieldType, f.Name, under);
			f.SetValue(c, v);
			return v;
		}

		public static void PutAll(Component c, Transform under, params string[] fields)
		{
			foreach (string f in fields) Put(c, f, under);
		}

		/// <summary>Fills every inspector reference left null: a child object named after the field carrying that
		/// component, assets made new, arrays empty. References to the game's own scripts are the builder's to wire.</summary>
		public static T Fill<T>(T c) where T : Component
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetCustomAttribute<HideInInspector>() != null) continue;
					object v = f.GetValue(c);
					if (f.FieldType.IsArray && v == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (typeof(Object).IsAssignableFrom(f.FieldType) && (Object)v == null && f.FieldType.Assembly != c.GetType().Assembly)
						f.SetValue(c, Make(f.FieldType, f.Name, c.transform));
				}
			return c;
		}

		static Object Make(Type type, string name, Transform under)
		{
			if (type == typeof(GameObject)) return Obj(name, under);
			if (typeof(Transform).IsAssignableFrom(type)) return Obj(name, under).transform;
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject g = Obj(name, under);
				if (type == typeof(Collider)) type = typeof(BoxCollider);
				Component k = g.AddComponent(type);
				if (k is Button) g.AddComponent<Image>();
				if (k is Slider) ((Slider)k).maxValue = 100;
				return k;
			}
			Object asset = type == typeof(Texture2D) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(type);
			asset.name = name;
			return asset;
		}
	}
}
