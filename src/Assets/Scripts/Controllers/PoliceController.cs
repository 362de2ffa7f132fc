/*
 * Drives a pursuing police vehicle across the nine-rail grid that RailsManager defines, working
 * entirely inside FixedUpdate once policeEnabled is set and the game is playing. After a
 * two-second warm-up it runs the base movement and moves shiftZDelta toward 2 while overtaking, or
 * back to 0 while reverting. Every 0.1 s it raycasts ahead to step aside from cargo, buildings or
 * the player. When the way stays clear it starts an overtake, and once that finishes it steers
 * toward the taxi's line. The overtake flags, delay counters and shiftZDelta are shared state that
 * ReplayAppearance resets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PoliceController : MovementScript
{
    public static PoliceController Instance;

    /// <summary>
    /// Grows by 0.1 for each raycast check that hits the player and is never reduced on other
    /// checks, so the dodge fires on the seventh such hit, not after 0.7 s.
    /// </summary>
    private float timeFromLastTransformDelay;
    private float timeForLastRaycastDelay;
    /// <summary>
    /// Covers the Player, Cargo, Buldings and PoliceBuildings layers for every forward and side
    /// raycast.
    /// </summary>
    private LayerMask layerMask;
    private PoliceCollider policeCollider;
    
    /// <summary>
    /// Counts clear checks in 0.1 steps before an overtake may start.
    /// </summary>
    private float ovetakingDelay;

    public float lateArriveDelay;

    private float pushDelay;


    //true - police is goin to overtake
    //false - catch up the player
    private bool overtakingState;
    //becomes true - if cop arrive player's position
    //behomes false - if cop beginds to "catch up" player state
    private bool overtakingFinishState;
    private bool revertOvertakingState;
    /// <summary>
    /// Set for 2.5 s when the vehicle starts its run from the spawn depth, then cleared by
    /// StartUnCollidebleTimer.
    /// </summary>
    public bool isIUnClollideble;

    private const float SHIFT_Z = 0.8f;
    protected override float ShiftZ
    {
        get
        {
            // Ranges from -0.1 when not overtaking to 1.9 at the end of an overtake, since
            // shiftZDelta is held between 0 and 2.
            return  -0.1f + shiftZDelta;
        }
    }
    
    private float shiftZDelta;

    public GameObject  jetLeft;
    public GameObject  jetRight;

    public GameObject particleLeft;
    public GameObject particleRight;

    public bool policeEnabled =false;

    public bool PoliceEnabled
    {
        // Disabling resets position and overtake state and stops the siren. lateArriveDelay is
        // zeroed last, which overrides the -3 that ReplayAppearance sets, so the next run waits
        // the full 2 s.
        set
        {
            policeEnabled =value;
            if(!policeEnabled)
            {
                ReplayAppearance();
                AudioController.Instance.stopPolice();
            }
            lateArriveDelay =0f;
        }
    }

    void Awake () 
    {
        Instance = this;
        policeCollider = GetComponent<PoliceCollider>();
        layerMask = LayerMask.GetMask("Player", "Cargo", "Buldings", "PoliceBuildings" );
    }

    /// <summary>
    /// Does not touch lateArriveDelay, so the warm-up continues from whatever value the setter or
    /// ReplayAppearance left.
    /// </summary>
    public void callThePolice()
    {
        AudioController.Instance.playPolice();
        policeEnabled = true;
    }

    public override void FixedUpdate()
    {
        if(!GameManager.Instance.IsPlaying) return;
        if (!policeEnabled)
        {
            return;
        }
        // Warm-up: from 0, with a 0.02 s fixed step, 100 steps pass before movement begins.
        if(lateArriveDelay >= 2)
        {
            // if we come near the house - stop! 
            if(transform.position.z == -3)
            {
                if( detectNearHouse() )
                {
                    lateArriveDelay = 0;
                    return;
                }
                isIUnClollideble = true;
                StartCoroutine(StartUnCollidebleTimer());
            }

            base.FixedUpdate();
            // Each step adds 0.05, so an overtake from 0 reaches the 1.9 threshold after about 38
            // steps. It is then clamped to 2 and the jets are swapped for the particle effects.
            if(shiftZDelta >= 1.9f && overtakingState)        
            {
                shiftZDelta = 2f;
                
                if( jetLeft.activeSelf ) jetLeft.SetActive(false);
                if( jetRight.activeSelf ) jetRight.SetActive(false);
                if( !particleLeft.activeSelf ) particleLeft.SetActive(true);
                if( !particleRight.activeSelf ) particleRight.SetActive(true);
                
                overtakingFinishState = true;
                overtakingState = false;
            }
            // Clearing both flags here is what makes the vehicle idle again, so a new overtake can
            // start.
            if (shiftZDelta <= 0 && revertOvertakingState)
            {
                shiftZDelta = 0;
                
                revertOvertakingState = false;
                overtakingFinishState = false;
            }

            if(overtakingState)
                shiftZDelta += 0.05f;
            else if(revertOvertakingState)
                shiftZDelta -= 0.05f;
        }
        else
        {
            lateArriveDelay += Time.fixedDeltaTime;
            return;
        }
        // Everything below runs at most once per 0.1 s of fixed time. The inner counters add 0.1
        // per check as an approximation of seconds.
        if(timeForLastRaycastDelay >= 0.1)
        {
            bool bagelFlag = false;
            // bagelFlag stops a new overtake from starting on this same check.
            if(checkInBagelOnWay()) 
            {
                revertOvertakingState = true;
                bagelFlag = true;
            }

            timeForLastRaycastDelay = 0;  
            int railId = RailsManager.Instance.getRailsId(transform.position);  
            // -1 means the vehicle sits between rails, mid-move. The timer is already reset, so
            // the next attempt comes 0.1 s later.
            if(railId == -1) return;   
            RaycastHit hit;
            Vector3 raycastStartPosition = transform.position;
        // The ray starts one unit ahead of the vehicle.
        raycastStartPosition.z+= 1;
            if (Physics.Raycast (raycastStartPosition, Vector3.forward, out hit, 8f, layerMask.value))
            {
                // -1 means no lane change this check.
                int railsToShift = -1;
                
                if(hit.collider.gameObject.layer != LayerMask.NameToLayer("Player"))
                {                    
                    if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Cargo"))
                    {
                        Debug.ClearDeveloperConsole();
                        int[] adjoiningLines = RailsManager.Instance.getAdjoiningLines(railId);   
                        // Only neighbours that pass checkDirection with the player ignored are
                        // candidates. If none pass, the vehicle stays put.
                        List<int> variantsToGoAway = getGoAwayLine (adjoiningLines, railId);
                        if(variantsToGoAway.Count > 0)
                        {
                            railsToShift = variantsToGoAway[Random.Range(0, variantsToGoAway.Count)]; 
                        }
                    }
                    else if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Buldings") || hit.collider.gameObject.layer == LayerMask.NameToLayer("PoliceBuildings"))
                    {
                        Debug.ClearDeveloperConsole();
                        string buildingName = hit.collider.transform.parent.name;
                        PassabilityMatrix pm;
                        // A building whose parent name has no passability matrix causes no move.
                        if( InfinityObjectManager.Instance.passabilityMatrixList.TryGetValue(buildingName, out pm) )
                        {
                            int[] freeHoles = pm.toFreeHolesArrays();
                            int[] adjoiningLines = RailsManager.Instance.getAdjoiningLines(railId);    
                            List<int> freeAdjoiningLines = compareArrays(freeHoles, adjoiningLines);
                            if( freeAdjoiningLines.Count == 0 ) 
                            { 
                                // No free hole sits next to this rail, so it steps to a neighbour
                                // that borders one. Example: rail 0 with neighbours {1, 3} and
                                // free holes {2} gives 1, because 2 borders 1.
                                railsToShift = getNearestToFreeLine(railId, freeHoles, adjoiningLines);
                            }
                            else
                            {
                                railsToShift = freeAdjoiningLines[Random.Range(0, freeAdjoiningLines.Count)];  
                            }
                        }
                    }
                }
                
                if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Player") )
                {
                    timeFromLastTransformDelay += 0.1f;
                    if(timeFromLastTransformDelay >= 0.7f)
                    {
                        Debug.ClearDeveloperConsole();
                        timeFromLastTransformDelay = 0;
                        int[] adjoiningLines = RailsManager.Instance.getAdjoiningLines(railId);   
                        List<int> variantsToGoAway = getGoAwayLine (adjoiningLines, railId); 
                        if(variantsToGoAway.Count > 0)
                        {
                            railsToShift = variantsToGoAway[Random.Range(0, variantsToGoAway.Count)];    
                            
                        }
                    }
                }
                
                // The target rail is turned into a direction string before changeSlot is called.
                if(railsToShift > -1)
                {
                    string direction = RailsManager.Instance.getAdjoiningDirection(railId, railsToShift);
                    changeSlot(direction, false, false);
                }
            }
            // no cargo on the way - get closer to Player
            else
            {
                // Overtaking starts only from the idle state, and only if no marker building was
                // found on this check.
                if(!overtakingState && !overtakingFinishState && !revertOvertakingState && !bagelFlag)
                {
                    if(ovetakingDelay >= 0.6f)
                    {
                        // A longer 12-unit ray must also be clear before the jets are switched on.
                        // The counter resets whether or not the overtake starts.
                        if(!Physics.Raycast (raycastStartPosition, Vector3.forward, out hit, 12f, layerMask.value))
                        {
                            overtakingState = true;
                            if( !jetLeft.activeSelf ) jetLeft.SetActive(true);
                            if( !jetRight.activeSelf ) jetRight.SetActive(true);
                            if( particleLeft.activeSelf ) particleLeft.SetActive(false);
                            if( particleRight.activeSelf ) particleRight.SetActive(false);
                        }
                        ovetakingDelay = 0;
                    }
                    else
                    {
                        ovetakingDelay += 0.1f;
                    }
                }
                // vehicle is on CJ's line
                else if(overtakingFinishState)
                {
                    // After an overtake, the vehicle moves one rail toward the taxi roughly once a
                    // second, about every eleven checks. It moves only if the target lane is
                    // clear, with the player ignored.
                    int taxiRail =  TaxiController.Instance.currentLine;
                    if(taxiRail == -1)
                    {
                        return;
                    }
                    if(pushDelay > 1f)
                    {
                        pushDelay = 0;
                        string targetDirection =  RailsManager.Instance.getDirectionForPoint(railId, taxiRail);
                        if(targetDirection != "nowhere")
                        {
                            int targetRail = RailsManager.Instance.getLineByDirection(railId, targetDirection);
                            if(  checkDirection(targetRail, railId, "Player")   ) {
                                changeSlot(targetDirection, false, false);
                            }  
                        }
                    }
                    else
                    {
                        pushDelay += 0.1f;
                    }
                }
            }
        }
        else
        {
            timeForLastRaycastDelay += Time.fixedDeltaTime;
        }
    }
    
    public void hide()
    {
         policeCollider.hide();
    }
    
    public void show()
    {
         policeCollider.show();
    }

    IEnumerator StartUnCollidebleTimer()
    {
         yield return new WaitForSeconds(2.5f);
         isIUnClollideble = false;
    }
    
    /// <summary>
    /// Returns the subset of adjoiningLines that checkDirection reports as free, keeping their
    /// order. The result may be empty.
    /// </summary>
    private List<int> getGoAwayLine(int[] adjoiningLines, int currentLine)
    {
        List<int> output = new List<int>();
        
        foreach(int i in adjoiningLines)
        {
            if(checkDirection(i, currentLine, "Player")) 
                output.Add(i);
        }

        return output;
    }
    
    /// <summary>
    /// Runs two tests with the given layer removed from the mask: XOR clears its bit, since the
    /// layer is already in layerMask. The first is an 8-unit forward ray from the target rail's
    /// point at z 0. The second is a 3-unit sideways ray from the vehicle toward that rail. Either
    /// hit makes the rail not free.
    /// </summary>
    private bool checkDirection(int lineId, int currentLine, string ignoreLayer = "") {
        int target = layerMask.value;
        if(ignoreLayer != string.Empty) target = layerMask.value ^ (1 << LayerMask.NameToLayer(ignoreLayer));

        bool isFree = true;
        RaycastHit hit;
        Vector3 raycastStartPositionForward = RailsManager.Instance.getCargoPosition(Vector3.zero, lineId);
        
        if (Physics.Raycast (raycastStartPositionForward, Vector3.forward, out hit, 8f, target))  isFree = false;
        
        // Проверяем боковое направление
        string direction = RailsManager.Instance.getAdjoiningDirection(currentLine, lineId);
        Vector3 dir = Vector3.forward;
        // Any direction that is not left, right or top is treated as bottom, and "top" maps to
        // world up because rails 0 to 2 are the highest row.
        if(direction == "left") dir = Vector3.left;
        else if(direction  == "right") dir = Vector3.right;
        else if(direction  == "top") dir = Vector3.up;
        else dir = Vector3.down;
        Vector3 raycastStartPosition = transform.position;
        
        if (Physics.Raycast (raycastStartPosition, dir, out hit, 3f, target))  isFree = false;

        return isFree;
      
    }
    
    /// <summary>
    /// Builds the intersection in arr1's order. Duplicate values produce repeated entries, and an
    /// empty input gives an empty list.
    /// </summary>
    private List<int> compareArrays(int[] arr1, int[] arr2)
    {
        List<int> output = new List<int>();
        
        foreach(int i in arr1)
        {
            foreach(int z in arr2)
            {
                if(i == z)
                {
                    output.Add(i);
                }
            }
        }

        return output;
    }
    
    /// <summary>
    /// Returns the first neighbour, in adjoiningLines order, whose own neighbours include a free
    /// hole, or -1 if there is none. Rails 6 to 8 have no listed neighbours and never match.
    /// </summary>
    private int getNearestToFreeLine(int currentLine, int[] freeHoles, int[] adjoiningLines)
    {
        
        foreach(int i in adjoiningLines)
        {
            int[] currentAdjoiningLines = RailsManager.Instance.getAdjoiningLines(i);
            foreach(int k in currentAdjoiningLines)
            {
                if(searchInArray(k, freeHoles))
                    return i;
            }
        }
        
        return -1;
    }
    
    private bool searchInArray(int searchItem, int[] array)
    {
        foreach(int i in array)
        {
            if(i == searchItem)
                return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Restores the spawn pose at z -3 and a -3 warm-up. Starting at -3 means 5 s pass before
    /// moving, unless the PoliceEnabled setter then zeroes it.
    /// </summary>
    public override void ReplayAppearance()
    {
         base.ReplayAppearance();
        shiftZDelta = 0;
        
        overtakingState = false;
        overtakingFinishState = false;
        revertOvertakingState = false;
        lateArriveDelay = -3f;
        transform.position = new Vector3(0,1.4f, -3);
        transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// Looks only at the first four children of the buildings container and reports true if one has
    /// one of the three preset names.
    /// </summary>
    private bool checkInBagelOnWay()
    {
        int counter = 0;
        GameObject buldings = InfinityObjectManager.Instance.buildings;
        foreach (Transform child in buldings.transform) {
            if(counter >= 4) return false;
            
            if( child.name == "preset12(Clone)" ||  child.name == "preset7(Clone)" || child.name == "preset14(Clone)")
            {
                return true;
            }
            counter++;
        }
        return false;
    }
    
    /// <summary>
    /// Checks at most the first three buildings; it breaks once counter passes 2. Each child is
    /// expected to carry an InfiniteObject.
    /// </summary>
    private bool detectNearHouse()
    {
        int counter = 0;
        GameObject buldings = InfinityObjectManager.Instance.buildings;
        for(int i = 0; i < buldings.transform.childCount; i++) {
            if(counter > 2) break;
            GameObject building = buldings.transform.GetChild(i).gameObject;
            InfiniteObject infiniteObject = building.GetComponent<InfiniteObject>();
            if( !infiniteObject.passability.isCentralHolesFree())
            {
                return true;
            }
            counter++;
        }
        return false;
    }
}
