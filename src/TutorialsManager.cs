/*
 * Shows one of four tutorial pages by placing its image at the anchor and shifting the other three
 * 2000 units right. Start opens page 1, and the previous and next handlers step currentPage, clamp
 * it to 1..4 and call gotoPage, which also disables the button leading past either end.
 */
using UnityEngine;
using UnityEngine.UI;


public class TutorialsManager : MonoBehaviour
{
	public RectTransform image1;
	public RectTransform image2;
	public RectTransform image3;
	public RectTransform image4;
 
	public Button nextButton;
	public Button prevButton;
 
	/// <summary>
	/// Start resets this to 1 whatever the Inspector holds.
	/// </summary>
	public int currentPage = 1;
	//Use this for page loading
	void Start ()
	{
		currentPage = 1;
		gotoPage (currentPage);
 
	}
 
	void Update ()
	{
 
	}
 
	public void ShowPrevTutorial ()
	{
		currentPage--;
		if (currentPage < 1) {
			currentPage = 1;
		}
		gotoPage (currentPage);
	}
 
	public void ShowNextTutorial ()
	{
		currentPage++;
		// On page 4, the count goes to 5 and clamps back to 4, so page 4 is simply shown again.
		if (currentPage > 4) {
			currentPage = 4;
		}
		gotoPage (currentPage);
	}
 
	public void gotoPage (int num = 1)
	{
		// Any number outside 1..4 matches no case and changes nothing.
		switch (num) {
		case 1:
			image1.anchoredPosition = new Vector2 (0, 0);
			image2.anchoredPosition = new Vector2 (2000, 0);
			image3.anchoredPosition = new Vector2 (2000, 0);
			image4.anchoredPosition = new Vector2 (2000, 0);
			nextButton.interactable = true;
			prevButton.interactable = false;
			break;
 
		case 2:
			image2.anchoredPosition = new Vector2 (0, 0);
			image1.anchoredPosition = new Vector2 (2000, 0);
			image3.anchoredPosition = new Vector2 (2000, 0);
			image4.anchoredPosition = new Vector2 (2000, 0);
			nextButton.interactable = true;
			prevButton.interactable = true;
 
			break;
 
		case 3:
			image3.anchoredPosition = new Vector2 (0, 0);
			image1.anchoredPosition = new Vector2 (2000, 0);
			image2.anchoredPosition = new Vector2 (2000, 0);
			image4.anchoredPosition = new Vector2 (2000, 0);
			nextButton.interactable = true;
			prevButton.interactable = true;
 
			break;
 
		case 4:
			image4.anchoredPosition = new Vector2 (0, 0);
			image1.anchoredPosition = new Vector2 (2000, 0);
			image2.anchoredPosition = new Vector2 (2000, 0);
			image3.anchoredPosition = new Vector2 (2000, 0);
			nextButton.interactable = false;
			prevButton.interactable = true;
 
			break;
		}
	}
}
