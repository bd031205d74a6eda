using UnityEngine;

public class GameGift : MonoBehaviour {
    public static string giftName;
    public static string fbGift;

	// Use this for initialization
	void Start () {
        // Both values are cleared whenever a GameGift starts, dropping any left from earlier.
        giftName = string.Empty;
        fbGift = string.Empty;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
