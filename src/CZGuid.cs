/*
 * Shows one YaoLing on a card and, when it is picked, copies its stats into
 * ClientControl.playerInfo and loads a battle scene. Start fills the card's image, star text and
 * zhongzu text. Load then spawns the "AN" prefab for three seconds, writes yaolingStar and six
 * numeric stats, and picks the scene from OnTimePlayer.fubenmoshi.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CZGuid : MonoBehaviour {

    public YaoLing yaoling;
    // Use this for initialization
    void Start() {
        // Leaves the card as it is when no yaoling is assigned or its zhongzu is empty or null.
        if (yaoling == null || yaoling.zhongzu == string.Empty || yaoling.zhongzu == null)
            return;
        // The sprite is looked up by zhongzu plus "Image". The card expects an Image on child 0's
        // first child and Text components on children 1 and 2.
        transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(yaoling.zhongzu + "Image");
        // xing is parsed as a float, cast to int, then divided by 100 as an integer, so "350"
        // gives the label 3星(350).
        transform.GetChild(1).GetComponent<Text>().text = ((int)float.Parse(yaoling.xing) / 100).ToString() + "星(" + yaoling.xing + ")";
        transform.GetChild(2).GetComponent<Text>().text = yaoling.zhongzu;
    }

    void Update() {

    }

    public void Load() {
        GameObject go = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(go, 3);
        Debug.Log(((int)float.Parse(yaoling.xing) / 100).ToString() + "星(" + yaoling.xing + ")");
        ClientControl.yaolingStar = yaoling.zhongzu + " " + ((int)float.Parse(yaoling.xing) / 100).ToString() + "星(" + yaoling.xing + ")";
        ClientControl.playerInfo.zhongzu = yaoling.zhongzu;
        // int.Parse throws on a non-numeric stat, and the fields set before it keep their new
        // values.
        ClientControl.playerInfo.hp = int.Parse(yaoling.shengming);
        ClientControl.playerInfo.gongJi = int.Parse(yaoling.gongji);
        ClientControl.playerInfo.fangYu = int.Parse(yaoling.fangyu);
        ClientControl.playerInfo.baoJi = int.Parse(yaoling.baoji);
        ClientControl.playerInfo.baoShang = int.Parse(yaoling.baoshang);
        ClientControl.playerInfo.yiSu = int.Parse(yaoling.yisu);
        // Only "常规" and "巨龙" load a scene; with any other mode the stats are set and the scene
        // stays.
        if (OnTimePlayer.fubenmoshi == "常规") {
            SceneManager.LoadScene("Att");
        } else if (OnTimePlayer.fubenmoshi == "巨龙") {
            SceneManager.LoadScene("JL");
        }
    }
}
