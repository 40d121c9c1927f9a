// Stand-in for the Unity engine's cameras, renderers, materials, audio, text meshes, particles and immediate GUI.
// Not the real engine: nothing is drawn or played; what the scripts set is kept so the host can show it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, orthographicSize = 5;
		public bool orthographic;
		public Rect rect = new Rect(0, 0, 1, 1);
		float? fixedAspect;

		public float aspect { get { return fixedAspect ?? pixelWidth / pixelHeight; } set { fixedAspect = value; } }
		public float pixelWidth { get { return rect.width * Screen.width; } }
		public float pixelHeight { get { return rect.height * Screen.height; } }

		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.Live())
					if (g.tag == "MainCamera") { Camera c = g.GetComponent<Camera>(); if (c && c.enabled) return c; }
				return null;
			}
		}

		float HalfHeight(float depth) { return orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			float h = HalfHeight(p.z);
			if (h == 0) h = 1e-6f;
			return new Vector3(
				rect.x * Screen.width + (p.x / (h * aspect) + 1) * 0.5f * pixelWidth,
				rect.y * Screen.height + (p.y / h + 1) * 0.5f * pixelHeight,
				p.z);
		}

		public Ray ScreenPointToRay(Vector3 screen)
		{
			float nx = (screen.x - rect.x * Screen.width) / pixelWidth * 2 - 1;
			float ny = (screen.y - rect.y * Screen.height) / pixelHeight * 2 - 1;
			Quaternion r = transform.rotation;
			if (orthographic)
				return new Ray(transform.position + r * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0), r * Vector3.forward);
			float h = HalfHeight(1);
			// The ray starts at the camera position here, not on the near clip plane as in Unity.
			return new Ray(transform.position, r * new Vector3(nx * h * aspect, ny * h, 1));
		}
	}

	public class Shader : Object
	{
		static Dictionary<string, Shader> known = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			Shader s;
			// Any name gives a shader, made and cached on first use, while Unity returns null for
			// a shader it cannot find.
			if (!known.TryGetValue(name, out s)) known[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class Sprite : Object { }

	public class Material : Object
	{
		public Shader shader;
		public Vector2 mainTextureScale = Vector2.one;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		/// <summary>
		/// Unlike Unity, whose material getter gives this renderer its own copy, this returns the
		/// shared material, so a change shows on every renderer sharing it.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1, volume = 1;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class TextMesh : Component { public string text = ""; }
	public class Light : Behaviour { }
	public class ParticleSystem : Component { public bool enableEmission = true; }

	public class GUIStyle { }
	public class GUISkin : Object { public GUIStyle textArea = new GUIStyle(); }

	public static class GUI
	{
		/// <summary>Draws nothing; the text is kept for the host's show.</summary>
		public static string TextArea(Rect position, string text, GUIStyle style)
		{
			Engine.GuiTexts.Add(text);
			return text;
		}
	}
}
