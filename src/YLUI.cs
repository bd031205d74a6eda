/*
 * Fills one creature card from a YaoLing and drives its pick controls for a selection that YLXJ
 * keeps in static fields. Start writes the stats into the first child's labels once, and Update
 * re-checks the card against YLXJ.zhu every frame. Add stores the creature in zhu if that is
 * empty, otherwise in fu, and mirrors the card onto the matching slot UI. The other public methods
 * pass the creature to controllers on the GameControl object.
 */
using UnityEngine;
using UnityEngine.UI;

public class YLUI : MonoBehaviour {

    public int count = 0;
    public YaoLing yaoling = null;
    public GameObject zhutiziBtn = null;
    public Image bianyi = null;
    void Start () {
        // Returns before any parsing when there is no creature or its zhongzu is empty or null, so
        // the card keeps its prefab contents.
        if (yaoling == null || yaoling.zhongzu == string.Empty || yaoling.zhongzu == null) {
            return;
        }
        transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite= Resources.Load<Sprite>(yaoling.zhongzu+"Image");
        // The float xing is truncated to int and then integer-divided by 100. For example, "350.5"
        // becomes 350 and then 3, giving 星级：3星(350.5). A non-numeric xing makes float.Parse throw.
        transform.GetChild(0).GetChild(1).GetComponent<Text>().text= "星级：" + ((int)(float.Parse(yaoling.xing)) / 100)+"星("+yaoling.xing+")";
        transform.GetChild(0).GetChild(2).GetComponent<Text>().text = "种族：" + yaoling.zhongzu;
        transform.GetChild(0).GetChild(3).GetComponent<Text>().text = "生命：" + yaoling.shengming;
        transform.GetChild(0).GetChild(4).GetComponent<Text>().text = "攻击：" + yaoling.gongji;
        transform.GetChild(0).GetChild(5).GetComponent<Text>().text = "防御：" + yaoling.fangyu;
        transform.GetChild(0).GetChild(6).GetComponent<Text>().text = "暴击："+yaoling.baoji;
        transform.GetChild(0).GetChild(7).GetComponent<Text>().text = "暴伤：" + yaoling.baoshang;
        // Displays yisu plus 20, so a stored "5" shows as 25, and yisu must parse as an int.
        transform.GetChild(0).GetChild(8).GetComponent<Text>().text = "移速：" + (int.Parse(yaoling.yisu)+20);
        transform.GetChild(0).GetChild(9).GetComponent<Text>().text = (count+1)+"";
        if (yaoling.zhongzu== "猪蹄子") {
            zhutiziBtn.SetActive(true);
        }
        if (yaoling.zhongzu.Contains("变异")) {
            bianyi.color=new Color(0.95f,0/255f,255/255f);
        }
    }
	
	// Update is called once per frame
	void Update () {
        // Child 1 is the pick button, child 2 the reason label; while picking is closed, and on a
        // card with no creature, both stay hidden.
        if (YLXJ.canShowXJ && yaoling != null) {
            if (YLXJ.zhu == null)
            {
                transform.GetChild(1).gameObject.SetActive(true);
                transform.GetChild(2).gameObject.SetActive(false);
            }
            else { 
                // Marks a mismatch unless zhongzu equals zhu's, is 猪蹄子, or differs from it only by
                // a 变异 prefix on either side; for example, 变异X against X passes.
                if (yaoling.zhongzu != YLXJ.zhu.zhongzu && yaoling.zhongzu!="猪蹄子"&&yaoling.zhongzu!="变异"+ YLXJ.zhu.zhongzu && "变异"+yaoling.zhongzu!= YLXJ.zhu.zhongzu)
                {
                    transform.GetChild(1).gameObject.SetActive(false);
                    transform.GetChild(2).gameObject.SetActive(true);
                    transform.GetChild(2).GetChild(0).GetComponent<Text>().text = "种族不同！";
                }
                else if (YLXJ.zhu.id==yaoling.id)
                {
                    // Reached only for a compatible zhongzu; a matching id means this creature is
                    // already in zhu, so it cannot also be picked as fu.
                    transform.GetChild(1).gameObject.SetActive(false);
                    transform.GetChild(2).gameObject.SetActive(true);
                    transform.GetChild(2).GetChild(0).GetComponent<Text>().text = "妖灵已放入！";
                }
                else
                {
                    // Allows the pick only when this card's xing is at least 30% of zhu's, so a
                    // zhu at 400 needs 120 or more.
                    if (float.Parse(yaoling.xing) >= float.Parse(YLXJ.zhu.xing)* 0.3f)
                    {
                        transform.GetChild(1).gameObject.SetActive(true);
                        transform.GetChild(2).gameObject.SetActive(false);
                    }
                    else
                    {
                        transform.GetChild(1).gameObject.SetActive(false);
                        transform.GetChild(2).gameObject.SetActive(true);
                        transform.GetChild(2).GetChild(0).GetComponent<Text>().text = "评分不足！";
                    }
                }
            }

        } else {
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(2).gameObject.SetActive(false);
        }
	}

    public void Add() {
        // The first pick fills zhu, and every later pick overwrites fu, so choosing again replaces
        // the previous fu.
        if (YLXJ.zhu==null) {
            Debug.Log("111");
            YLXJ.zhu = yaoling;
            GameObject.Find("GameControl").GetComponent<YLXJ>().zhuUI.GetChild(0).GetChild(0).GetComponent<Image>().sprite= transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite;
            // The slot text is this card's zhongzu and star labels with their prefixes stripped
            // and joined by a newline, so it relies on Start having filled them.
            GameObject.Find("GameControl").GetComponent<YLXJ>().zhuUI.GetChild(1).GetComponent<Text>().text = transform.GetChild(0).GetChild(2).GetComponent<Text>().text.Replace("种族：", string.Empty) + "\n" + transform.GetChild(0).GetChild(1).GetComponent<Text>().text.Replace("星级：", string.Empty);
            GameObject.Find("GameControl").GetComponent<YLXJ>().zhuUI.gameObject.SetActive(true);
        } else {
            Debug.Log("222");
            YLXJ.fu = yaoling;
            GameObject.Find("GameControl").GetComponent<YLXJ>().fuUI.GetChild(0).GetChild(0).GetComponent<Image>().sprite = transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite;
            GameObject.Find("GameControl").GetComponent<YLXJ>().fuUI.GetChild(1).GetComponent<Text>().text = transform.GetChild(0).GetChild(2).GetComponent<Text>().text.Replace("种族：", string.Empty) + "\n" + transform.GetChild(0).GetChild(1).GetComponent<Text>().text.Replace("星级：", string.Empty);
            GameObject.Find("GameControl").GetComponent<YLXJ>().fuUI.gameObject.SetActive(true);
        }
        // Because the flag is static, clearing it after either pick closes selection on every card
        // at once.
        YLXJ.canShowXJ = false;
    }
    public void LoadJS() {
        GameObject.Find("GameControl").GetComponent<YLJS>().YL(yaoling.zhongzu);
    }
    public void JiShow() {
        GameObject.Find("GameControl").GetComponent<JishowControl>().OpenJS(yaoling);
    }
    public void ZengYu() {
        GameObject.Find("GameControl").GetComponent<ZengYuControl>().OpenZengYu(yaoling);
    }
    public void ZTZTiShi() {
        TiShi.msg = "猪蹄子体质极弱，不善战斗，但是可以献祭给任意妖灵！";
    }
}
