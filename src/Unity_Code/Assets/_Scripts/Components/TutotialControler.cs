/*
 * Drives the tutorial's pointing hand and hint text through numbered steps. Awake registers the
 * static Instance and the hand poses, and each nextStep call advances one step. Steps 0 to 3 move
 * and rotate the hand, step 4 asks for a double tap (which SwipeDetector advances), steps 5 and 6
 * advance themselves by coroutine, and any later step ends tutorialState.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutotialControler : MonoBehaviour {
	
	public static TutotialControler Instance;
	public Text doubleTapText;
	public GameObject handImage;
	private Vector2[] steps;
	private Quaternion[] rotationSteps;
	
	private int currentStep;
	
	void Awake()
	{
		Instance = this;
		steps = new Vector2[]{
			new Vector2(0, 0),
			new Vector2(0, -500),
			new Vector2(350, -350),
			new Vector2(-350, -350)
		};
		rotationSteps = new Quaternion[]{
			Quaternion.Euler(0, 0, 0),
			Quaternion.Euler(0, 0, -180),
			Quaternion.Euler(0, 0, -90),
			Quaternion.Euler(0, 0, -270)
		};
	}
	
	public void nextStep()
	{
		currentStep++;
		// Steps below 4 index the pose arrays, which hold four entries each.
		if(currentStep < 4) {
			(transform as RectTransform).anchoredPosition = steps[currentStep];
			(transform as RectTransform).rotation = rotationSteps[currentStep];
		} else if(currentStep == 4) {
			doubleTapText.text = "Double tap to launch rockets.";
			doubleTapText.gameObject.SetActive(true);
			handImage.SetActive(false);
		} else if(currentStep == 5 ) {
			handImage.SetActive(true);
			(transform as RectTransform).anchoredPosition = new Vector2(-400, 750);
			(transform as RectTransform).rotation = Quaternion.Euler(0, 0, 0);
			(doubleTapText.transform as RectTransform).anchoredPosition = new Vector2(0, 200);
			doubleTapText.text = "The higher the level, the more points you gain.";
			// Step 5 moves to 6 after 4 s, and 6 moves to 7 after 1 s, closing the tutorial
			// without input.
			StartCoroutine(nextStepTutorial(4f));		
		} else if(currentStep == 6) {
			handImage.SetActive(false);
			doubleTapText.text = "Go now!";
			StartCoroutine(nextStepTutorial(1f));	
			(doubleTapText.transform as RectTransform).anchoredPosition = new Vector2(12, 40);
		} else {
			GameManager.Instance.tutorialState = false;
			doubleTapText.gameObject.SetActive(false);
		}
	}
	
	public int CurrentStep {
		get {
			return currentStep;
		}
	}
	
	IEnumerator nextStepTutorial(float delay)
	{
		yield return new WaitForSeconds(delay);
		nextStep();
	}
	
	public void hide()
	{
		gameObject.SetActive(false);
		doubleTapText.gameObject.SetActive(false);
	}
	
	public void show()
	{
		gameObject.SetActive(true);
		// The hint text is brought back only for the steps that show it as an instruction.
		if(currentStep == 4 || currentStep == 5) {
			doubleTapText.gameObject.SetActive(true);
		}
	}
	
	public void bangAlarm()
	{
		// Reuses the hint text as a two-second warning that hideBangAlarm hides.
		doubleTapText.text = "You can't collide with billboards!";
		doubleTapText.gameObject.SetActive(true);
		StartCoroutine(hideBangAlarm());
	}
	
	IEnumerator hideBangAlarm()
	{
		yield return new WaitForSeconds(2);
		doubleTapText.gameObject.SetActive(false);
	}
}
