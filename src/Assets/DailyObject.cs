/*
 * Spinning collectible that moves toward the player like the coins and plays a detonator effect
 * when collected. GetMe turns on the detonator, destroys the visual child, and starts destroyBang,
 * which removes the effect and this object 1.3 seconds later. If either reference is missing,
 * GetMe destroys the parent object at once instead.
 */
using System.Collections;
using UnityEngine;

public class DailyObject : MonoBehaviour
{
	public Vector3 shift;
	public GameObject detonator;
	public GameObject dailyObject;
    public float rotationSpeed = 7;

    void Start()
    {
        float random = UnityEngine.Random.Range(0f, 200f);
        dailyObject.transform.Rotate(new Vector3(0, random, 0));
    }

    void FixedUpdate()
    {
        if (!GameManager.Instance.IsPlaying)
        {
            return;
        }

     

        // GetMe destroys dailyObject while this object keeps moving, so the spin is skipped once
        // the visual is gone.
        if (dailyObject)
        {
            dailyObject.transform.Rotate(new Vector3(0, rotationSpeed, 0));
        }

        float newLocalZ = gameObject.transform.position.z;
		float deltaSpeed = GameManager.Instance.Speed;
		
		newLocalZ = newLocalZ - deltaSpeed * Time.fixedDeltaTime;

        InfinityObjectManager.Instance.positionOnEath(gameObject, newLocalZ, shift);
		
		
    }

	public void GetMe()
	{

        BoxCollider collider = gameObject.GetComponent<BoxCollider>();
        collider.enabled = false;


        // Both references must be present for the delayed-removal path; otherwise the whole parent
        // is removed immediately.
        if (detonator != null && dailyObject != null)
        {
            detonator.SetActive(true);
            DestroyOnInvisible destroyOnInvisible = dailyObject.GetComponent<DestroyOnInvisible>();
            if (destroyOnInvisible != null)
            {
                destroyOnInvisible.freeze = true;
            }
            Destroy(dailyObject);
            StartCoroutine(destroyBang()); 
        }
        else
        {
            Destroy(transform.parent.gameObject); 
        }


    }

    IEnumerator destroyBang()
    {
        // The detonator stays active for 1.3 seconds. If it is already gone by then, neither it
        // nor this object is destroyed here.
        yield return new WaitForSeconds(1.3f);
        if (detonator)
        {
            Destroy(detonator.gameObject);
            Destroy(gameObject);
        }
    }
}
