/*
 * A shop row that fills its icon, name and price from msg in Start, using fixed child indices. Buy
 * hands msg to ClientControl.BuyYL.
 */
using UnityEngine;
using UnityEngine.UI;

public class YLShopGuid : MonoBehaviour
{
    /// <summary>
    /// 显示的信息
    /// </summary>
    public YLShopMsg msg;

    // Use this for initialization
    void Start ()
    {
        transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(msg._name + "Image");
        transform.GetChild(1).GetChild(1).GetComponent<Text>().text = msg._name;
        transform.GetChild(0).GetChild(0).GetComponent<Text>().text = msg._price;

        // Hides the currency icon that does not apply: child 2 for "金币" and child 1 for "钻石". Any
        // other _type keeps both icons.
        if (msg._type == "金币") transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
        else if (msg._type == "钻石") transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update ()
	{
		
	}

    /// <summary>
    /// 购买
    /// </summary>
    public void Buy()
    {
        GameObject cd = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(cd, 3f);
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().BuyYL(msg);
    }
}
