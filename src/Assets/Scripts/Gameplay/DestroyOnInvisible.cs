/*
 * Destroys an object and its linked objects once it is no longer rendered by any camera, or once
 * it passes behind z = -30, but only while the game is playing and the object is not frozen.
 * Building objects wait 0.2 seconds in a coroutine and notify InfinityObjectManager one time.
 * Other objects are destroyed at once.
 */
using UnityEngine;
using System.Collections;

public class DestroyOnInvisible : MonoBehaviour
{
    public GameObject[] gameObjects;
    public bool isBulding;
    public bool destroyMyself = true;
    [HideInInspector]
    public bool freeze;

    /// <summary>
    /// Set when the building's delayed destroy starts, so a later invisibility event cannot start
    /// it again or remove it from the list twice.
    /// </summary>
    private bool coroutineCalled;

    void OnBecameInvisible()
    {
        if (!GameManager.Instance.IsPlaying || freeze)
        {
            return;
        }

        if (isBulding)
        {
            if (!coroutineCalled)
            {
                StartCoroutine(DestroyCoroutine());
                coroutineCalled = true;

                InfinityObjectManager.Instance.removeFromList();
            }
        }
        else
        {
            destroyMethod();    
        }
    }

    private IEnumerator DestroyCoroutine()
    {
        yield return new WaitForSeconds(0.2f);

        destroyMethod();
    }

    private void destroyMethod()
    {
        if (destroyMyself)
        {
            Destroy(gameObject);
        }

        foreach (GameObject go in gameObjects)
        {
            Destroy(go);
        }
    }

    void Update()
    {
        if (transform.position.z < -30)
        {
            Debug.Log("deleted by distance: " + name + " freeze" + freeze + " is playing " + GameManager.Instance.IsPlaying + " destroyMyself " + destroyMyself);
            // Clearing freeze means objects past this distance are destroyed even if they were
            // frozen, as long as the game is playing.
            freeze = false;
            OnBecameInvisible();
        }
    }
}
