/*
 * Turns contact with pickups and obstacles into game effects for the player's ship. Pickups are
 * found two ways: each frame a short forward raycast passes any hit to getItem, and trigger entry
 * does the same for colliders on the "Goods" layer. getItem picks the effect by substrings of the
 * collider name. Power-up durations live in GameManager's current-time fields, and self-restarting
 * coroutines count them down in 0.25 s ticks. Obstacle triggers end the run through lose, or leave
 * the ship damaged, and shieldEnabled makes them do nothing. setShipInstance must run before
 * pickups, hide or show, because they use shipInstance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

public class ShipCollider : MonoBehaviour {
	public GameObject damangeSteam;
	public GameObject shakingCamera;
	public GameObject shipExplosion;
	/// <summary>
	/// Damaged state set by the first side hit on an obstacle; a later side hit while it is true
	/// calls lose, and a Key pickup clears it.
	/// </summary>
	private bool isIBurning;
	/// <summary>
	/// While true, OnTriggerEnter ignores obstacles. It is set by a shield pickup and by lose, and
	/// cleared when the shield timer ends or one second after SaveMe.
	/// </summary>
	private bool shieldEnabled;
	public ParticleSystem coinParticleSystem;
	public ParticleSystem magnetParticleSystem;
	public GameObject repairEffect;

	private bool isShaking;
	/// <summary>
	/// Camera position saved when a shake starts and put back when it ends, which undoes the jitter
	/// Update adds.
	/// </summary>
	private Vector3 cameraDefoltPosition;
	private ShipInstance shipInstance;

	public bool IsIBurning
	{
		get
		{
			return this.isIBurning;
		}
		// Keeps the steam effect visible exactly while the ship is damaged, so damangeSteam must
		// be assigned.
		set
		{
			this.isIBurning = value;
			this.damangeSteam.SetActive(this.isIBurning);
		}
	}

	void Update() {
		Vector3 fwd = transform.TransformDirection(Vector3.forward);
		RaycastHit hit;

		var from = this.transform.position;
		// The ray starts one unit further along world z than the ship's centre, but it points
		// along the ship's local forward.
		from.z++;

		// Any collider within 0.7 units is passed to getItem; a name matching none of its
		// substrings has no effect.
		if (Physics.Raycast(from, fwd, out hit, 0.7f)) {
			string colliderName = hit.collider.name;
			this.getItem(colliderName, hit.collider.gameObject);
		}

		if (this.isShaking) {

			// Each frame while shaking adds up to 0.06 on every axis, and the offsets add up until
			// shakeCamera restores the saved position.
			float x = UnityEngine.Random.Range(-0.06f,0.06f);
			float y = UnityEngine.Random.Range(-0.06f,0.06f);
			float z = UnityEngine.Random.Range(-0.06f,0.06f);

			this.shakingCamera.transform.position +=  new Vector3 (x, y, z);
			
		}
		var gameManager = GameManager.Instance;

		// Nitro speed rises by 0.3 per frame while nitro time remains, clamped at the maximum,
		// then falls by 0.5 per frame to 0. If NITRO_MAX_SPEED were 1, frames give 0.3, 0.6, 0.9,
		// then 1.
		if (gameManager.nitroCurrentTime > 0 && gameManager.nitroSpeed < GameManager.NITRO_MAX_SPEED) {
			if(gameManager.nitroSpeed+0.3f >= GameManager.NITRO_MAX_SPEED)
			{
				gameManager.nitroSpeed = GameManager.NITRO_MAX_SPEED;
			}
			else
			{
				gameManager.nitroSpeed+=0.3f;
			}
		} else if (gameManager.nitroCurrentTime <= 0 && gameManager.nitroSpeed > 0) {
			gameManager.nitroSpeed -= 0.5f;
			if(gameManager.nitroSpeed<0) {
				gameManager.nitroSpeed = 0;
			}
			}
	}

	/// <summary>
	/// hide removes the ship, steam and shield. show brings the shield back only while shield time
	/// remains and the steam only while the ship is damaged.
	/// </summary>
	public void hide()
	{
		this.damangeSteam.SetActive(false);
		TaxiController.Instance.ship.SetActive(false);
		this.shipInstance.shildAnimated.SetActive(false);
	}

	public void show()
	{
		TaxiController.Instance.ship.SetActive(true);
		if(GameManager.Instance.shieldCurrentTime>0) {
			this.shipInstance.shildAnimated.SetActive(true);
		}
		
		if( this.IsIBurning) {
			this.damangeSteam.SetActive(true);	
		}
	}

	/// <summary>
	/// The checks are separate ifs, not else-ifs, so a name containing several keywords triggers
	/// each matching effect.
	/// </summary>
	void getItem(string colliderName, GameObject collider) {
		if (colliderName.Contains ("Coin")) {
			AudioController.Instance.playCoin();
			CoinScript cs = collider.GetComponent<CoinScript> ();
			cs.GetMe ();

			int line = cs.line;
			if(line==0 || line==3) {
				StatisticsManager.Instance.includeAction("collect_money", "left", 1);
			}
			if(GameManager.Instance.magnetCurrentTime>0) {
				StatisticsManager.Instance.includeAction("collect_coins_with_magnet", string.Empty, 1);
			}

			if(line!=0 && line!=3) {
				StatisticsManager.Instance.includeAction("collect_money", string.Empty, 1);
			}

			if(!this.coinParticleSystem.gameObject.activeSelf) {	
				this.coinParticleSystem.gameObject.SetActive(true);
			}
			// Stopping before playing restarts the burst for each coin, even if the last one is
			// still playing.
			this.coinParticleSystem.Stop();
			this.coinParticleSystem.Play();
		
		}


		if (colliderName.Contains ("Key")) {
			// The repair effect shows for two seconds, and the damage is cleared at once.
			this.repairEffect.SetActive(true);
			this.StartCoroutine(this.hideRepairAnimation());
			this.IsIBurning = false;
			KeyScript ks = collider.GetComponent<KeyScript> ();
			ks.GetMe();
			AudioController.Instance.playCollect();
		}
		
		if (colliderName.Contains ("MagicBox")) {
			MagicBoxObject mbo = collider.GetComponent<MagicBoxObject> ();
			mbo.GetMe ();
			StatisticsManager.Instance.includeAction("collect_cosmicbox");
			AudioController.Instance.playCollect();
		}
		
		if (colliderName.Contains ("Nitro")) {
			
			NitroObject nitroObject = collider.GetComponent<NitroObject> ();
			nitroObject.GetMe();
			StatisticsManager.Instance.includeAction("collect_nitro");
			// Cargo is cleared and spawning halted until NitroCoroutine runs out.
			CargoSpawner.Instance.removeAllCargo();
			CargoSpawner.Instance.StopSpawning = true;
			this.shipInstance.activateNitro();

			// A countdown starts only when none is running, that is, when the time is 0. A second
			// pickup only refills nitroCurrentTime, which extends the running countdown. Setting
			// the time after StartCoroutine is fine, because the first tick comes after a 0.25 s
			// wait.
			if (GameManager.Instance.nitroCurrentTime == 0) {
				StartCoroutine (NitroCoroutine());
			}
			float upgradeRatio = InventoryManager.Instance.getNitroUpgradeRatio();
			// Duration is the default time plus the upgrade ratio, and nitro also turns the police
			// off.
			GameManager.Instance.nitroTime = GameManager.DEFAULT_PROGRESS_TIME + upgradeRatio;

			PoliceController.Instance.PoliceEnabled = false;
			GameManager.Instance.nitroCurrentTime = GameManager.Instance.nitroTime;
			AudioController.Instance.playCollect();
} 
		if (colliderName.Contains ("Shield")) {
			ShieldObject shieldObject = collider.GetComponent<ShieldObject> ();
			shieldObject.GetMe();
			this.shipInstance.shildAnimated.SetActive(true);
			this.shieldEnabled = true;

			// Same single-countdown rule as nitro: starting only at zero avoids two coroutines
			// each taking 0.25 per tick.
			if (GameManager.Instance.shieldCurrentTime == 0) {
				StartCoroutine (StartShieldTimer());
			}
			float upgradeRatio = InventoryManager.Instance.getShieldUpgradeRatio();
			GameManager.Instance.shieldTime = GameManager.DEFAULT_PROGRESS_TIME + upgradeRatio;
			
			StatisticsManager.Instance.includeAction("collect_shield");
			GameManager.Instance.shieldCurrentTime = GameManager.Instance.shieldTime;
			AudioController.Instance.playCollect();
		}
		
		if (colliderName.Contains ("Magnet")) {
			MagnetObject magnetObject = collider.GetComponent<MagnetObject> ();
			magnetObject.GetMe();
			
			// Same refill-or-start pattern; a refill extends the running countdown.
			if (GameManager.Instance.magnetCurrentTime == 0) {
				StartCoroutine (MagnetCoroutine ());
			}
			float upgradeRatio = InventoryManager.Instance.getMagnetUpgradeRatio();
			GameManager.Instance.magnetTime = GameManager.DEFAULT_PROGRESS_TIME + upgradeRatio;
			GameManager.Instance.magnetCurrentTime = GameManager.Instance.magnetTime;
				StatisticsManager.Instance.includeAction("collect_magnet");
			

				AudioController.Instance.playCollect();
		

			if(!this.magnetParticleSystem.gameObject.activeSelf) {	
				this.magnetParticleSystem.gameObject.SetActive(true);
			}
			this.magnetParticleSystem.Play();
			
		}
		if (colliderName.Contains ("DailyGood")) {
			DailyObject dailyObject = collider.GetComponent<DailyObject> ();
			dailyObject.GetMe ();
			GameManager.Instance.CollectDailyItem ();
			AudioController.Instance.playCollect();
		}
	}
	
	IEnumerator hideRepairAnimation() {
		yield return new WaitForSeconds (2f);
		this.repairEffect.SetActive (false);
	}
	
	/// <summary>
	/// Each 0.25 s tick subtracts 0.25. While paused, the coroutine restarts itself without
	/// subtracting. For example, 3 s lasts 12 unpaused ticks, and 0.1 left becomes -0.15, which is
	/// set to 0.
	/// </summary>
	IEnumerator MagnetCoroutine() {
		yield return new WaitForSeconds(0.25f);
		if(GameManager.Instance.isPaused) {
			this.StartCoroutine(this.MagnetCoroutine());
			yield break;
		}

		GameManager.Instance.magnetCurrentTime = GameManager.Instance.magnetCurrentTime - 0.25f;
		if (GameManager.Instance.magnetCurrentTime  > 0) {
			StartCoroutine (MagnetCoroutine ());
		} else {
			// Resetting to exactly 0 lets the next pickup's == 0 check start a new countdown.
			GameManager.Instance.magnetCurrentTime = 0;
		}
		
	}
	
	IEnumerator NitroCoroutine() {
		yield return new WaitForSeconds(0.25f);
		if(GameManager.Instance.isPaused) {
			this.StartCoroutine(this.NitroCoroutine());
			yield break;
		}
		GameManager.Instance.nitroCurrentTime = GameManager.Instance.nitroCurrentTime - 0.25f;
		if (GameManager.Instance.nitroCurrentTime  > 0) {
			StartCoroutine (NitroCoroutine ());
		} else {
			// When nitro ends, cargo spawning resumes and the ship's nitro state is turned off.
			GameManager.Instance.nitroCurrentTime = 0;
			CargoSpawner.Instance.StopSpawning = false;
			this.shipInstance.disActivateNitro();
		}
	}
	
	IEnumerator StartShieldTimer() {
		yield return new WaitForSeconds(0.25f);
		if(GameManager.Instance.isPaused) {
			this.StartCoroutine(this.StartShieldTimer());
			yield break;
		}
		
		GameManager.Instance.shieldCurrentTime = GameManager.Instance.shieldCurrentTime - 0.25f;
		if (GameManager.Instance.shieldCurrentTime  > 0) {
			StartCoroutine (StartShieldTimer ());
		} else {
			// When the shield ends, the visual and obstacle immunity are cleared, and shieldTime
			// is reset.
			GameManager.Instance.shieldCurrentTime = 0;
			this.shipInstance.shildAnimated.SetActive(false);
			this.shieldEnabled = false;
			GameManager.Instance.shieldTime = 0;
		}
	}
	/// <summary>
	/// Checks in order: police, then Goods-layer pickup, then tutorial explosion, then shield
	/// immunity, and last a real obstacle hit.
	/// </summary>
	void OnTriggerEnter(Collider collider) {
		if (collider.name == "police") {
			this.collideWithPolice(collider.gameObject);
			AudioController.Instance.playCollide();

		}else if (collider.gameObject.layer == LayerMask.NameToLayer("Goods")) {
			this.getItem(collider.name, collider.gameObject);
		} else if (GameManager.Instance.tutorialState) {

			Debug.Log("Ship coliide");
			this.shipExplosion.SetActive(true);
			this.StartCoroutine(destroyBang());
			TutotialControler.Instance.bangAlarm();
		} else if (this.shieldEnabled) { 
		} else {
			string colliderName = collider.gameObject.name;
			bool isFront = false;

			Vector3 fwd = transform.TransformDirection(Vector3.forward);
			RaycastHit hit;

			var from = this.transform.position;
			from.z++;

			// A 1.2-unit forward ray decides whether the obstacle was hit head-on.
			if (Physics.Raycast(from, fwd, out hit, 1.2f)) {
				isFront = true;
			}
			

				// A head-on hit always loses. A side hit loses only if the ship is already
				// damaged; otherwise it stops the ship, marks it damaged and shakes the camera.
				if(isFront) {
					if(colliderName.Contains("cargo")) {
						Destroy(collider.gameObject);
					}
					lose (collider.transform);
				} else {
					if(this.IsIBurning) {
						if(colliderName.Contains("cargo")) {
							Destroy(collider.gameObject);
						}
						lose (collider.transform);
					} else {
						AudioController.Instance.playCollide();
						if(colliderName.Contains("cargo")) {
							MoveCargoBackward m = collider.gameObject.GetComponent<MoveCargoBackward>();
							// The stop lasts 2.2 divided by the cargo's speed; at speed 4 that is
							// 0.55 s. Cargo hits also call the police.
							TaxiController.Instance.StopMoving(true, 2.2f / m.Speed);
							StatisticsManager.Instance.includeAction("collide_cargo", m.cargoType);
							PoliceController.Instance.callThePolice();
							
						} else {
							TaxiController.Instance.StopMoving(true, 0.7f);
						}

						this.IsIBurning=true;
						this.StartCoroutine(this.shakeCamera());
					}


				}



		}
		}

	/// <summary>
	/// Setting shieldEnabled makes further triggers be ignored while the SOS window is open.
	/// Zeroing the three times makes running countdowns reach their end branch on their next tick.
	/// For example, nitro goes from 0 to -0.25, then to 0, spawning resumes and nitro is turned
	/// off.
	/// </summary>
	private void lose(Transform colliderTransform)
	{
		this.shieldEnabled = true;
		this.shipExplosion.SetActive(true);
		this.StartCoroutine(destroyBang());
		
		TaxiController.Instance.ship.SetActive(false);
		GameManager.Instance.isPreLoseGame = true;
		TaxiController.Instance.StopMoving(true);
		IsIBurning = false;
		// The SOS window gets "building" when the obstacle's parent name contains "preset",
		// otherwise "nonBuilding".
		if(colliderTransform.parent!=null && colliderTransform.parent.name.Contains("preset")) {
			WindowManager.Instance.openWindow(WindowManager.SOS_WINDOW, "building");
		}
		else {
			WindowManager.Instance.openWindow(WindowManager.SOS_WINDOW, "nonBuilding");	
		}
		GameManager.Instance.nitroCurrentTime = 0;
		GameManager.Instance.magnetCurrentTime = 0;
		GameManager.Instance.shieldCurrentTime = 0;
		AudioController.Instance.playExplosion();
		PoliceController.Instance.PoliceEnabled = false;
	}

	/// <summary>
	/// Shows the ship again and keeps obstacles ignored for one more second.
	/// </summary>
	public void SaveMe() {
		this.StartCoroutine(this.StartAfterSaveTimer());
		TaxiController.Instance.ship.SetActive(true);
	}
	
	IEnumerator StartAfterSaveTimer() {
		yield return new WaitForSeconds(1f);
		this.shieldEnabled = false;

	}
	
	IEnumerator shakeCamera() {
		this.cameraDefoltPosition = this.shakingCamera.transform.position;
		this.isShaking = true;

		yield return new WaitForSeconds (0.3f);
		this.isShaking = false;
		this.shakingCamera.transform.position = this.cameraDefoltPosition;
	}

	IEnumerator destroyBang() {
		
		yield return new WaitForSeconds(0.5f);
		// Unity's null check on the object guards against the explosion having been destroyed
		// during the wait.
		if(this.shipExplosion) {
			this.shipExplosion.gameObject.SetActive(false);
		}
		
	}

private void collideWithPolice(GameObject policeGO) {

	// A rail id of -1 from RailsManager chooses the case below.
	int shipRailsNumber = RailsManager.Instance.getRailsId (this.transform.position);
		int policeRailNumber = RailsManager.Instance.getRailsId (policeGO.transform.position);
	
	TaxiController taxi = (TaxiController)this.GetComponent (typeof(TaxiController));
	

	// If only the ship has id -1, the police car tries to move in the taxi's last direction, and
	// if it cannot, the taxi moves the opposite way. The mirror case starts from the police car's
	// direction. Otherwise both move opposite to the taxi's last direction.
	if (shipRailsNumber == -1 && policeRailNumber != -1) {
		string direction = taxi.lastDirection;
		PoliceController pc =(PoliceController)policeGO.GetComponent (typeof(PoliceController));
		if (!pc.changeSlot (direction,true,true)) {
			taxi.changeSlot (RailsManager.Instance.getNegativeDirection (direction),false);
		}

	} else if (shipRailsNumber != -1 && policeRailNumber == -1) {
		PoliceController pc =(PoliceController)policeGO.GetComponent (typeof(PoliceController));
		string direction = pc.lastDirection;

		if (!taxi.changeSlot (direction, true)) {
			pc.changeSlot(RailsManager.Instance.getNegativeDirection (direction),false);
		}
		
	} else {
		taxi.changeSlot(RailsManager.Instance.getNegativeDirection(taxi.lastDirection),false);
		PoliceController pc =(PoliceController)policeGO.GetComponent (typeof(PoliceController));
		pc.changeSlot(RailsManager.Instance.getNegativeDirection(taxi.lastDirection),false,true);
	}
	taxi.inCollide = true;
}


	/// <summary>
	/// Clears inCollide when any trigger is left, not only police.
	/// </summary>
	public void OnTriggerExit(Collider collider) {
			TaxiController taxi = (TaxiController)this.GetComponent (typeof(TaxiController));

			taxi.inCollide = false;

	}

	/// <summary>
	/// Must be called before any pickup, hide or show, because they dereference shipInstance.
	/// </summary>
	public void setShipInstance(ShipInstance shipValue) {
		this.shipInstance = shipValue;
	}
}
