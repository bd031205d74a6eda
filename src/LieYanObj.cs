using UnityEngine;

public class LieYanObj : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        // The object moves along its local down axis at 25 units per second.
        transform.Translate(Vector3.up * Time.deltaTime *-25);
	}
}
