/*
 * Handles trigger hits on a police vehicle while its PoliceController is enabled and collideable;
 * Player and PoliceBuildings layers are ignored. A first hit only sets it burning and shows steam;
 * a second hit, or any hit with a Buldings or Cargo collider within the raycast ahead, calls lose.
 * lose shows the detonator, counts "avoid_pusuit" progress and disables the police; after 0.5 s
 * destroyBang hides the detonator, resets the position and shows the ship.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PoliceCollider : MonoBehaviour {
	
	public GameObject detonator;
	public GameObject shipObject;
	public GameObject damangeSteam;
	
	private bool IsIBurning;
	
	private PoliceController policeControler;
	
	void Start()
	{
		policeControler = gameObject.GetComponent<PoliceController>();
	}
	
	void OnTriggerEnter(Collider collider)
	{	
		if(!policeControler.policeEnabled || policeControler.isIUnClollideble) {
			return;
		}
		
		if(collider.gameObject.layer == LayerMask.NameToLayer("Player") || 
			collider.gameObject.layer == LayerMask.NameToLayer("PoliceBuildings")) {
			return;
		}
		
		bool isOnCollide = false; 
		
		Vector3 fwd = transform.TransformDirection(Vector3.forward);
		RaycastHit hit;
		// Starts one unit back on world z and casts 2 units along the object's forward.
		Vector3 raycastStartPosition = transform.position;
		raycastStartPosition.z-=1f;
		int layerMask = LayerMask.GetMask(new string[]{"Buldings", "Cargo"});
        if (Physics.Raycast(raycastStartPosition, fwd, out hit, 2, layerMask))	
		{
			isOnCollide = true;
		} 
		
		if(isOnCollide) {
			lose();
		}else if(IsIBurning)
        {
            lose();
        }
		else
{

                damangeSteam.SetActive(true);
			    IsIBurning = true;
			
		}
	}
	
	public void hide()
	{
		damangeSteam.SetActive(false);
		shipObject.SetActive(false);
	}
	
	/// <summary>
	/// Steam returns only if the vehicle is still burning.
	/// </summary>
	public void show()
	{
		shipObject.SetActive(true);
		if(IsIBurning) {
			damangeSteam.SetActive(true);	
		}
		
	}
	
	private void lose()
    {
		damangeSteam.SetActive (false);
		detonator.SetActive(true);
		StartCoroutine(destroyBang());
		shipObject.SetActive(false);
		// Cleared so the next pursuit starts undamaged.
		IsIBurning = false;	
		StatisticsManager.Instance.includeAction("avoid_pusuit", string.Empty, 1);	
		policeControler.policeEnabled = false;	
		AudioController.Instance.playExplosion();
		AudioController.Instance.stopPolice();
	}
	
	
	IEnumerator destroyBang()
	{
		yield return new WaitForSeconds(0.5f);
		if(detonator) {
			detonator.gameObject.SetActive(false);
		}
		PoliceController control = gameObject.GetComponent<PoliceController>();
		control.ReplayAppearance();
		shipObject.SetActive(true);
	}
}
