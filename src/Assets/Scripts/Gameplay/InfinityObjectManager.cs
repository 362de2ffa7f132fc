/*
 * Runs the endless track as a scene singleton. It chains buildings along z, scatters coins and
 * pickups on their free lanes, and bends every position onto a curve through positionOnEath, which
 * moving objects also call on each physics step. Awake caches prefab bounds and lane matrices by
 * clone name before Start lays down the first MAX_DISTANCE buildings; each later building comes
 * through removeFromList and is appended after lastObject. Update advances the shared distance and
 * score in GameManager while playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfinityObjectManager : MonoBehaviour
{
	/// <summary>
	/// The latest Awake overwrites it, so with two managers only the last one is reachable.
	/// </summary>
	public static InfinityObjectManager Instance; //ссылка на самого себя

    /// <summary>
    /// Максимальное расстояние между зданиями
    /// </summary>
    public float GAP;

    /// <summary>
    /// Number of buildings created by createStartObjects.
    /// </summary>
    public int MAX_DISTANCE = 30;

    /// <summary>
    /// Radii of the vertical and horizontal arcs used by getCoordinate and the angle helpers. z
    /// positions must stay within plus or minus the radius, or the square root and arccosine return
    /// NaN.
    /// </summary>
    public float radiusVertical = 150f;
    public float radiusHorizontal = 150f;

    public GameObject[] presetsArray; // здания
    public GameObject[] presetsArray2; // раскиданные здания
    public GameObject buildings; // родитель зданий
    public GameObject planes; // родитель декораций самолётов
    public GameObject goods; // родитель для всякой мути в игре,которую можно схватить
    public GameObject cargoSpawner; // родитель для груза
    public GameObject bgPlane; // фон

    public GameObject coinPrefab;
    public GameObject keyPrefab;
    public GameObject magicBoxPrefab;
    public GameObject shieldPrefab;
    public GameObject nitroPrefab;
    public GameObject magnetPrefab;
    public GameObject dailyBonusPrefab;

    /// <summary>
    /// Spacing along z between consecutive coins in a row.
    /// </summary>
    public float moneySpace = 1f;

    /// <summary>
    /// Score earned but not yet added to GameManager; it is flushed once it reaches 1.
    /// </summary>
    private float tempScore;

    /// <summary>
    /// Set on quit and cleared on level load; while it is true, removeFromList spawns nothing.
    /// </summary>
    public bool destroyState;

    /// <summary>
    /// Keyed by prefab name plus "(Clone)", so lookups by instance name hit.
    /// </summary>
    public Dictionary<string, Bounds> boundsList = new Dictionary<string, Bounds>();
    /// <summary>
    /// Collider bounds keyed by instance name, filled the first time each building name is spawned.
    /// </summary>
    public Dictionary<string, Bounds> colliderBoundsList = new Dictionary<string, Bounds>();
    /// <summary>
    /// Lane matrices, filled for presetsArray2 only, keyed the same way as boundsList.
    /// </summary>
    public Dictionary<string, PassabilityMatrix> passabilityMatrixList = new Dictionary<string, PassabilityMatrix>();

    /// <summary>
    /// ссылка на последний появившийся уровень
    /// </summary>    
    private GameObject lastObject;

    /// <summary>
    /// Distance of the last spawn of each pickup kind. The starting values set when each kind first
    /// becomes possible: the magic box needs distance minus -200 above 3500, so distance above
    /// 3300. Shield, nitro and magnet each need distance above 500, the daily bonus above 1200 and
    /// the key above 30.
    /// </summary>
    private float lastCosmicBox = -200f;
    private float lastShield = -150f;
    private float lastNitro = -150f;
    private float lastMagnet = -200f;
    private float lastDailyBonus;
    private float lastKey;

    void Awake()
    {
        // помещаем себя в компонент
        Instance = this;

        // Bounds must be cached before Start spawns anything, because addNextBuilding looks them
        // up by name.
        fillBoundsDictionnary(presetsArray);

        fillBoundsDictionnary(presetsArray2);
        // Only the second preset set gets passability entries here.
        fillPassabilityMatrix(presetsArray2);
    }

    void Start()
    {
        // создаём стартовые объекты
        createStartObjects();
    }

    void OnLevelWasLoaded()
    {
        // Clears the quit flag so spawning resumes in the newly loaded level.
        destroyState = false;
    }

	void Update()
    {
        if (GameManager.Instance.IsPlaying)
        {
            // суммарное пройденное кол-во метров
            GameManager.Instance.distance += GameManager.Instance.Speed * Time.deltaTime;

            // начисляем очки
            float score = GameManager.Instance.Speed * Time.deltaTime * GameManager.Instance.CurrentScoreCoefficient;

            tempScore += score;

            // Worked case: Speed 20, deltaTime 0.02 and coefficient 1 give 0.4 per frame. After
            // three frames tempScore is 1.2, which is added to the score and reported as one
            // collect_score action, then reset to 0.
            if (tempScore >= 1)
            {
                GameManager.Instance.currentFloatScore += tempScore;
                StatisticsManager.Instance.includeAction("collect_score", string.Empty, tempScore, false);

                tempScore = 0;
            }
        }
    }

    void OnApplicationQuit()
    {
        destroyState = true;
    }

    void OnDisable()
    {
        GameManager.Instance.save();
    }

    /// <summary>
    /// Fill map with bounds info from building prefabs
    /// </summary>
    private void fillBoundsDictionnary(GameObject[] items)
    {
        foreach (GameObject go in items)
        {
            string key = go.name + "(Clone)";

            // A duplicate name keeps the first prefab's bounds and only logs a warning.
            if (!boundsList.ContainsKey(key))
            {
                boundsList.Add(go.name + "(Clone)", GameObjectHelper.calculateBounds(go.transform));
            }
            else
            {
                Debug.LogWarning("There are building with same name in bounds list " + go.name);
            }
        }
    }

    private void fillColliderBounds(GameObject item)
    {
        // Measured once per instance name, from the first clone, right after Instantiate and
        // before positionOnEath moves and rotates it. Only size.z is read later, in
        // getCurrentBuildingBounds.
        if (!colliderBoundsList.ContainsKey(item.name))
        {
            BoxCollider collider = GameObjectHelper.findBoxCollider(item.transform);

            // Buildings with no BoxCollider anywhere in their hierarchy get no entry.
            if (collider != null)
            {
                Bounds bounds = collider.bounds;
                colliderBoundsList.Add(item.name, bounds);
            }
        }
    }

    private void fillPassabilityMatrix(GameObject[] items)
    {
        foreach (GameObject go in items)
        {
            // Dictionary.Add throws on a repeated name, and every prefab in the array must carry
            // an InfiniteObject component.
            passabilityMatrixList.Add(go.name + "(Clone)", go.GetComponent<InfiniteObject>().passability);
        }
    }

    /// <summary>
    /// Show/Hide all buildings
    /// </summary>
    public bool Visible
    {
        // Toggles renderers only, not the objects, so scripts and physics keep running. The
        // background plane's own renderer is switched without recursion.
        set
        {
            if (buildings)
            {
                GameObjectHelper.recursiveVisible(buildings.transform, value);
            }
            if ( goods )
            {
                GameObjectHelper.recursiveVisible(goods.transform, value);
            }
            if ( planes )
            {
                GameObjectHelper.recursiveVisible(planes.transform, value);
            }
            if ( cargoSpawner )
            {
                GameObjectHelper.recursiveVisible(cargoSpawner.transform, value);
            } 
            if ( bgPlane )
            {
                MeshRenderer mesh = bgPlane.GetComponent<MeshRenderer>();
                if ( mesh )
                {
                    mesh.enabled = value;
                }
            }
        }
    }

    /// <summary>
    /// skip building on distance
    /// </summary>
    public void skipOneBuilding()
    {
        // Moves every building and good back along z by the depth found for the building under the
        // ship, and asks CargoSpawner to move by the same amount. As a result, the whole track
        // shifts forward relative to the ship by that distance.
        float distance = getCurrentBuildingBounds();
        foreach (Transform building in buildings.transform)
        {
            Vector3 pos = building.position;
            pos.z -= distance;
            building.position = pos;
        }

        foreach (Transform good in goods.transform)
        {
            Vector3 pos = good.position;
            pos.z -= distance;
            good.position = pos;
        }

        CargoSpawner.Instance.moveAll(distance);
    }

    public float getCurrentBuildingBounds()
    {
        Bounds bounds;
        // The ship's z is both the probe point and the fallback return value.
        float distance = TaxiController.Instance.ShipZ;

        foreach (Transform building in buildings.transform)
        {
            if (!boundsList.TryGetValue(building.name, out bounds))
            {
                bounds = GameObjectHelper.calculateBounds(building.transform);
            }

            // Treats each building as spanning its center z plus or minus half its depth; for
            // example, center 50 with depth 20 covers 40 to 60 inclusive.
            if (building.position.z - (bounds.size.z / 2) <= distance &&
                building.position.z + (bounds.size.z / 2) >= distance)
            {
                Bounds colliderBounds;
                // Returns the collider depth rather than the renderer depth. Without a cached
                // collider entry, it returns the ship's z instead.
                if (colliderBoundsList.TryGetValue(building.name, out colliderBounds))
                {
                    return colliderBounds.size.z;
                }
                else
                {
                    return distance;
                }

            }
        }

        // No building spans the ship, so the method falls back to the ship's z.
        return distance;
    }

    /// <summary>
    /// create initial buildings
    /// </summary>
    private void createStartObjects()
    {
        // With no presets nothing spawns, which also keeps getGOByType from indexing an empty
        // array.
        if (presetsArray.Length == 0)
        {
            return;
        }

        for (int i = 0; i < MAX_DISTANCE; i++)
        {
            // The first three buildings are fixed presets chosen by name and the rest are random.
            // An unknown name makes getGOByName return null, and addNextBuilding then logs an
            // error and adds nothing.
            if ( i == 0 )
            {
                addNextBuilding("preset2");
            }
            else if (i == 1)
            {
                addNextBuilding("preset10");
            }
            else if (i == 2)
            {
                addNextBuilding("preset4");
            }
            else
            {
                addNextBuilding();
            }
        }
    }

    public void removeFromList()
    {
        // Checked so that no building is spawned once quitting has started.
        if (destroyState)
        {
            return;
        }

        addNextBuilding();
    }

    /// <summary>
    /// Destroy go by type
    /// </summary>
    public void removeGoodsByType(string typeId)
    {
        foreach (Transform good in goods.transform)
        {
            // Matches the object's name exactly. Unity defers Destroy to the end of the frame, so
            // the children stay in place while this loop runs.
            if (good.name == typeId)
            {
                Destroy(good.gameObject);
            }
        }
    }

    /// <summary>
    /// Instantiate next building
    /// </summary>
    private GameObject addNextBuilding(string buildingName = "")
    {
        float currentDistance = 0f; // дистанция на которую нужно сдвинуть объект
        // Counted on every call, including calls that later fail to find a prefab.
        GameManager.Instance.totalBuildingsLeft++;

        Bounds bounds;
        // With no previous building, currentDistance starts at 0, so the first building's front
        // edge sits at z 0.
        if (lastObject)
        {
            // добавляем по вертикали
            currentDistance = lastObject.transform.position.z;

            if (!boundsList.TryGetValue(lastObject.name, out bounds))
            {
                bounds = GameObjectHelper.calculateBounds(lastObject.transform);
            }

            // New center = previous center + previous half depth + GAP + new half depth. For
            // example, a previous building at 40 with depth 20, GAP 5 and a new depth of 10 gives
            // 40 + 10 + 5 + 5 = 60.
            currentDistance += bounds.size.z / 2;

            currentDistance += GAP;
        }

        // для создания уровней последовательно
        GameObject go;
        if (buildingName == string.Empty)
        {            
            go = getNextBuildingGO();
        }
        else
        {
            go = getGOByName(buildingName);
        }

        if ( go == null )
        {
            Debug.LogError("Error while getting next building, maybe there are no buildings in this building type");
            return null;
        }

        // Spawned at the buildings parent's position with the manager's rotation, then moved and
        // rotated onto the curve by positionOnEath.
        GameObject newBuilding = Instantiate(go, buildings.transform.position, transform.rotation) as GameObject;

        fillColliderBounds(newBuilding);

        // Set before the lookups below, so from here on lastObject is the new building, and the
        // next call chains from it.
        lastObject = newBuilding;

        // полное значение высоты здания
        if (!boundsList.TryGetValue(newBuilding.name, out bounds))
        {
            bounds = GameObjectHelper.calculateBounds(newBuilding.transform);
        }

        currentDistance += bounds.size.z / 2;

        // The prefab's own position is used as the offset on the curve and stored in shift, so
        // InfiniteObject keeps the same offset while scrolling.
        positionOnEath(newBuilding, currentDistance, go.transform.position);
        newBuilding.GetComponent<InfiniteObject>().shift = go.transform.position;

        // назначаем детей и чистим родителей
        newBuilding.transform.parent = buildings.transform;

        // While the counter is below 4, only the building is added, with no coins or pickups.
        if (GameManager.Instance.totalBuildingsLeft < 4)
        {
            return go;
        }

        // вешаем бонусы
        InfiniteObject infiniteObject = newBuilding.GetComponent<InfiniteObject>();

        if (!boundsList.TryGetValue(lastObject.name, out bounds))
        {
            bounds = GameObjectHelper.calculateBounds(lastObject.transform);
        }

        float startPoint = 0; // value between 0 and 0.3
        float endPoint;
        bool firstPackage = false;

        // Coin rows appear with probability 1 minus chanceToSkip: 90% while nitro is active, 28%
        // otherwise.
        float chanceToSkip = GameManager.Instance.nitroCurrentTime > 0 ? 0.10f : 0.72f;

        if (Random.value > chanceToSkip)
        {
            // Each item claims a free lane in the building's passability matrix, so later items on
            // this building use other lanes. A result of -1 means no lane is left; the method then
            // ends and skips every later item.
            int randomLine = infiniteObject.passability.getRandomFreePosition();
            if (randomLine == -1)
            {
                return go;
            }
            infiniteObject.passability.setTrue(randomLine);

            startPoint = Random.Range(0f, 0.3f);
            endPoint = Random.Range(0.7f, 1f);

            // The row runs from the building's front edge plus startPoint of its depth to endPoint
            // of its depth. For example, center 100, depth 20, startPoint 0.1 and endPoint 0.8
            // give 92 to 106, so with moneySpace 1 there are coins at 92 through 105, which is 14
            // coins.
            float first = currentDistance - (bounds.size.z / 2) + (bounds.size.z * startPoint);
            float end = currentDistance - (bounds.size.z / 2) + (bounds.size.z * endPoint);

            for ( float i = first; i < end; i += moneySpace )
            {
                GameObject coinObject = Instantiate(coinPrefab) as GameObject;
                CoinScript coin = coinObject.GetComponent<CoinScript>();
                coin.line = randomLine;

                // Coins pass their prefab shift as the base offset for the lane, while the single
                // pickups below pass Vector3.zero.
                Vector3 shift = RailsManager.Instance.getCoinsPosition ( coin.shift, randomLine  );
                coin.shift = shift;

                positionOnEath(coinObject, i, shift, false);

                coinObject.transform.SetParent(goods.transform);
            }
       
            firstPackage = true;
        }

        // A second row only follows a first row. It reuses the first row's startPoint with its own
        // endPoint and appears on 40% of such buildings.
        if (firstPackage && Random.value > 0.6f )
        {
            int randomLine = infiniteObject.passability.getRandomFreePosition();

            if (randomLine == -1)
            {
                return go;
            }
            infiniteObject.passability.setTrue(randomLine);

            endPoint = Random.Range(0.7f, 1f);

            float first = currentDistance - (bounds.size.z / 2) + (bounds.size.z * startPoint);
            float end = currentDistance - (bounds.size.z / 2) + (bounds.size.z * endPoint);

            for (float i = first; i < end; i += moneySpace)
            {
                GameObject coinObject = Instantiate(coinPrefab) as GameObject;
                CoinScript coin = coinObject.GetComponent<CoinScript>();
                coin.line = randomLine;

                Vector3 shift = RailsManager.Instance.getCoinsPosition( coin.shift, randomLine );
                coin.shift = shift;

                positionOnEath(coinObject, i, shift, false);

                coinObject.transform.SetParent(goods.transform);
            }
        }        

        // A third row works the same way and appears on 30% of buildings that got a first row.
        if (firstPackage && Random.value > 0.7f) // создаём третью часть монет
        {
            int randomLine = infiniteObject.passability.getRandomFreePosition();
            if (randomLine == -1)
            {
                return go;
            }
            infiniteObject.passability.setTrue(randomLine);

            endPoint = Random.Range(0.7f, 1f);

            float first = currentDistance - (bounds.size.z / 2) + (bounds.size.z * startPoint);
            float end = currentDistance - (bounds.size.z / 2) + (bounds.size.z * endPoint);

            for (float i = first; i < end; i += moneySpace)
            {
                GameObject coinObject = Instantiate(coinPrefab) as GameObject;
                CoinScript coin = coinObject.GetComponent<CoinScript>();
                coin.line = randomLine;

                Vector3 shift = RailsManager.Instance.getCoinsPosition( coin.shift, randomLine );
                coin.shift = shift;

                positionOnEath(coinObject, i, shift, false);

                coinObject.transform.SetParent(goods.transform);
            }
        }        
        
        // Single pickups go one unit before the building's center. Each is gated by a chance, a
        // minimum run distance since the last one of its kind, and sometimes game state: keys need
        // IsIBurning, nitro needs no active nitro, and the daily bonus needs DailyBonusEnabled.
        if (Random.value > 0.92f && TaxiController.Instance.IsIBurning && GameManager.Instance.distance - lastKey > 30)
        {
            int randomLine = infiniteObject.passability.getRandomFreePosition();
            if (randomLine == -1)
            {
                return go;
            }
            infiniteObject.passability.setTrue(randomLine);

            GameObject keyObject = Instantiate(keyPrefab) as GameObject;
            KeyScript key = keyObject.GetComponent<KeyScript>();            

            Vector3 shift = RailsManager.Instance.getCoinsPosition( Vector3.zero, randomLine );
            key.shift = shift;

            positionOnEath(keyObject, currentDistance - 1f, shift, false);

            keyObject.transform.SetParent(goods.transform);

            // Records the run distance, which restarts the cooldown for this kind.
            lastKey = GameManager.Instance.distance;
        }

        if ( Random.value > 0.94f && GameManager.Instance.distance - lastNitro > 650 && GameManager.Instance.nitroCurrentTime == 0)
        {
            int randomLine = infiniteObject.passability.getRandomFreePosition();
            if (randomLine == -1)
            {
                return go;
            }
            infiniteObject.passability.setTrue(randomLine);

            GameObject nitroObject = Instantiate(nitroPrefab) as GameObject;
            NitroObject nitro = nitroObject.GetComponent<NitroObject>();

            Vector3 shift = RailsManager.Instance.getCoinsPosition( Vector3.zero, randomLine );
            nitro.shift = shift;

            positionOnEath(nitroObject, currentDistance - 1f, shift, false);

            nitroObject.transform.SetParent(goods.transform);

            lastNitro = GameManager.Instance.distance;
        }

        if (Random.value > 0.94f && GameManager.Instance.distance - lastShield > 650)
        {
            int randomLine = infiniteObject.passability.getRandomFreePosition();

            if (randomLine == -1)
            {
                return go;
            }

            infiniteObject.passability.setTrue(randomLine);

            GameObject shieldObject = Instantiate(shieldPrefab) as GameObject;
            ShieldObject shield = shieldObject.GetComponent<ShieldObject>();

            Vector3 shift = RailsManager.Instance.getCoinsPosition( Vector3.zero, randomLine );
            shield.shift = shift;

            positionOnEath(shieldObject, currentDistance - 1f, shift, false);

            shieldObject.transform.SetParent(goods.transform);

            lastShield = GameManager.Instance.distance;
        }

        if (Random.value > 0.97f && GameManager.Instance.distance - lastMagnet > 700 )
        {
            int randomLine = infiniteObject.passability.getRandomFreePosition();
            if (randomLine == -1)
            {
                return go;
            }
            infiniteObject.passability.setTrue(randomLine);

            GameObject magnetObject = Instantiate(magnetPrefab) as GameObject;
            MagnetObject magnet = magnetObject.GetComponent<MagnetObject>();

            Vector3 shift = RailsManager.Instance.getCoinsPosition( Vector3.zero, randomLine );
            magnet.shift = shift;

            positionOnEath(magnetObject, currentDistance - 1f, shift, false);

            magnetObject.transform.SetParent(goods.transform);

            lastMagnet = GameManager.Instance.distance;
        }

        if (Random.value > 0.97f && GameManager.Instance.distance - lastDailyBonus > 1200 && GameManager.Instance.DailyBonusEnabled() )
        {
            int randomLine = infiniteObject.passability.getRandomFreePosition();
            if (randomLine == -1)
            {
                return go;
            }
            infiniteObject.passability.setTrue(randomLine);

            GameObject dailyBonusGO = Instantiate(dailyBonusPrefab) as GameObject;
            DailyObject dailyObject = dailyBonusGO.GetComponent<DailyObject>();

            Vector3 shift = RailsManager.Instance.getCoinsPosition(Vector3.zero, randomLine);
            dailyObject.shift = shift;

            positionOnEath(dailyBonusGO, currentDistance - 1f, shift, false);

            dailyBonusGO.transform.SetParent(goods.transform);

            lastDailyBonus = GameManager.Instance.distance;
        }

        if (Random.value > 0.975f && GameManager.Instance.distance - lastCosmicBox > 3500)
        {
            int randomLine = infiniteObject.passability.getRandomFreePosition();
            if (randomLine == -1)
            {
                return go;
            }
            infiniteObject.passability.setTrue(randomLine);

            GameObject magicBoxObject = Instantiate(magicBoxPrefab) as GameObject;
            MagicBoxObject magicBox = magicBoxObject.GetComponent<MagicBoxObject>();

            Vector3 shift = RailsManager.Instance.getCoinsPosition(Vector3.zero, randomLine);
            magicBox.shift = shift;

            positionOnEath(magicBoxObject, currentDistance - 1f, shift, false);
            magicBoxObject.transform.SetParent(goods.transform);

            lastCosmicBox = GameManager.Instance.distance;
        }

        return go;
    }

    private GameObject getNextBuildingGO()
    {
        int buildType;

        // Parsed as (previous is type 2) or tutorial, and either case forces type 1, so random
        // picks never put two type-2 buildings in a row. Otherwise the split is 82% type 1 and 18%
        // type 2.
        if (lastObject != null && lastObject.GetComponent<InfiniteObject>().buildType == 2 || GameManager.Instance.tutorialState)
        {
            buildType = 1;
        }
        else if (Random.value < 0.82f) // 0.82
        {
            buildType = 1;
        }
        else
        {
            buildType = 2;
        }

        return getGOByType(buildType);
    }

    private GameObject getGOByType(int buildType)
    {
        GameObject go;
        int randomValue;
        if (buildType == 1)
        {
            // Integer Random.Range excludes the upper bound, so every index is valid for a
            // non-empty array.
            randomValue = Random.Range(0, presetsArray.Length);
            go = presetsArray[randomValue];
        }
        else
        {
            randomValue = Random.Range(0, presetsArray2.Length);
            go = presetsArray2[randomValue];
        }

        return go;
    }

    /// <summary>
    /// Searches by exact prefab name, presetsArray first, and returns null when neither set has the
    /// name.
    /// </summary>
    private GameObject getGOByName(string goName)
    {
        foreach (GameObject go in presetsArray)
        {
            if (go.name == goName)
            {
                return go;
            }
        }

        foreach ( GameObject go in presetsArray2 )
        {
            if ( go.name == goName )
            {
                return go;
            }
        }

        return null;
    }

    /// <summary>
    /// Sets the position from the curve. When rotate is true, it pitches and yaws the object to
    /// follow the slope, building the new rotation only from zPosition.
    /// </summary>
    public void positionOnEath(GameObject instantiateObject, float zPosition,  Vector3 shiftVector, bool rotate = true)
    {
        instantiateObject.transform.position = getCoordinate(zPosition, shiftVector);

        if ( rotate )
        {
            float vertical = getAngle( zPosition, instantiateObject.transform.eulerAngles.x);
            float horizontal = getHorizontalAngle( zPosition, instantiateObject.transform.eulerAngles.y );
            instantiateObject.transform.rotation = Quaternion.Euler( vertical, horizontal, 0f);
        }
    }

    private Vector3 getCoordinate(float zPosition, Vector3 shiftVector)
    {
        // Drop from a circle of the given radius, sqrt(R² - z²) - R. With R 150 and z 90,
        // sqrt(14400) = 120, so y and x both shift by -30; at z 0 the offset is 0.
        float vertical = Mathf.Sqrt(radiusVertical*radiusVertical - zPosition*zPosition);
        float horizontal = Mathf.Sqrt(radiusHorizontal * radiusHorizontal - zPosition * zPosition);
        vertical -= radiusVertical;
        horizontal -= radiusHorizontal;

        shiftVector.y += vertical;
        // z is replaced outright, while the x and y drops are added to the given shift.
        shiftVector.z = zPosition;
        shiftVector.x += horizontal;
        return shiftVector;
    }

    private float getAngle(float zPosition, float oldValue)
    {
        // Pitch = 90° - acos(z/R) in degrees. For z 90 and R 150, acos 0.6 ≈ 53.13°, which gives
        // about 36.87°.
        float radians = Mathf.Acos(zPosition / radiusVertical);
        float angle = radians * 180 / Mathf.PI;
        angle = 90 - angle;
        return angle;
    }

    private float getHorizontalAngle(float zPosition, float oldValue)
    {
        float radians = Mathf.Acos(zPosition / radiusHorizontal);
        float horizontal = radians * 180 / Mathf.PI;
        horizontal = 90 - horizontal;
        // Same angle as the vertical case, then negated; z 90 with R 150 gives about -36.87°.
        horizontal *= -1;
        return horizontal;
    }

    public void removeNearestBillboards(GameObject cargo)
    {
        foreach (Transform building in buildings.transform)
        {
            // Clears billboards on buildings whose center lies less than 15 units ahead of or 6
            // units behind the cargo on z. Each such building needs an InfiniteObject component.
            if ( building.position.z < cargo.transform.position.z + 15f && 
                building.position.z > cargo.transform.position.z - 6f)
            {
                InfiniteObject infiniteObject = building.GetComponent<InfiniteObject>();
                infiniteObject.removeBillBoards();
            }
        }
    }
}
