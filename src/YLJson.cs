using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Empty component with no behaviour yet; attaching it changes nothing at runtime.
/// </summary>
public class YLJson : MonoBehaviour {


    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
