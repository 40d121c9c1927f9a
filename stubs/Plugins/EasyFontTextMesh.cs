// Stand-in for the EasyFont text mesh component: keeps its text, draws nothing.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
	public string text;

	public string Text
	{
		get { return text; }
		set { text = value; }
	}
}
