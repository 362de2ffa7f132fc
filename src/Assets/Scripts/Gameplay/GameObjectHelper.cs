/*
 * Static helpers that walk a transform's hierarchy. One switches every MeshRenderer on and under a
 * transform, one merges the world-space renderer bounds of direct children into one box, and one
 * does a depth-first search for the first BoxCollider.
 */
using UnityEngine;

public class GameObjectHelper
{
    /// <summary>
    /// Recurses only into children that have children of their own, which is enough for every
    /// descendant's renderer to end up at value.
    /// </summary>
    public static void recursiveVisible(Transform tr, bool value)
    {
        MeshRenderer mesh = tr.GetComponent<MeshRenderer>();

        if (mesh)
        {
            mesh.enabled = value;
        }

        foreach (Transform child in tr)
        {
            mesh = child.GetComponent<MeshRenderer>();

            if (mesh)
            {
                mesh.enabled = value;
            }

            if (child.childCount > 0)
            {
                recursiveVisible(child, value);
            }
        }
    }

    /// <summary>
    /// Starts from a zero-size box at the world origin, so the result always contains the origin.
    /// Only direct children that have a renderer are counted, not the transform itself or deeper
    /// descendants.
    /// </summary>
    public static Bounds calculateBounds(Transform transform)
    {
        Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);

        foreach (Transform tr in transform)
        {
            if (tr.renderer != null)
            {
                Bounds localSpaceBounds = tr.renderer.bounds;
                bounds.Encapsulate(localSpaceBounds);
            }
        }

        return bounds;
    }

    /// <summary>
    /// Pre-order search: the transform's own collider wins, otherwise the first child subtree that
    /// yields one. Returns null when none is found.
    /// </summary>
    public static BoxCollider findBoxCollider(Transform building)
    {
        BoxCollider collider = building.gameObject.GetComponent<BoxCollider>();

        if ( collider == null )
        {
            foreach (Transform build in building)
            {
                collider = findBoxCollider(build);
                if ( collider != null )
                {
                    break;
                }
            }
        }

        return collider;
    }
}
