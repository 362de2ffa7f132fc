/*
 * Moves the camera smoothly toward a point chosen from the taxi's lane on every physics step, and
 * only accepts a step that stays inside fixed horizontal and vertical bounds. When certain
 * building presets come near, it tracks the taxi's own position for a while instead. It also
 * captures the screen at the end of a frame, either as a sprite saved to GameManager or as a
 * texture passed to WindowManager.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

public class CameraScript : MonoBehaviour {

	GameObject buildings;
	Vector3 defaultPosition;
	/// <summary>
	/// Set when a watched building comes close. It is cleared once returnTime reaches 15.
	/// </summary>
	bool moveToHole = false;
	bool moveFromHole = false;
	TaxiController taxiController;
	float returnTime = 0;
	/// <summary>
	/// Holds the last building that triggered hole tracking, so the same building cannot trigger it
	/// twice.
	/// </summary>
	Transform currentBuilding;

	public static CameraScript Instance;

	void Awake()
	{
		Instance = this;
	}

	void Start () 
	{
		buildings = InfinityObjectManager.Instance.buildings;
		defaultPosition = transform.position;
	}
	
	float horizontalTarget;
	float verticalTarget;
	
	void FixedUpdate () 
	{
		// The taxi reference is fetched lazily and retried on every step until
		// TaxiController.Instance exists.
		if (taxiController == null)
		{
			taxiController = TaxiController.Instance;
		}

		if (taxiController == null)
		{
			return;
		}

		getTarget ();

		if (!moveToHole) 
		{
			checkInBagelOnWay();
		}

		if (moveToHole) 
		{
			Vector3 newPos = TaxiController.Instance.transform.position;
			newPos.y += 1.2f;
			horizontalTarget = newPos.x;
			verticalTarget = newPos.y;

			// Accumulates game speed times the step time, so faster play ends tracking sooner. For
			// example, speed 10 at a 0.02 s step adds 0.2, which reaches 15 after 75 steps.
			returnTime += GameManager.Instance.Speed * Time.fixedDeltaTime;
			if (returnTime >= 15)
			{
				moveFromHole = true;
				moveToHole = false;
				returnTime = 0;
			}
		}

		float cameraX = transform.position.x;
		// Closes a fixed fraction of the remaining gap each step. For example, target 1, x 0 and a
		// 0.02 s step give dX 0.08.
		float dX = (horizontalTarget - cameraX) * Time.fixedDeltaTime * 4;
		// A step that would leave the range is dropped entirely, not clamped, so the camera stays
		// where it is that step.
		if (cameraX + dX >= -RailsManager.Instance.maxHorizontalDelta && cameraX + dX <= RailsManager.Instance.maxHorizontalDelta)
		{
			transform.position = new Vector3(cameraX + dX, transform.position.y, transform.position.z);
		}

		float cameraY = transform.position.y;
		float dY = (verticalTarget - cameraY) * Time.fixedDeltaTime * 4;
		// The vertical range is from defaultPosition.y to 0.6 above it. A tracking target outside
		// that range stops vertical motion.
		if (cameraY + dY <= defaultPosition.y + 0.6f && cameraY + dY >= defaultPosition.y)
		{
			transform.position = new Vector3(transform.position.x, cameraY + dY, transform.position.z);
		}
	}

	void getTarget()
	{
		int taxiLane = taxiController.currentLine;
		// Lanes 0 and 3 aim left, lanes 2 and 5 aim right, and any other value aims at the centre.
		if (taxiLane == 0 || taxiLane == 3)
		{
			horizontalTarget = -1;
		}
		else if (taxiLane == 2 || taxiLane == 5)
		{
			horizontalTarget = 1;
		}
		else
		{
			horizontalTarget = 0;
		}

		// Lanes 0 to 2 raise the target by 0.6, and all other lanes use the default height.
		if (taxiLane == 0 || taxiLane == 1 || taxiLane == 2)
		{
			verticalTarget = defaultPosition.y + 0.6f;
		}
		else
		{
			verticalTarget = defaultPosition.y;
		}
	}

	void checkInBagelOnWay()
	{
		int obstaclesInFront = 0;

		// Only the first two children of buildings are examined; the return fires before a third
		// is checked.
		foreach (Transform building in buildings.transform) {
			if (obstaclesInFront >= 2) 
			{
				return;
			}

			if (building.name == "preset12(Clone)") 
			{
				Vector3 buildingPos = building.transform.position;
				// preset12 triggers inside z 6, while preset7 and preset14 trigger earlier, inside
				// z 12.
				if (buildingPos.z < 6 && building != currentBuilding) 
				{
					currentBuilding = building;
					moveToHole = true;
				}
			}
			else if (building.name == "preset7(Clone)" || building.name == "preset14(Clone)") 
			{
				Vector3 buildingPos = building.transform.position;
				if (buildingPos.z < 12 && building != currentBuilding) 
				{
					currentBuilding = building;
					moveToHole = true;
				}
			}

			obstaclesInFront++;
		}

	}

	System.Action snapshotCallback;

	public void TakeSnapshot(System.Action callBack)
	{
		// Only one callback is held, so a second call made before the first capture finishes
		// replaces it.
		snapshotCallback = callBack;
		StartCoroutine(TakeSnapshotCoroutine());
	}
	
	private IEnumerator TakeSnapshotCoroutine()
	{
		// Waiting for the end of the frame lets ReadPixels copy the fully rendered frame.
		yield return new WaitForEndOfFrame();
		
		int width = Screen.width;
		int height = Screen.height;

		Texture2D tex = new Texture2D (width, height, TextureFormat.RGB24, false);
		tex.ReadPixels (new Rect(0, 0, width, height), 0, 0);
		// Apply uploads the copied pixels before the texture is wrapped in a sprite.
		tex.Apply ();

		Sprite sp = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		GameManager.Instance.SaveShapshot (sp);
		if (snapshotCallback != null) {
			snapshotCallback ();
		}
	}

	public void TakeInGameSnapshot()
	{
		StartCoroutine(TakeInGameSnapshotCoroutine());
	}
	
	private IEnumerator TakeInGameSnapshotCoroutine()
	{
		// Same capture without mipmaps as above, but the raw texture goes to
		// WindowManager.FillShapshot, which shows it and then resumes the pause flow.
		yield return new WaitForEndOfFrame();
		
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D (width, height, TextureFormat.RGB24, false);
		tex.ReadPixels (new Rect(0, 0, width, height), 0, 0);
		tex.Apply ();
		
		WindowManager.Instance.FillShapshot (tex);
	}
}
