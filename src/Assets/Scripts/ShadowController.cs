/*
 * Turns on this object's Projector once, during play, when its z drops below 25 and the parent's
 * MoveCargoBackward shift.y is above 3. Nothing here turns it off again.
 */
using UnityEngine;

public class ShadowController : MonoBehaviour {
	
	Projector proj;

	private MoveCargoBackward moveCargoBackward;

	void Start() {
		this.proj = (Projector)this.GetComponent(typeof(Projector));

		 this.moveCargoBackward = (MoveCargoBackward)this.transform.parent.gameObject.GetComponent(typeof(MoveCargoBackward));
	}
	
	void Update() {
		if(!GameManager.Instance.IsPlaying) {
			return;
		}
		if(this.transform.position.z<25 && (this.moveCargoBackward.shift.y>3) && !this.proj.enabled) {
			this.proj.enabled = true;
		}
	}

}
