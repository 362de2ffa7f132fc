/*
 * Turns single-finger touches into lane swipes and double taps during play. Update follows the
 * touch phases and detectTouch classifies movement since the touch started. A found direction goes
 * to TaxiController.changeSlot and is then cleared each frame, while a double tap spends one of
 * the current missile and fires it.
 */
using UnityEngine;

public class SwipeDetector : MonoBehaviour
{
	private Vector2 touchStartPosition;
	public Vector2 swipeDistance = new Vector2(17, 17);
	/// <summary>
	/// Set once a swipe is recognised, so later moves of that same touch are ignored.
	/// </summary>
	public bool ended = false;
	public string slotToChange;
	private float lastTapTime = -1f;
	
	public void Update()
	{
		if(!GameManager.Instance.IsPlaying) {
			ended = true;
			return;
		}
		if(Input.touchCount == 1)
		{
			Touch touch = Input.GetTouch(0);

			
			if (touch.phase == TouchPhase.Began)
			{  
				ended = false;
				touchStartPosition = touch.position;
				// Taps under 0.3 s apart form a double tap; resetting lastTapTime keeps a third
				// quick tap from counting again.
				if(Time.time - lastTapTime < 0.3f) {
					lastTapTime = -1f;
					doubleTap();
				} else {
					lastTapTime = Time.time;
				}
			}
			else if (touch.phase == TouchPhase.Moved && !ended)
			{
				slotToChange = detectTouch(touch);
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				if(!ended) {
					slotToChange = detectTouch(touch);
				}
				ended = false;
			}
		}
		if(slotToChange != string.Empty) {
			TaxiController.Instance.changeSlot(slotToChange);
		}
		
		slotToChange = string.Empty;
	}
	
	private void doubleTap()
	{
		if(GameManager.Instance.tutorialState && TutotialControler.Instance != null && TutotialControler.Instance.CurrentStep == 4) {
			TutotialControler.Instance.nextStep();
		}
		string type = InventoryManager.Instance.CurrentMissile;
		StoreItem item = type != null ? InventoryManager.Instance.getItem(type) : null;
		if(item != null && item.amountInInventory > 0) {
			item.amountInInventory--;
			InventoryManager.Instance.save();
			TaxiController.Instance.fireMissile(type);
		}
	}
	
	private string detectTouch(Touch touch)
	{
		Vector2 touchPosition = touch.position - touchStartPosition;
		// Prevents division by zero. Example: delta (30, 20) gives ratio 0.67 > 0.55 and 20 > 17,
		// so top; delta (30, 10) gives 0.33, so the x test applies, and 30 > 17 gives right.
		if(touchPosition.x == 0) {
			touchPosition.x = 1;	
		}
		float touchDelta = Mathf.Abs(touchPosition.y / touchPosition.x);
		
		if(touchDelta > 0.55f && Mathf.Abs(touchPosition.y) > swipeDistance.y) {
			if (touchPosition.y > 0)
			{
				ended = true;
				return "top";
			}
			else if (touchPosition.y < 0)
			{
				ended = true;
				return "bottom";
			}
		} else if(Mathf.Abs(touchPosition.x) > swipeDistance.x) {
			ended = true;
			return touchPosition.x > 0 ? "right" : "left";
		}
		return string.Empty;
	}
}
