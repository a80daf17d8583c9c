/*
 * Recycles a fixed ring of city and physics blocks: each time a trigger fires, it shifts the
 * current block forward by offsetV3 and places traffic cars. Build runs BuildCity, BuildPhysics
 * and SpawnCars in that order. BuildPhysics must come first because it stores the Spawners that
 * SpawnCars uses. curIndexBlock then advances and wraps at cityBlock.Length, so physicsBlock needs
 * at least that many entries.
 */
using UnityEngine;

public class CityBuilder : MonoBehaviour {

    public Transform[] cityBlock;
    public Transform[] physicsBlock;

    public float offset;
    public Vector3 offsetV3;

    public int flowDensity;

    /// <summary>
    /// Index of the block to move next; it wraps to 0 after the last block.
    /// </summary>
    int curIndexBlock = 0;

    Spawners spawners;

    /// <summary>
    /// Read from the GameMode preference. In SpawnCars, modes 0 and 3 take left-line cars from the
    /// right pool, and modes 2 and 3 take right-line cars from the left pool.
    /// </summary>
    [HideInInspector]
    public int gameMode;

	// Use this for initialization
	void Start () 
    {
        if (PlayerPrefs.HasKey("GameMode"))
        {
            gameMode = PlayerPrefs.GetInt("GameMode");
        }
	}
	
    public void Build()
    {
        BuildCity();
        BuildPhysics();

        SpawnCars(flowDensity);

        curIndexBlock++;

        if(curIndexBlock == cityBlock.Length)
        {
            curIndexBlock = 0;
        }
    }

    void BuildCity()
    {
        Transform curBlock = cityBlock[curIndexBlock];
        curBlock.position+=offsetV3;
    }

    void BuildPhysics()
    {
        Transform curBlock = physicsBlock[curIndexBlock];
        curBlock.position+=offsetV3;
        // Re-arms this block's trigger so it can call Build again after it has been moved.
        curBlock.GetComponentInChildren<CityBuildCollider>().triggered = false;

        // Spawners come from the block before the moved one; for example, with 3 blocks and
        // curIndexBlock 0, they come from block 2.
        int prevBlockIndex = curIndexBlock-1;

        if(prevBlockIndex == -1)
        {
            prevBlockIndex = cityBlock.Length-1;
        }

        Transform oldBlock = physicsBlock[prevBlockIndex];
        spawners = oldBlock.GetComponentInChildren<Spawners>();
        spawners.ResetClearing();
    }

    void SpawnCars(int density)
    {
        // (0, 0, -100) marks "no position". A car is placed only when both a spawn point and a car
        // were found.
        Vector3 spawnPosition = new Vector3(0f, 0f, -100f);
        TrafficSpawner trafficSpawner = GameObject.Find("Traffic").GetComponent<TrafficSpawner>();
        Transform trafficCar = null;

        // The spawners are enabled only while the loop runs and are disabled again at the end.
        spawners.EnableSpawners(true);

        for(int i = 0; i < density; i++)
        {
            #region LEFT
            spawnPosition = new Vector3(0f, 0f, -100f);
            // An exception in either lookup leaves the marker or null in place, so that side is
            // skipped for this iteration.
            try
            {
                spawnPosition = spawners.GetRandomPosition(RoadLine.Left);
            }
            catch{}
            trafficCar = null;
            try
            {
                if(gameMode == 0 || gameMode == 3)
                {
                    trafficCar = trafficSpawner.GetTrafficCar(RoadLine.Right);
                }
                else
                {
                    trafficCar = trafficSpawner.GetTrafficCar(RoadLine.Left);
                }
            }
            catch{}

            if(trafficCar != null && spawnPosition != new Vector3(0f, 0f, -100f))
            {
                // Physics, the TrafficCar script and all box colliders are turned back on before
                // the car moves to the spawn point with its own offset and initial rotation.
                trafficCar.GetComponent<Rigidbody>().isKinematic = false;
                trafficCar.GetComponent<TrafficCar>().enabled = true;

                BoxCollider[] boxes = trafficCar.GetComponents<BoxCollider>();
                foreach(BoxCollider b in boxes)
                {
                    b.enabled = true;
                }

                trafficCar.position = spawnPosition + trafficCar.GetComponent<TrafficCar>().offset;
                trafficCar.rotation = trafficCar.GetComponent<TrafficCar>().initRotation;
            }
            #endregion

            #region RIGHT
            spawnPosition = new Vector3(0f, 0f, -100f);
            try
            {
                spawnPosition = spawners.GetRandomPosition(RoadLine.Right);
            }
            catch{}
            trafficCar = null;
            try
            {
                if(gameMode == 2 || gameMode == 3)
                {
                    trafficCar = trafficSpawner.GetTrafficCar(RoadLine.Left);
                }
                else
                {
                    trafficCar = trafficSpawner.GetTrafficCar(RoadLine.Right);
                }
            }
            catch{}

            if(trafficCar != null && spawnPosition != new Vector3(0f, 0f, -100f))
            {
                trafficCar.GetComponent<Rigidbody>().isKinematic = false;
                trafficCar.GetComponent<TrafficCar>().enabled = true;

                BoxCollider[] boxes = trafficCar.GetComponents<BoxCollider>();
                foreach(BoxCollider b in boxes)
                {
                    b.enabled = true;
                }

                trafficCar.position = spawnPosition + trafficCar.GetComponent<TrafficCar>().offset;
                trafficCar.rotation = trafficCar.GetComponent<TrafficCar>().initRotation;
            }
            #endregion

        }

        spawners.EnableSpawners(false);
    }
}
