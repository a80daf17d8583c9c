/*
 * Asks CityBuilder to build once when the Player-tagged object enters this trigger. The triggered
 * flag blocks repeats until BuildPhysics clears it as the block is moved forward.
 */
using UnityEngine;

public class CityBuildCollider : MonoBehaviour {

    public bool triggered;

    CityBuilder cityBuilder;

	// Use this for initialization
	void Start () 
    {
        GameObject main = GameObject.FindGameObjectWithTag("MAIN");
        cityBuilder = main.GetComponent<CityBuilder>();   
	}

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player" && !triggered)
        {
            triggered = true;
            cityBuilder.Build();
        }
    }
}
