/*
 * Activates the beacon controller while this object's z position is strictly between 0 and 30, and
 * deactivates it at any other z.
 */
using UnityEngine;

public class BeaconScript : MonoBehaviour
{
	public GameObject beaconController;
	
	void Update() {
		if (this.transform.position.z < 30) {
			if (this.transform.position.z > 0) {
				if (!this.beaconController.activeSelf) {
					this.beaconController.SetActive (true);
				} 
				return;
					
			} 
		} 
		
		if (this.beaconController.activeSelf) {
			this.beaconController.SetActive (false);
		}
		
	}
}
