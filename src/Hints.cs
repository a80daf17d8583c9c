/*
 * At start, hides every child, collects them in hints, then activates one child picked at random
 * by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hints : MonoBehaviour
{
    public List<Transform> hints = new List<Transform>();

    void Start()
    {
        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(false);
            hints.Add(t);
        }
        
        ShowHint();
    }

    void ShowHint()
    {
        hints[Random.Range(0, hints.Count)].gameObject.SetActive(true);
    }
}
