using UnityEngine;

/// <summary>
/// Both methods are empty, so this component does nothing at runtime.
/// </summary>
public class huaBuScreen : MonoBehaviour {

    // Use this for initialization
    void Awake () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
