/*
 * Coin pickup that moves toward the player on every physics step and, while a magnet is active,
 * drifts its sideways offset toward the taxi. FixedUpdate lowers z by GameManager.Speed per
 * second, may update shift, and passes both to InfinityObjectManager.positionOnEath. GetMe adds
 * one coin, turns off the collider and destroys the object. Movement stops whenever the game is
 * not playing or stopMoving is set.
 */
using System;
using UnityEngine;

public class CoinScript : MonoBehaviour
{
    public Vector3 shift;
    public GameObject detonator;
    public GameObject coinObject;
    /// <summary>
    /// When true, FixedUpdate returns early, so both the spin and the scrolling stop.
    /// </summary>
    public bool stopMoving = false;
    public int line;

    /// <summary>
    /// Degrees added around the Y axis on each fixed step.
    /// </summary>
    float rotationSpeed = 7;

    void Start()
    {
        // A random starting yaw between 0 and 200 degrees stops neighbouring coins from spinning
        // in step.
        float random = UnityEngine.Random.Range(0f, 200f);
        coinObject.transform.Rotate(new Vector3(0, random, 0));
    }

    void FixedUpdate()
    {

        if (!GameManager.Instance.IsPlaying || this.stopMoving)
        {
            return;
        }

        coinObject.transform.Rotate(new Vector3(0, rotationSpeed, 0));

        float newLocalZ = gameObject.transform.position.z;
        float deltaSpeed = GameManager.Instance.Speed;

        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this matches the pickups
        // that use fixedDeltaTime.
        newLocalZ = newLocalZ - deltaSpeed * Time.deltaTime;

        if (GameManager.Instance.magnetCurrentTime > 0)
        {
            // The pull only applies while z is in (0.5, 5]; outside that band the shift stays as
            // it is.
            if(newLocalZ <= 5 && newLocalZ > 0.5)
            {
                Vector3 taxiPosition = TaxiController.Instance.transform.position;
                float speedDelta = GameManager.Instance.Speed * 0.008f;

                float newShiftX = taxiPosition.x - this.shift.x;
                float newShiftY = taxiPosition.y - this.shift.y;

                float coef = 1;
                // coef doubles the pull when either signed gap is greater than 1.5.
                if (newShiftX > 1.5 || newShiftY > 1.5)
                {
                    coef = 2;
                }

                // The step is the gap times Speed*0.008*coef. Example: Speed 100 gives 0.8; an x
                // gap of 2 sets coef to 2, so the step is 3.2. The clamp below cuts it to 2, and
                // the coin lands on the taxi's x.
                newShiftX *= speedDelta * coef;
                newShiftY *= speedDelta * coef;

                if(Mathf.Abs(newShiftX) > Mathf.Abs(taxiPosition.x - this.shift.x))
                {
                    newShiftX = taxiPosition.x - this.shift.x;
                }

                if (Mathf.Abs(newShiftY) > Mathf.Abs(taxiPosition.y - this.shift.y))
                {
                    newShiftY = taxiPosition.y - this.shift.y;
                }

                this.shift.x += newShiftX; 
                this.shift.y += newShiftY; 
            }
        }
       
        InfinityObjectManager.Instance.positionOnEath(gameObject, newLocalZ, shift);
    }
    
    public void GetMe()
    {
       

        GameManager.Instance.CurrentMoney += 1;

        // Destroy only takes effect at the end of the frame, so turning off the collider first
        // stops further trigger hits before then.
        BoxCollider collider = gameObject.GetComponent<BoxCollider>();
        collider.enabled = false;
        

        Destroy(gameObject);
        
    }
}
