using UnityEngine;

public class JianXianKan : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        // Renaming the object makes the boss trigger handlers treat it as the JuFeng skill. The
        // object lives for 5 seconds.
        gameObject.name = "JuFeng";
        Destroy(gameObject, 5);
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
