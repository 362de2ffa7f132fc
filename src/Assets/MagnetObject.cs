/*
 * Magnet pickup that moves toward the player through InfinityObjectManager.positionOnEath. On
 * GetMe it turns off its collider and destroys itself.
 */
using UnityEngine;

public class MagnetObject : MonoBehaviour
{
	public Vector3 shift;
	public GameObject detonator;
	public GameObject magnetObject;
	/// <summary>
	/// When true, FixedUpdate returns before any movement.
	/// </summary>
	bool stopMove = false;

	void FixedUpdate()
	{
        if (!GameManager.Instance.IsPlaying || this.stopMove)
        {
            return;
        }
        
        Vector3 newLocal = gameObject.transform.position;

		float deltaSpeed = GameManager.Instance.Speed;

		// Moves toward the player by Speed units per second of fixed step time.
		newLocal.z -= deltaSpeed * Time.fixedDeltaTime;

        InfinityObjectManager.Instance.positionOnEath(gameObject, newLocal.z, shift);
		
	}
	
	public void GetMe()
	{
        BoxCollider collider = gameObject.GetComponent<BoxCollider>();
        collider.enabled = false;

        Destroy(gameObject);
    }
}
