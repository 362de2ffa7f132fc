/*
 * Handles a missile entering this object's trigger. Any collider whose name contains "missile" is
 * destroyed, and this object then scores 250 points, counts "collect_score" and "blow_cargo"
 * progress and calls the police. A "missile_5" hit also clears the nearest cargo and billboards.
 * With detonator and cargoObject assigned, the cargo model goes at once and the detonator shows
 * for 0.5 s before this object is destroyed; otherwise the object goes immediately.
 */
using UnityEngine;
using System.Collections;

public class MissleCollider : MonoBehaviour
{
	public GameObject detonator;
	public GameObject cargoObject;
	
	private void OnTriggerEnter(Collider missileCollider)
	{	
		if (missileCollider.name.Contains("missile"))
		{
			Destroy(missileCollider.gameObject);

			if (missileCollider.name.Contains("missile_5"))
			{
				CargoSpawner.Instance.removeNearestCargo(gameObject);
				InfinityObjectManager.Instance.removeNearestBillboards(gameObject);
			}

			missileDestroyMe ();
			PoliceController.Instance.callThePolice();
		}
	}
	
	public void missileDestroyMe()
	{

		AudioController.Instance.playExplosion();
		GameManager.Instance.currentFloatScore += 250;
		StatisticsManager.Instance.includeAction("collect_score", string.Empty, 250);
		
		// Stops further triggers during the 0.5 s delay.
		BoxCollider col = gameObject.GetComponent<BoxCollider>();
		if(col) {
            col.enabled = false;
        }
   
		if (detonator != null &&  cargoObject != null)
		{
			detonator.SetActive(true);
			DestroyOnInvisible destroyOnInvisible = cargoObject.GetComponent<DestroyOnInvisible>();
			if(destroyOnInvisible != null) {
				destroyOnInvisible.freeze = true;
			}
			Destroy(cargoObject);
			StartCoroutine(destroyBang());
			MoveCargoBackward cargoMover = GetComponent<MoveCargoBackward>();
			cargoMover.CorrectSpeed();		
		} 
		else 
		{
			Destroy(gameObject);
		}
		
		// Still valid after Destroy(gameObject), since Unity defers destruction to the end of the
		// frame.
		MoveCargoBackward moveCargoBackward = GetComponent<MoveCargoBackward>();
		StatisticsManager.Instance.includeAction("blow_cargo", moveCargoBackward.cargoType, 1);
	}
	
	IEnumerator destroyBang()
	{
		yield return new WaitForSeconds(0.5f);
		if(detonator) {
			Destroy(detonator.gameObject);	
		}
		Destroy(gameObject);
	}
}
