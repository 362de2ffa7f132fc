/*
 * Magic box pickup that moves toward the player and, when collected, increments
 * GameManager.currentBoxAmount. It then runs the same detonator-and-delayed-destroy sequence as
 * DailyObject. Unlike the other pickups it does not spin.
 */
using System.Collections;
using UnityEngine;

public class MagicBoxObject : MonoBehaviour
{
	public Vector3 shift;
	public GameObject detonator;
	public GameObject magicBoxObject;

    void FixedUpdate()
    {

        if (!GameManager.Instance.IsPlaying)
        {
            return;
        }

        float newLocalZ = gameObject.transform.position.z;
        float deltaSpeed = GameManager.Instance.Speed;
		
		newLocalZ = newLocalZ - deltaSpeed * Time.fixedDeltaTime;
		
		InfinityObjectManager.Instance.positionOnEath(gameObject, newLocalZ, shift);
    }

	public void GetMe()
	{

        // The count goes up before any destruction, so it rises on both branches below, including
        // the one that destroys the parent object.
        GameManager.Instance.currentBoxAmount++;

        BoxCollider collider = gameObject.GetComponent<BoxCollider>();
        collider.enabled = false;

        // The delayed path needs both the detonator and the visual child; without them the parent
        // object is removed at once.
        if (detonator != null && magicBoxObject != null)
        {
            detonator.SetActive(true);
            DestroyOnInvisible destroyOnInvisible = magicBoxObject.GetComponent<DestroyOnInvisible>();
            if (destroyOnInvisible != null)
            {
                destroyOnInvisible.freeze = true;
            }
            Destroy(magicBoxObject);
            StartCoroutine(destroyBang());
        }
        else
        {
            Destroy(transform.parent.gameObject);
        }
    }

    IEnumerator destroyBang()
    {
        // The 1.3-second wait keeps this object alive while the detonator is active; cleanup is
        // skipped if the detonator no longer exists.
        yield return new WaitForSeconds(1.3f);
        if (detonator)
        {
            Destroy(detonator.gameObject);
            Destroy(gameObject);
        }
    }
}
