using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadPlayer : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        Debug.Log("加在");
        StartCoroutine(Load());
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    IEnumerator Load()
    {
        // After a 3-second delay, the player prefab named "<zhongzu>_Player" is loaded from
        // Resources. This spawner then removes itself.
        yield return new WaitForSeconds(3);
        Instantiate(Resources.Load(ClientControl.playerInfo.zhongzu + "_Player"));
        Destroy(gameObject);
    }
}
