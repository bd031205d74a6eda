/*
 * Holds one dungeon's FBMsg and starts it from a button. Each load method sets
 * OnTimePlayer.fubenmoshi and ClientControl.gameType, copies dungeon data where needed, and ends
 * with LoadMessage.LoadChuZhengList. CZGuid.Load later reads fubenmoshi to choose between the
 * "Att" and "JL" scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FBGuid : MonoBehaviour {

    public FBMsg fb;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void LoadJL() {
        // OnTimePlayer.juntuan must be non-null here. When juntuanjushou is "1" only a prompt
        // appears, which differs for the 军团长 guanyuan. The 巨龙 setup runs only for other values,
        // and it copies no fb data.
        if (OnTimePlayer.juntuan.juntuanjushou == "1") {
            if (OnTimePlayer.guanyuan == "军团长") {
                TiShi.msg = "您开启了远古巨龙！";
            } else {
                TiShi.msg = "远古巨龙未开启，请联系军团长！";
            }
        } else {
            GameObject go = Instantiate(Resources.Load("AN")) as GameObject;
            Destroy(go, 3);
            ClientControl.gameType = "2";
            OnTimePlayer.fubenmoshi = "巨龙";
            GameObject.Find("GameControl").GetComponent<LoadMessage>().LoadChuZhengList();
        }
    }

    public void LoadGame0() {
        OnTimePlayer.fubenmoshi = "常规";
        ClientControl.gameType = "0";
        GameObject go = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(go, 3);
        // Each field is copied into the shared fbmsg, which later scenes read through
        // ClientControl.
        ClientControl.fbmsg.monster = fb.monster;
        ClientControl.fbmsg.boss = fb.boss;
        ClientControl.fbmsg._name = fb._name;
        ClientControl.fbmsg.jiangli = fb.jiangli;
        ClientControl.fbmsg.yincangjiangli = fb.yincangjiangli;
        ClientControl.fbmsg.jianglibaolv = fb.jianglibaolv;
        ClientControl.fbmsg.yincangjianglibaolv = fb.yincangjianglibaolv;
        Debug.Log(ClientControl.fbmsg.monster.hp);
        GameObject.Find("GameControl").GetComponent<LoadMessage>().LoadChuZhengList();
    }

    /// <summary>
    /// Same as LoadGame0 except that gameType is "1".
    /// </summary>
    public void LoadGame1() {
        OnTimePlayer.fubenmoshi = "常规";
        ClientControl.gameType = "1";
        GameObject go = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(go, 3);
        ClientControl.fbmsg.monster = fb.monster;
        ClientControl.fbmsg.boss = fb.boss;
        ClientControl.fbmsg._name = fb._name;
        ClientControl.fbmsg.jiangli = fb.jiangli;
        ClientControl.fbmsg.yincangjiangli = fb.yincangjiangli;
        ClientControl.fbmsg.jianglibaolv = fb.jianglibaolv;
        ClientControl.fbmsg.yincangjianglibaolv = fb.yincangjianglibaolv;
        Debug.Log(ClientControl.fbmsg.monster.hp);
        GameObject.Find("GameControl").GetComponent<LoadMessage>().LoadChuZhengList();
    }
}
