/*
 * Hands out spawn positions for traffic on the left and right sides. Start sorts each side's
 * active child SpawnPoints into group 0 or 1 by their part. GetRandomPosition picks a random point
 * from the side's current group and accepts it only if it is clear and unused. It then marks the
 * point used and switches that side to the other group, so successful spawns alternate between
 * groups. A failed pick returns (0, 0, -100), which callers must treat as no position.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spawners : MonoBehaviour {
    public List<Transform> leftSideSpawnPoints0 = new List<Transform>(); //Spawners 0
    public List<Transform> rightSideSpawnPoints0 = new List<Transform>();
    public List<Transform> leftSideSpawnPoints1 = new List<Transform>(); //Spawners 1
    public List<Transform> rightSideSpawnPoints1 = new List<Transform>();

    private List<Transform> leftSideSpawnPoints;
    private List<Transform> rightSideSpawnPoints;
    public Transform leftSide;
    public Transform rightSide;

    #region UNITY

    void Start() {
        // Inactive children are skipped, and a part outside 0 and 1 leaves the point in neither
        // group.
        foreach (Transform child in leftSide) {
            if (child.gameObject.activeSelf) {
                SpawnPoint spawnPoint = child.gameObject.GetComponent<SpawnPoint>();
                if (spawnPoint.part == 0) {
                    leftSideSpawnPoints0.Add(child);
                } else if (spawnPoint.part == 1) {
                    leftSideSpawnPoints1.Add(child);
                }
            }
        }

        foreach (Transform child in rightSide) {
            if (child.gameObject.activeSelf) {
                SpawnPoint spawnPoint = child.gameObject.GetComponent<SpawnPoint>();
                if (spawnPoint.part == 0) {
                    rightSideSpawnPoints0.Add(child);
                } else if (spawnPoint.part == 1) {
                    rightSideSpawnPoints1.Add(child);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Get a random position from a list of positions
    /// </summary>
    public Vector3 GetRandomPosition(RoadLine roadLine) {
        Vector3 pos = new Vector3(0, 0, -100);

        if (roadLine == RoadLine.Left) {
            // The first call on each side starts with group 0.
            if (leftSideSpawnPoints == null) {
                leftSideSpawnPoints = leftSideSpawnPoints0;
            }

            // At most two random tries are made; if both land on a blocked or used point, the
            // sentinel is returned.
            pos = GetLeftSideSpawnPointPos();

            if (pos == new Vector3(0, 0, -100)) {
                pos = GetLeftSideSpawnPointPos();
            }

        } else if (roadLine == RoadLine.Right) {
            if (rightSideSpawnPoints == null) {
                rightSideSpawnPoints = rightSideSpawnPoints0;
            }

            pos = GetRightSideSpawnPointPos();

            if (pos == new Vector3(0, 0, -100)) {
                pos = GetRightSideSpawnPointPos();
            }

        }

        return pos;
    }

    private Vector3 GetLeftSideSpawnPointPos() {
        Vector3 pos = new Vector3(0, 0, -100);

        // Random.Range with ints excludes the upper bound, so the index is always in range; an
        // empty group makes this throw.
        Transform t = leftSideSpawnPoints[Random.Range(0, leftSideSpawnPoints.Count)];
        SpawnPoint spawnPoint = t.GetComponent<SpawnPoint>();

        if (spawnPoint.clear && !spawnPoint.used) {
            pos = t.position;
            spawnPoint.used = true;

            // Groups are switched only on success, so a failed try leaves the next pick in the
            // same group.
            if (leftSideSpawnPoints == leftSideSpawnPoints1) {
                leftSideSpawnPoints = leftSideSpawnPoints0;
            } else if (leftSideSpawnPoints == leftSideSpawnPoints0) {
                leftSideSpawnPoints = leftSideSpawnPoints1;
            }
        }

        return pos;
    }

    private Vector3 GetRightSideSpawnPointPos() {
        Vector3 pos = new Vector3(0, 0, -100);

        Transform t = rightSideSpawnPoints[Random.Range(0, rightSideSpawnPoints.Count)];
        SpawnPoint spawnPoint = t.GetComponent<SpawnPoint>();

        if (spawnPoint.clear && !spawnPoint.used) {
            pos = t.position;
            spawnPoint.used = true;

            if (rightSideSpawnPoints == rightSideSpawnPoints1) {
                rightSideSpawnPoints = rightSideSpawnPoints0;
            } else if (rightSideSpawnPoints == rightSideSpawnPoints0) {
                rightSideSpawnPoints = rightSideSpawnPoints1;
            }
        }

        return pos;
    }

    /// <summary>
    /// Resets clear and used on all spawn points
    /// </summary>
    public void ResetClearing() {
        // Resets every point in both groups on both sides; the current group choice is kept.
        foreach (Transform pos in leftSideSpawnPoints0) {
            pos.GetComponent<SpawnPoint>().ResetClear();
        }

        foreach (Transform pos in leftSideSpawnPoints1) {
            pos.GetComponent<SpawnPoint>().ResetClear();
        }

        foreach (Transform pos in rightSideSpawnPoints0) {
            pos.GetComponent<SpawnPoint>().ResetClear();
        }

        foreach (Transform pos in rightSideSpawnPoints1) {
            pos.GetComponent<SpawnPoint>().ResetClear();
        }
    }

    public void EnableSpawners(bool enable) {
        // Every child is toggled, inactive ones included, so each child needs a BoxCollider.
        foreach (Transform trans in leftSide) {
            trans.GetComponent<BoxCollider>().enabled = enable;
        }

        foreach (Transform trans in rightSide) {
            trans.GetComponent<BoxCollider>().enabled = enable;
        }
    }
}
