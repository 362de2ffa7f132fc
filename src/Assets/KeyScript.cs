/*
 * Collectible key that moves toward the player on each fixed step. On GetMe it turns off its
 * collider, destroys itself and asks InfinityObjectManager to remove goods matching its object
 * name.
 */
using UnityEngine;

public class KeyScript : MonoBehaviour
{
    public Vector3 shift;

    void Start()
    {

    }

    void FixedUpdate()
    {
        if (!GameManager.Instance.IsPlaying)
        {
            return;
        }

            Vector3 newLocal;

		    newLocal = gameObject.transform.position;
		
		    float deltaSpeed = GameManager.Instance.Speed;
		
		    newLocal.z -= deltaSpeed * Time.fixedDeltaTime;

     	InfinityObjectManager.Instance.positionOnEath(gameObject, newLocal.z, shift);

		
		
    }

	public void GetMe()
	{

		BoxCollider collider = gameObject.GetComponent<BoxCollider>();
		collider.enabled = false;

		Destroy(gameObject);
		// Destroy is deferred to the end of the frame, so gameObject.name can still be read here.
		InfinityObjectManager.Instance.removeGoodsByType(gameObject.name);
    }
}
