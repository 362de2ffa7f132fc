/*
 * Nitro pickup that scrolls toward the player along the curved track on each physics step while
 * playing, without being rotated. When collected, it shows its detonator effect and then removes
 * itself, staying where it was taken.
 */
using UnityEngine;
using System.Collections;

public class NitroObject : MonoBehaviour
{
    public Vector3 shift;
    public GameObject detonator;
    public GameObject nitroObject;

    private bool stopMoving;
        
    void FixedUpdate()
    {
        if (!GameManager.Instance.IsPlaying || stopMoving)
        {
            return;
        }

        Vector3 newLocal = gameObject.transform.position;

        // двигаем по Z
        float speed = GameManager.Instance.Speed;
        newLocal.z -= speed * Time.fixedDeltaTime;

        InfinityObjectManager.Instance.positionOnEath(gameObject, newLocal.z, shift, false);       
    }

    /// <summary>
    /// Disables the collider first so the pickup cannot be collected twice. stopMoving then keeps
    /// FixedUpdate from moving it again.
    /// </summary>
    public void GetMe()
    {
        BoxCollider collider = gameObject.GetComponent<BoxCollider> ();
        collider.enabled = false;

        if (detonator != null && nitroObject != null)
        {
            detonator.SetActive(true);

            DestroyOnInvisible destroyOnInvisible = nitroObject.GetComponent<DestroyOnInvisible>();
            if ( destroyOnInvisible != null )
            {
                destroyOnInvisible.freeze = true;
            }

            Destroy(nitroObject);

            StartCoroutine(destroyBang());
        }
        else
        {            
            // Without both a detonator and a visual object, the parent object is destroyed
            // instead.
            Destroy(transform.parent.gameObject);
        }

        stopMoving = true;
    }

    private IEnumerator destroyBang()
    {
        // Waits 0.3 s for the effect, then removes the detonator and this object if the detonator
        // still exists.
        yield return new WaitForSeconds(0.3f);

        if (detonator)
        {
            Destroy(detonator.gameObject);
            Destroy(gameObject);
        }
    }
}
