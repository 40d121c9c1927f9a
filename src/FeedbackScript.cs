using UnityEngine;

/// <summary>
/// Sits on UIManager's feedback panel, which ShowFeedbackPanel activates.
/// </summary>
public class FeedbackScript : MonoBehaviour {
	
	public static FeedbackScript feedbackScript;
	
	void Awake(){
		feedbackScript = this;
	}
	
	public void HideFeedBackPanel(){
		gameObject.SetActive(false);
	}
}
