/*
 * Sends a tagged request with the account name to the server when its button is pressed, after
 * spawning the short-lived AN object.
 */
using UnityEngine;

public class QD : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

    public void QianDao()
    {
        GameObject obj = Instantiate(Resources.Load("AN")) as GameObject;

        Destroy(obj, 3);

        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[签到]" + OnTimePlayer.zhanghao);
    }
}
