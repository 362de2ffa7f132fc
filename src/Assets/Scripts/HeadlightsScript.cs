/*
 * Flashes the two light objects while this object's z is strictly between 0 and 20 and the taxi's
 * current line equals the line read from MoveCargoBackward at Start. Update starts one Pulse
 * coroutine when those conditions hold, and clears enablePulse only when z leaves that range.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class HeadlightsScript : MonoBehaviour
{
	public GameObject leftLight;
	public GameObject rightLight;
	private bool enablePulse;
	private int line = 0;

	void Start() {
		MoveCargoBackward m = (MoveCargoBackward)this.GetComponent(typeof(MoveCargoBackward));
		this.line = m.line;
	}

	void Update() {
		if (this.transform.position.z < 20) {
			if (this.transform.position.z > 0) {

				int currentLine = TaxiController.Instance.currentLine;

			if(currentLine == this.line && !this.enablePulse) {
				this.enablePulse = true;
					this.StartCoroutine(this.Pulse());
			}
				return;
				
			} 
		} 
		this.enablePulse = false;
		

		
	}

	IEnumerator Pulse() {
		this.leftLight.SetActive (true);
		this.rightLight.SetActive (true);

		yield return new WaitForSeconds(0.7f);

		this.leftLight.SetActive (false);
		this.rightLight.SetActive (false);

		// Each pulse lights both objects for 0.7 seconds and then chains the next pulse only while
		// the flag is still set.
		if (this.enablePulse) {
			this.StartCoroutine(this.Pulse());
		}

	}
	
}
