using UnityEngine;

public class Type0 : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        // This object stays only when ClientControl.gameType is "0".
        if (ClientControl.gameType != "0") Destroy(gameObject);
	}

	/// <summary>
    /// 功能：
    /// 1.活体启用
    /// 2.假人消失
    /// </summary>
	void Update () {
	    // Removes itself once every child is gone. Otherwise the first child is activated each
	    // frame while "Player" exists.
	    if (transform.childCount == 0)
	    {
	        Destroy(gameObject);
	    }
	    else
	    {
            if (GameObject.Find("Player"))
                transform.GetChild(0).gameObject.SetActive(true);
	    }
	}
}
