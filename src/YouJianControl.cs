/*
 * Drives the mailbox screen. GetList asks the server for the current account's mail. OpenUI
 * rebuilds one YJGuid row for each entry of the static infos list and then shows the panel. The
 * shown code only resets infos and never adds to it.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class YouJianControl : MonoBehaviour
{
    public static List<YouJianInfo> infos = new List<YouJianInfo>();

    /// <summary>
    /// 邮箱UI
    /// </summary>
    public GameObject youjianUI;
    /// <summary>
    /// 消息父物体
    /// </summary>
    public Transform bg;

	// Use this for initialization
	void Start ()
	{
	    // Start replaces the list, so any mail stored before this object starts is dropped.
	    infos = new List<YouJianInfo>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// 获取列表
    /// </summary>
    public void GetList()
    {
        GameObject cd = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(cd, 3f);
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[获取邮件]" + OnTimePlayer.zhanghao);
    }

    /// <summary>
    /// 打开UI
    /// </summary>
    public void OpenUI()
    {
        // Destroy is deferred to the end of the frame. The old rows are still children while the
        // new ones are added, and they disappear before the next frame.
        foreach (Transform item in bg) Destroy(item.gameObject);

        for (int i = 0; i < infos.Count; i++)
        {
            GameObject row = Instantiate(Resources.Load("YJGuid")) as GameObject;
            row.transform.SetParent(bg);
            row.transform.localScale = Vector3.one;
            row.GetComponent<YJGuid>().Init(infos[i]);
        }

        youjianUI.SetActive(true);
    }

    /// <summary>
    /// 点击关闭
    /// </summary>
    public void Close()
    {
        GameObject cd = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(cd, 3f);
        youjianUI.SetActive(false);
    }
}
