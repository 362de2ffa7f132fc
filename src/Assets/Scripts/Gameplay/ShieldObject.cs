/*
 * Shield pickup that spins and scrolls toward the player along the curved track on each physics
 * step while playing. When collected, it shows its detonator effect and removes itself after a
 * delay.
 */
using UnityEngine;
using System.Collections;

public class ShieldObject : MonoBehaviour
{
    public Vector3 shift;

    public GameObject detonator;
    public GameObject shieldObject;

    public float rotationSpeed = 7f;

    void Start()
    {
        // Random starting yaw between 0 and 200 degrees, so shields do not all face the same way.
        float random = Random.Range(0f, 200f);
        transform.Rotate(new Vector3(0, random, 0));
    }

    void FixedUpdate()
    {
        if (!GameManager.Instance.IsPlaying)
        {
            return;
        }

        // Turns rotationSpeed degrees per physics step, so the spin rate follows the fixed
        // timestep.
        transform.Rotate(new Vector3(0, rotationSpeed, 0));

        float newLocalZ = gameObject.transform.position.z;

        // двигаем по Z
        float speed = GameManager.Instance.Speed;
        newLocalZ -= speed * Time.fixedDeltaTime;

        InfinityObjectManager.Instance.positionOnEath(gameObject, newLocalZ, shift, false);
    }

    /// <summary>
    /// Disables the collider so the shield is collected once. Nothing stops its motion here, so it
    /// keeps scrolling during the 1.3 s before removal.
    /// </summary>
    public void GetMe()
    {
        BoxCollider collider = gameObject.GetComponent<BoxCollider>();
        collider.enabled = false;

        if (detonator != null && shieldObject != null)
        {
            detonator.SetActive(true);

            DestroyOnInvisible destroyOnInvisible = shieldObject.GetComponent<DestroyOnInvisible>();
            if (destroyOnInvisible != null)
            {
                destroyOnInvisible.freeze = true;
            }

            Destroy(shieldObject);

            StartCoroutine(destroyBang());
        }
        else
        {
            // Without both a detonator and a visual object, the parent object is destroyed
            // instead.
            Destroy(transform.parent.gameObject);
        }
    }

    private IEnumerator destroyBang()
    {
        yield return new WaitForSeconds(1.3f);

        if (detonator)
        {
            Destroy(detonator.gameObject);
            Destroy(gameObject);
        }
    }
}
