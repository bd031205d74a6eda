/*
 * Handles one row of the join-application list, whose _name is set by JunTuanControl.LoadShenQing.
 * OK and No each remove the name from the local OnTimePlayer.juntuan.shenqing and redraw the list,
 * then send "[通过军团]" or "[忽略军团]" with the applicant and legion name. The message is sent even when
 * the name was no longer in the local list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JTSQGuid : MonoBehaviour {

    public string _name;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OK()
    {
        // Removing locally first lets the list redraw at once. LoadShenQing destroys this row
        // along with the others, but Destroy is deferred, so the send below still runs.
        if (OnTimePlayer.juntuan.shenqing.Contains(_name))
        {
            OnTimePlayer.juntuan.shenqing.Remove(_name);
            GameObject.Find("GameControl").GetComponent<JunTuanControl>().LoadShenQing();
        }
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[通过军团]" + _name + "|" + OnTimePlayer.juntuan.juntuanName);
    }
    public void No()
    {
        if (OnTimePlayer.juntuan.shenqing.Contains(_name))
        {
            OnTimePlayer.juntuan.shenqing.Remove(_name);
            GameObject.Find("GameControl").GetComponent<JunTuanControl>().LoadShenQing();
        }
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[忽略军团]" + _name + "|" + OnTimePlayer.juntuan.juntuanName);
    }
}
