/*
 * Toggles the choujiang panel and closes it again whenever this object is re-enabled. Buy sends a
 * fixed purchase, a 猪蹄子 priced 50 of type 钻石, through ClientControl.BuyZTZ2_3.
 */
using UnityEngine;

public class ShopControl : MonoBehaviour {

    public GameObject choujiang;//抽奖

    void Start()
    {

    }

    void Update()
    {

    }

    public void ChangeChoujiang()
    {
        GameObject obj = Instantiate(Resources.Load("AN")) as GameObject;

        Destroy(obj, 3);

        choujiang.SetActive(!choujiang.activeSelf);
    }

    /// <summary>
    /// Hiding the panel on every enable means the shop always reopens with it closed.
    /// </summary>
    void OnEnable()
    {
        choujiang.SetActive(false);
    }


    public void Buy()
    {
        GameObject obj = Instantiate(Resources.Load("AN")) as GameObject;

        Destroy(obj, 3);

        YLShopMsg msg = new YLShopMsg();

        msg._name = "猪蹄子";
        msg._type = "钻石";
        msg._price = "50";

        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().BuyZTZ2_3(msg);
    }
}
