using UnityEngine;

/// <summary>
/// Tracks whether the parent monster is on screen so its health bar is shown only then.
/// </summary>
public class MonsterVisibility : MonoBehaviour {
    public Monster mon;
	// Use this for initialization
	void Start () {
        // Assumes this object sits directly under a Monster; otherwise the visibility callbacks
        // throw.
        mon = transform.parent.GetComponent<Monster>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnBecameVisible()
    {
        mon.canshowHP = true;
    }
    private void OnBecameInvisible()
    {
        mon.canshowHP = false;
    }
}
