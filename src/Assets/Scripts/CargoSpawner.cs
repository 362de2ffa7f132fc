/*
 * Spawns cargo on a self-rescheduling Invoke chain at random intervals between minSpawnTime and
 * maxSpawnTime. Each attempt estimates when the taxi reaches the spawner, skips the attempt if
 * that is too close to the previous cargo, and scans the buildings overlapping that moment to fill
 * a PassabilityMatrix. Near single-hole buildings it also shifts the spawn point clear of their
 * colliders. A random free lane is then chosen and the cargo is parented under this object, so
 * moveAll, removeAllCargo and removeNearestCargo act on every spawned cargo.
 */
using UnityEngine;

public class CargoSpawner : MonoBehaviour {
	
	public GameObject[] cars;
	public GameObject cargoContainer;
	public float minSpawnTime = 2f;
	public float maxSpawnTime = 6f;
	bool stopSpawning = false;

	public bool StopSpawning
	{
		get
		{
			return stopSpawning;
		}
		set
		{
			stopSpawning = value;
			
			// Every assignment of false schedules a new call, independent of any call already
			// pending.
			if (stopSpawning == false)
			{
				Invoke("SpawnCargo", Random.Range(minSpawnTime, maxSpawnTime));
			}
		}
	}
	
	public static CargoSpawner Instance;
	
	void Awake()
	{
		Instance = this;
	}
		
	void Start () 
	{
		Invoke("SpawnCargo", Random.Range(minSpawnTime, maxSpawnTime));
	}
	
	float lastCargoArrivalTime = 0;

