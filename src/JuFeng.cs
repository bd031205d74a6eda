/*
 * Moves this object forward along its local axis at 5 units per second. It halts while overlapping
 * a "Monster"-tagged collider and destroys itself 4 seconds after Start.
 */
using UnityEngine;

public class JuFeng : MonoBehaviour {
    
    public bool move;

	// Use this for initialization
	void Start () {
        move = true;
        transform.name = "JuFeng";
        Destroy(gameObject,4);

    }
	
	// Update is called once per frame
	void Update () {
		if (move)
        {
            transform.Translate(Vector3.forward * Time.deltaTime * 5);
        }
	}

    void OnTriggerStay(Collider other)
    {
        // If two monsters overlap and one leaves, OnTriggerExit sets move to true. The next
        // OnTriggerStay from the remaining monster stops it again.
        if (other.tag== "Monster")
        {
            move = false;
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.tag == "Monster")
        {
            move = true;
        }
    }

}
