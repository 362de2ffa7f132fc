/*
 * Eases an object across a grid of rail slots. changeSlot moves the target
 * horizontalDirection/verticalDirection by RailsManager's deltas and clamps it; from zero the
 * target stays on two rows (0 and verticalDelta) and three columns (-horizontalDelta, 0,
 * horizontalDelta). FixedUpdate moves a fixed fraction of the remaining distance each step, tilts
 * toward the motion and snaps once close. StopMoving pauses this, optionally with a timed
 * unfreeze. Start must run first so the deltas are set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MovementScript : MonoBehaviour
{
	public float gapMovementSpeed = 0.18f;
	/// <summary>
	/// Fraction of the remaining distance covered per FixedUpdate: 0.1 with 2 units left moves 0.2.
	/// </summary>
	public float movementSpeed = 0.1f;
	
	[HideInInspector]
	public string lastDirection = string.Empty;
	/// <summary>
	/// Rail id from RailsManager.getRailsId for the target slot.
	/// </summary>
	public int currentLine = 1;
	
	protected float horizontalDirection;
	protected float verticalDirection;

	/// <summary>
	/// Added to verticalDirection to give the world y of a slot.
	/// </summary>
	private float verticalOfset;
	
	private float verticalDelta;
	private float horizontalDelta;
	
	[HideInInspector]
	public bool inCollide = false;
	
	private bool IsGap;
	private bool stopMoving;
	
	private Vector3 appearancePosition = new Vector3(0, 1, -3);
	
	/// <summary>
	/// Target z; subclasses may override it.
	/// </summary>
	protected virtual float ShiftZ
	{
		get {
			return 1.2f;
		}
	}
	
	
	// Use this for initialization
	public virtual void Start ()
	{
		verticalOfset = RailsManager.Instance.verticalOfset;
		verticalDelta = RailsManager.Instance.maxVerticalDelta;
		horizontalDelta = RailsManager.Instance.maxHorizontalDelta;
	}
	public virtual void FixedUpdate()
	{
		// While frozen or not playing, neither position nor rotation changes.
		if(stopMoving || !GameManager.Instance.IsPlaying) {
			return;		
		}
		
		Vector3 finishPosition = new Vector3(horizontalDirection, verticalDirection + verticalOfset, ShiftZ);
		Vector3 direction;
		if(IsGap) {
			direction = (finishPosition -transform.position) * gapMovementSpeed;
		} else {		
			direction = (finishPosition - transform.position) * movementSpeed;
		}
		
		transform.Translate(direction);
		
		float HVector = finishPosition.x - transform.position.x;
		float VVector = finishPosition.y - transform.position.y;

		
		// Looks straight ahead by default; more than half a row left to travel tilts it up or down
		// by 1.5, and more than half a column adds a sideways offset and banks the up vector by
		// 0.8. Slerp at 0.1 eases into that pose.
		if(HVector != 0 || VVector != 0) {
			Vector3 position = new Vector3(0, 0, 5 + ShiftZ);
			Vector3 lookUp = Vector3.up;
			if(System.Math.Abs(VVector) > verticalDelta/2) {
				if(VVector > 0) {				
					position = new Vector3(0, 1.5f, 0);
				} else {
					position = new Vector3(0, -1.5f, 0);
				}
				position.z = 5;
			}
			
			if(System.Math.Abs(HVector) > horizontalDelta/2) {
				if(HVector > 0) {
					position += new Vector3(1, 0, 0);
					lookUp = new Vector3(0.8f, 1f, 0);
				} else {
					position += new Vector3(-1, 0, 0);
					lookUp = new Vector3(-0.8f, 1f, 0);
				}
		
				position.z = 5 + ShiftZ;
			}
			
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(position, lookUp), 0.1f);
		}
		
		// Snaps once the one-decimal rounding matches: x 1.96 rounds to 2.0, so with target 2 it
		// is set to exactly 2; z is reset to ShiftZ as well.
		if((float)System.Math.Round(transform.position.x, 1) == horizontalDirection) {
			transform.position = new Vector3(horizontalDirection, transform.position.y , ShiftZ);	
		}
		
		if((float)System.Math.Round(transform.position.y, 1) == verticalDirection + verticalOfset) {		
			transform.position = new Vector3(transform.position.x, verticalDirection + verticalOfset, ShiftZ);	
		}
		
		// Gap speed ends only after both axes have snapped.
		if((float)System.Math.Round(transform.position.x, 1) == horizontalDirection) {
			if((float)System.Math.Round(transform.position.y, 1) == verticalDirection + verticalOfset) {
				IsGap = false;
			}
		}
	}
	
	public void StopMoving(bool val)
	{
		stopMoving = val;
	}
	
	public void StopMoving(bool val, float unfrizeTime)
	{
		StopMoving(val);
		// The coroutine clears stopMoving after the delay even if StopMoving(true) was called
		// again in the meantime.
		StartCoroutine(unfreezeMe(unfrizeTime));
	}
	
	IEnumerator unfreezeMe(float time)
	{
		yield return new WaitForSeconds(time);
		stopMoving = false;
	}
	
	public bool changeSlot(string slotToChangeValue, bool iPushPolice = false, bool isGap = false)
	{
		// No slot change while colliding; returns false.
		if(inCollide) {
			return false;
		}
		checkTutorial(slotToChangeValue);
		
		// Set even if the move is later clamped; unknown direction strings leave the target
		// unchanged.
		IsGap = isGap;
		lastDirection = slotToChangeValue;
		switch(slotToChangeValue) {
			case "top":
				verticalDirection += verticalDelta;
				break;
			case "bottom":
				verticalDirection -= verticalDelta;
				break;
			case "right":
				horizontalDirection += horizontalDelta;
				break;
			case "left":
				horizontalDirection -= horizontalDelta;
				break;
		}
		
		// Only the first out-of-range axis is corrected (else-if chain). With iPushPolice the
		// blocked object is pushed sideways instead: from the center column to a random side, from
		// the right column to center, from the left column to center; true is then returned.
		bool isIPush = false;
		
		if(verticalDirection > verticalDelta) {
			verticalDirection = verticalDelta;
			if(iPushPolice) {
				if(horizontalDirection == 0) {
					if(Random.value > 0.5f) {
						horizontalDirection += horizontalDelta;
					} else {
						horizontalDirection -= horizontalDelta;
					}
				} else {
					if(horizontalDirection == horizontalDelta) {
						horizontalDirection -= horizontalDelta;
					} else {
						horizontalDirection += horizontalDelta;
					}
				}
				isIPush = true;
			}
		} else if(verticalDirection < 0) {
			verticalDirection = 0;
			if(iPushPolice) {
				if(horizontalDirection == 0) {
					if(Random.value > 0.5f) {
						horizontalDirection += horizontalDelta;
					} else {
						horizontalDirection -= horizontalDelta;
					}
				} else {
					if(horizontalDirection == horizontalDelta) {
						horizontalDirection -= horizontalDelta;
					} else {
						horizontalDirection += horizontalDelta;
					}
				}
				isIPush = true;
			}
		} else if(horizontalDirection > horizontalDelta) {
			horizontalDirection = horizontalDelta;
			if(iPushPolice) {
				if(verticalDirection == 0) {
					verticalDirection += verticalDelta;
				} else {
					verticalDirection -= verticalDelta;
				}
				isIPush = true;
			}
		} else if(horizontalDirection < -horizontalDelta) {
			horizontalDirection = -horizontalDelta;
			if(iPushPolice) {
				if(verticalDirection == 0) {
					verticalDirection += verticalDelta;
				} else {
					verticalDirection -= verticalDelta;
				}
				isIPush = true;
			}
		}
		
		// Computed from the target slot, not the current position.
		currentLine =  RailsManager.Instance.getRailsId(new Vector3(horizontalDirection, verticalDirection + verticalOfset , 0));
		return isIPush;
	}
	
	/// <summary>
	/// Teleports to appearancePosition with the target reset to the origin; currentLine is set
	/// directly rather than through getRailsId.
	/// </summary>
	public virtual void ReplayAppearance()
	{
		currentLine = 4;
		horizontalDirection = 0;
		verticalDirection = 0;
		transform.position = appearancePosition;
	}
	
	/// <summary>
	/// Tutorial steps 0 to 3 advance on top, bottom, right and left in that order; other directions
	/// are ignored. It runs before clamping, so a blocked move still counts.
	/// </summary>
	private void checkTutorial(string slotToChangeValue)
	{
		if(!GameManager.Instance.tutorialState || TutotialControler.Instance == null) {
			return;
		}
		switch(slotToChangeValue) {
			case "top":
				if(TutotialControler.Instance.CurrentStep == 0) {
					TutotialControler.Instance.nextStep();
				}			
				break;
			case "bottom":
				if(TutotialControler.Instance.CurrentStep == 1) {
					TutotialControler.Instance.nextStep();
				}			
				break;
			case "right":
				if(TutotialControler.Instance.CurrentStep == 2) {
					TutotialControler.Instance.nextStep();
				}			
				break;
			case "left":
				if(TutotialControler.Instance.CurrentStep == 3) {
					TutotialControler.Instance.nextStep();
				}			
				break;
		}
	}
}
