// Stand-in for Unity's UI package (namespace UnityEngine.UI): texts, images, sliders and buttons that keep
// what the scripts set. Not the real UI: nothing is drawn; the host's show prints them.
namespace UnityEngine.UI
{
	public class Text : Behaviour { public string text = ""; }
	public class Image : Behaviour { public Sprite sprite; }
	public class RawImage : Behaviour { public Texture texture; }

	/// <summary>The value stays within minValue and maxValue, as in Unity; a change of it calls onValueChanged.</summary>
	public class Slider : Behaviour
	{
		public class SliderEvent
		{
			System.Action<float> listeners;
			public void AddListener(System.Action<float> call) { listeners += call; }
			internal void Invoke(float v) { if (listeners != null) listeners(v); }
		}

		public float minValue, maxValue = 1;
		public SliderEvent onValueChanged = new SliderEvent();
		float v;
		public float value
		{
			get { return v; }
			set { float n = Mathf.Clamp(value, minValue, maxValue); if (n == v) return; v = n; onValueChanged.Invoke(v); }
		}
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		/// <summary>The Image on the same object.</summary>
		public Image image { get { return GetComponent<Image>(); } }
	}
}
