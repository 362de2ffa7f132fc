/*
 * Singleton player mover built on MovementScript. Start instantiates the taxis entry whose name
 * matches GameManager's selected taxi, parents it here and gives its ShipInstance to the
 * ShipCollider before the base Start. While playing, FixedUpdate raises ShiftZ by 0.05 per step
 * until it is above 1.1, and ReplayAppearance resets it to zero.
 */
using UnityEngine;

public class TaxiController : MovementScript {
	static public TaxiController Instance;
	public GameObject[] taxis;
	public GameObject[] missiles;
	public GameObject ship;
	private ShipCollider shipCollider;
	private ShipInstance shipInstance;
	private float shiftZDelta;

	public float ShipZ {
		get { 
			return 1.5f;
		}
	
	}

	// Use this for initialization
	void Awake() {
		Instance = this;
		this.shipCollider = (ShipCollider)this.GetComponent(typeof(ShipCollider));
	
	}

	override public void Start () {
		

		foreach(GameObject taxi in taxis) {
			if(taxi.name==GameManager.Instance.selectedTaxi) {
				ship = Instantiate(taxi, new Vector3(0f, 1f, -3f), Quaternion.identity) as GameObject;
				// SetParent with false keeps the local position, so the world position is set
				// again afterwards to (0, 1, -3).
				ship.transform.SetParent(this.gameObject.transform, false);
				ship.transform.position = new Vector3(0f, 1f, -3f);
				
				this.shipInstance = (ShipInstance)this.ship.GetComponent(typeof(ShipInstance));
				this.shipCollider.setShipInstance(this.shipInstance);
			}
		}
		base.Start ();
	}

	override protected float ShiftZ {
		get {
			return shiftZDelta;
		
		}
	}

	public override void FixedUpdate ()
	{
		if(!GameManager.Instance.IsPlaying) {
			return;
		}
		if (ShiftZ <= 1.1f) {
			this.shiftZDelta += 0.05f;
		}
		base.FixedUpdate ();

	}



	public void fireMissile(string type) {
		foreach(GameObject missile in missiles) {
			// Spawns every missile whose name equals type at the rail position two units ahead of
			// this object's z on the current line.
			if(missile.name==type) {
				Instantiate(missile, RailsManager.Instance.getCargoPosition(new Vector3(0f, 0f, transform.position.z + 2f), currentLine), Quaternion.identity);
			}
		}
	}

	override public void ReplayAppearance ()
	{
		this.shiftZDelta = 0;
		base.ReplayAppearance ();
	}

	public void show() {
		this.shipCollider.show();
		this.shipInstance.showProjectror();

	}

	public void hide() {
		this.shipCollider.hide();
		this.shipInstance.hideProjector();
		
	}

	public void SaveMe() {
		this.shipCollider.SaveMe();
	}

	public bool IsIBurning {
		get
		{
			return this.shipCollider.IsIBurning;
		}
	}
}
