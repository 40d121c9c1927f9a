// Stand-in for NGUI's TweenPosition: moves the object to its end position at once instead of tweening.
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;

	public void PlayForward() { transform.localPosition = to; }

	public void PlayReverse() { transform.localPosition = from; }

	public void Play(bool forward) { transform.localPosition = forward ? to : from; }

	public void ResetToBeginning() { transform.localPosition = from; }
}
