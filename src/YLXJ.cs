/*
 * Manages choosing a main and a secondary 妖灵 for 献祭 and sending them to the server. The choice
 * lives in the static fields zhu and fu, which every instance shares; this class only clears them.
 * canShowXJ flags whether picking is open. OpenYL, AddZhu and AddFu reset parts of this state, and
 * XJ sends both choices as JSON through ClientControl.XJYL.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class YLXJ : MonoBehaviour
{
    /// <summary>
    /// 是否可以献祭
    /// </summary>
    public static bool canShowXJ;

    /// <summary>
    /// 主妖灵
    /// </summary>
    public static YaoLing zhu;
    /// <summary>
    /// 付妖灵
    /// </summary>
    public static YaoLing fu;

    /// <summary>
    /// 主妖灵UI
    /// </summary>
    public Transform zhuUI;
    /// <summary>
    /// 副妖灵UI
    /// </summary>
    public Transform fuUI;

    public GameObject yaolingUI;

    /// <summary>
    /// 打开妖灵UI
    /// </summary>
    public void OpenYL()
    {
        GameObject cd = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(cd, 3f);

        // Opening the panel always starts from an empty selection with picking closed. Closing it
        // leaves zhu and fu as they were.
        if (!yaolingUI.activeSelf)
        {
            zhu = null;
            fu = null;
            zhuUI.gameObject.SetActive(false);
            fuUI.gameObject.SetActive(false);
            canShowXJ = false;
            yaolingUI.SetActive(true);
        }
        else
        {
            yaolingUI.SetActive(false);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 添加主妖灵
    /// </summary>
    public void AddZhu()
    {
        GameObject cd = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(cd, 3f);

        // Pressing AddZhu while picking is open and no main is chosen closes picking. Any other
        // press clears both choices and hides both UIs before opening picking again.
        if (canShowXJ == true && zhu == null)
            canShowXJ = false;
        else
        {
            zhu = null;
            fu = null;
            zhuUI.gameObject.SetActive(false);
            fuUI.gameObject.SetActive(false);
            canShowXJ = true;
        }
    }

    /// <summary>
    /// 添加付妖灵
    /// </summary>
    public void AddFu()
    {
        GameObject cd = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(cd, 3f);

        // A secondary can only be picked once a main exists. Picking again drops the old fu but
        // keeps zhu.
        if (zhu != null)
        {
            fu = null;
            fuUI.gameObject.SetActive(false);
            canShowXJ = true;
        }
        else
        {
            canShowXJ = false;
            TiShi.msg = "请先选择主妖灵！";
        }
    }

    /// <summary>
    /// 献祭
    /// </summary>
    public void XJ()
    {
        GameObject cd = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(cd, 3f);

        if (zhu == null || fu == null)
        {
            TiShi.msg = "请选择主副妖灵！";
            return;
        }
        else
        {
            GameObject.Find("ScriptsControl").GetComponent<ClientControl>().XJYL(JsonMapper.ToJson(zhu), JsonMapper.ToJson(fu));
            // The selection is cleared right after sending, without waiting for any reply from the
            // server.
            zhu = null;
            fu = null;
            canShowXJ = false;
        }
    }
}