	void SpawnCargo () 
	{
		// Returning here without rescheduling ends the chain until StopSpawning is set to false.
		if (stopSpawning) 
		{
			return;
		}

		// While the game is not playing or the tutorial is active, the attempt is postponed rather
		// than dropped.
		if (!GameManager.Instance.IsPlaying || GameManager.Instance.tutorialState)
        {
            Invoke ("SpawnCargo", Random.Range(minSpawnTime, maxSpawnTime));
            return;
        }

		GameObject buildings = InfinityObjectManager.Instance.buildings;
		PassabilityMatrix currentMatrix = new PassabilityMatrix ();
		
		float shipZ = TaxiController.Instance.ShipZ;
		
		int i = Random.Range(0, cars.Length);
		GameObject cargo = cars [i];

		MoveCargoBackward car = cargo.GetComponent<MoveCargoBackward>();

		// Uses the prefab's speed. For example, spawner z 100, ship z 0 and speed 20 give 5 s.
		float shipSecondsToCargo = (transform.position.z - shipZ) / car.Speed;
		
		float arrivalTime = shipSecondsToCargo + Time.time;
			
		// Cargo arriving within 0.2 s after the previous one is skipped for this round.
		if (arrivalTime <= lastCargoArrivalTime + 0.2f) 
		{
			Invoke("SpawnCargo", Random.Range(minSpawnTime, maxSpawnTime));
			return;
		}

		float posCargoZ = transform.position.z;
		float secondsToLastObj = 0;
				
		foreach (Transform building in buildings.transform) 
		{
				InfiniteObject obj = building.GetComponent<InfiniteObject>();

				// Building front and back edges relative to the ship, taken from its bounds depth.
				// They are converted to seconds below using the game speed, not the cargo speed.
				float distanceStart = building.transform.position.z - shipZ - obj.getBounds().size.z/2;
				float distanceEnd = building.transform.position.z - shipZ + obj.getBounds().size.z/2;

				float secondsToBegin = distanceStart / GameManager.Instance.Speed;
				float secondsToEnd = distanceEnd / GameManager.Instance.Speed;
	            
	            // secondsToLastObj starts at the first building's start and is then set to each
	            // building's end. Each window therefore runs from the previous building's end to
	            // this one's end, with 0.25 s of slack on both sides.
	            if (secondsToLastObj == 0) {
	                secondsToLastObj = secondsToBegin;
	            }
            
	            if (secondsToLastObj - 0.25f < shipSecondsToCargo && secondsToEnd + 0.25f > shipSecondsToCargo) {    
	                // cargo intersect with obj
	                if (obj.passability.FreeHolesCount == 1) 
	                {
	                    Bounds colliderBounds;
	                    if (InfinityObjectManager.Instance.colliderBoundsList.TryGetValue(building.name, out colliderBounds))
	                    {
	                        // centralize colliders and move back
	                        float collidersOffset = (obj.getBounds().size.z - colliderBounds.size.z)/2;
	                        collidersOffset = collidersOffset + colliderBounds.center.z;
	                        distanceStart = distanceStart + collidersOffset;
				        	distanceEnd = distanceEnd - collidersOffset;
				        	secondsToBegin = distanceStart / GameManager.Instance.Speed;
				        	secondsToEnd = distanceEnd / GameManager.Instance.Speed;
	                        
	                        // move before or after
	                        if ((shipSecondsToCargo - secondsToBegin) < (secondsToEnd - shipSecondsToCargo))
	                        {
	                            posCargoZ -= (colliderBounds.size.z * 1.7f);
	                        }
	                        else
	                        {
	                            posCargoZ += (colliderBounds.size.z * 1.7f);    
	                        }
	                        
	                        shipSecondsToCargo = (posCargoZ - shipZ) / car.Speed;
                            arrivalTime = shipSecondsToCargo + Time.time;
                            
                            // After the shift the gap check is repeated with a wider 0.3 s margin.
                            if (arrivalTime <= (lastCargoArrivalTime + 0.3f))
						    {
						    	Invoke("SpawnCargo", Random.Range(minSpawnTime, maxSpawnTime));
						    	return;
						    }
	                    }
	                }
               
	                // Overlapping buildings, and those starting within 2 s after arrival, feed
	                // their passability into currentMatrix. Buildings already passed are ignored.
	                currentMatrix.comparePassability(obj.passability);
	            } else if (secondsToBegin > shipSecondsToCargo && secondsToBegin < (shipSecondsToCargo + 2)) {
	                // cargo in future
	                currentMatrix.comparePassability(obj.passability);
	            } else {
	                // cargo in past
	            }

		    	// Updated once per building, even when no free lane is found below. With no
		    	// buildings it keeps its old value.
		    	lastCargoArrivalTime = shipSecondsToCargo + Time.time;
				secondsToLastObj = secondsToEnd;
		}

		int asgnLine = currentMatrix.getRandomFreePosition ();
		// A result of -1 means no lane was free, so the attempt is retried later.
		if (asgnLine == -1) 
		{
			Invoke("SpawnCargo", Random.Range(minSpawnTime, maxSpawnTime));
			return;
		}
		
		
		Vector3 pos = RailsManager.Instance.getCargoPosition (new Vector3 (0, 0, posCargoZ), asgnLine);
		GameObject newCargo = Instantiate (cargo, pos, cargo.transform.rotation) as GameObject;
		// Parenting under the spawner is what lets moveAll and the remove methods reach this
		// cargo.
		newCargo.transform.parent = transform;
		MoveCargoBackward newCargoScript = newCargo.GetComponent<MoveCargoBackward>();

		if (newCargoScript != null)
		{
            newCargoScript.line = asgnLine;
		}
		Invoke("SpawnCargo", Random.Range(minSpawnTime, maxSpawnTime));
	}

	public void moveAll(float shiftZ)
	{
		foreach (Transform child in transform) 
		{
			Vector3 pos = child.position;
			// Shifts every spawned cargo back by the same amount along z.
			pos.z -= shiftZ;
			child.position = pos;
		}
	}

	public void removeAllCargo()
	{
		foreach (Transform child in transform) 
		{
			Destroy(child.gameObject);
		}
	}

    public void removeNearestCargo(GameObject cargo)
    {
        foreach (Transform child in transform) 
        {
            // The window reaches 11 units ahead of the given cargo and 6 behind it. The given
            // cargo itself is skipped.
            if (child.position.z < cargo.transform.position.z + 11 && child.position.z > cargo.transform.position.z - 6)
            {
                if (child.gameObject == cargo)
                {
                    continue;
                }
                
                // Every other child inside the window is expected to carry a MissleCollider,
                // because the result is used without a check.
                MissleCollider billboard = child.GetComponent<MissleCollider>();
                billboard.missileDestroyMe();
            }
            
        }
    }
}
