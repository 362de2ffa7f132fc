/*
 * Switches a ship's visual effects: it shows or hides the projector, and it swaps the normal
 * engine fire for nitro fire. activateNitro hides both normal fire objects and shows both nitro
 * ones. disActivateNitro does the reverse. Each effect is checked before use, so any field left
 * unassigned is skipped.
 */
using UnityEngine;

public class ShipInstance : MonoBehaviour
{
    public GameObject shildAnimated;

    public ParticleSystem  fireLeft;
    public ParticleSystem fireRight;
    public ParticleSystem nitroFireLeft;
    public ParticleSystem nitroFireRight;

    public Projector projector;

    public void showProjectror()
    {
        // Unity's object truth test is false when the field is unassigned or the object has been
        // destroyed, so the method does nothing in that case.
        if ( projector )
        {
            projector.gameObject.SetActive(true);
        }
    }

    public void hideProjector()
    {
        if ( projector )
        {
            projector.gameObject.SetActive(false);
        }
    }

    public void activateNitro()
    {
        if (fireLeft)
        {
            fireLeft.gameObject.SetActive(false);
        }

        if (fireRight)
        {
            fireRight.gameObject.SetActive(false);
        }

        if (nitroFireLeft)
        {
            nitroFireLeft.gameObject.SetActive(true);
        }

        if (nitroFireRight)
        {
            nitroFireRight.gameObject.SetActive(true);
        }
    }

    public void disActivateNitro()
    {
        if (fireLeft)
        {
            fireLeft.gameObject.SetActive(true);
        }

        if (fireRight)
        {
            fireRight.gameObject.SetActive(true);
        }

        if (nitroFireLeft)
        {
            nitroFireLeft.gameObject.SetActive(false);
        }

        if (nitroFireRight)
        {
            nitroFireRight.gameObject.SetActive(false);
        }
    }
}
