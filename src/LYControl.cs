/*
 * StartAtt runs a burst of 100 clones, one every 0.04 s, for about 4 s. Each clone copies a random
 * child at index 4 or above at that child's pose, is scaled 2.5 and is named XMQ so Boss and
 * JuLong take damage from it; it lives 3 s. The object destroys itself 1 s after the burst.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LYControl : MonoBehaviour
{

    public void StartAtt()
    {
        StartCoroutine(LoadLY());
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    private IEnumerator LoadLY()
    {
        for(int i = 0; i < 100; i++)
        {
            yield return new WaitForSeconds(0.04f);
            int childIndex = Random.RandomRange(4, transform.childCount);
            GameObject cloneobj = Instantiate(transform.GetChild(childIndex).gameObject, transform.GetChild(childIndex).position, transform.GetChild(childIndex).rotation);
            cloneobj.SetActive(true);
            cloneobj.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
            cloneobj.name = "XMQ";
            Destroy(cloneobj, 3);
        }

        Destroy(gameObject, 1);
    }
}
