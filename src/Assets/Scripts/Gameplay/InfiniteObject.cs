/*
 * Component on each spawned building that slides it toward the player on every physics step while
 * playing. It re-places the building on the manager's curve using its stored shift, and it serves
 * the building's bounds and clears its billboards.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfiniteObject : MonoBehaviour
{
    public float id = 1;
    public int buildType = 1;

    public PassabilityMatrix passability;

    public List<GameObject> attachedBillboards;

    public Vector3 shift;

    void FixedUpdate()
    {
        if (GameManager.Instance.IsPlaying)
        {
            // Moves back by Speed times the fixed timestep; for example, Speed 20 with 0.02 s
            // steps lowers z by 0.4 per step.
            InfinityObjectManager.Instance.positionOnEath(gameObject, transform.position.z - GameManager.Instance.Speed * Time.fixedDeltaTime, shift);
        }
    }

    public Bounds getBounds()
    {
        Dictionary<string, Bounds> list = InfinityObjectManager.Instance.boundsList;
        Bounds bounds;

        // Cached bounds are keyed by prefab name plus "(Clone)", the name Instantiate gives
        // copies. Any other name falls back to measuring the children.
        if (!list.TryGetValue(transform.name, out bounds))
        {
            bounds = GameObjectHelper.calculateBounds(transform);
        }        

        return bounds;
    }

    public void removeBillBoards()
    {
        // Loops over an array copy, so changes to attachedBillboards made during missileDestroyMe
        // calls cannot disturb the iteration.
        GameObject[] gos =  attachedBillboards.ToArray();
        foreach ( GameObject go in gos )
        {
            if ( go != null )
            {
                BillboardScript billboardScript = go.GetComponent<BillboardScript> ();
                if ( billboardScript )
                {
                    billboardScript.missileDestroyMe ( true );
                }
            }
        }
    }
}
