/*
 * OpenPHB asks the server for ranking data, and LoadUI builds one row per key in the static
 * ClientControl.paihang. Each row receives its list, so PGBGuid fills it when the panel becomes
 * active.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class PHBControl : MonoBehaviour {

    public GameObject phbObj;//排行榜
    public Transform paBG;//排行parent

	void Start () {
        
	}
	
	void Update () {
	
	}

    public void OpenPHB()
    {
        GameObject obj = Instantiate(Resources.Load("AN")) as GameObject;

        Destroy(obj, 3);

        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[获取排行]");
    }

    public void ClosePHB()
    {
        GameObject obj = Instantiate(Resources.Load("AN")) as GameObject;

        Destroy(obj, 3);

        phbObj.SetActive(false);
    }

    public void LoadUI()
    {
        foreach (Transform ch in paBG)
        {
            Destroy(ch.gameObject);
        }

        int count = 0;

        foreach (string _name in ClientControl.paihang.Keys)
        {
            GameObject obj = (GameObject)Instantiate(Resources.Load("PHGuid"));

            obj.transform.SetParent(paBG);

            obj.transform.localScale = Vector3.one;

            obj.transform.GetChild(3).GetComponent<Text>().text = _name;

            // count starts at 0 and decreases, so rows sit at y = 0, -400, -800 and so on, in
            // dictionary enumeration order.
            obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, count * 400);

            obj.GetComponent<PGBGuid>().paihang = ClientControl.paihang[_name];

            count--;
        }

        // count now equals minus the row count, so the height is 400 per row; for example, 3 rows
        // give 1200.
        paBG.GetComponent<RectTransform>().sizeDelta = new Vector2(paBG.GetComponent<RectTransform>().sizeDelta.x, -400 * count);

        phbObj.SetActive(true);
    }
}
