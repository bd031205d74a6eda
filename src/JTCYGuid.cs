/*
 * Drives one row of the legion member list. JunTuanControl.LoadUI fills _name and guanyuan right
 * after instantiating the row, and Start runs later. Start compares the viewer's rank in the
 * static OnTimePlayer.guanyuan with this member's rank to choose which of the four buttons to
 * show. Each button handler sends a "[tag]name|legionName" message through ClientControl. All but
 * TuiC then ask JunTuanControl to re-request the legion data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JTCYGuid : MonoBehaviour {

    /// <summary>
    /// Account name of the member on this row. It is sent as the first message field and compared
    /// with OnTimePlayer.zhanghao to find the viewer's own row.
    /// </summary>
    public string _name;
    /// <summary>
    /// This member's rank as set by LoadUI: "军团长", "副团长" or "团员". Any other value leaves all four
    /// buttons in their prefab state.
    /// </summary>
    public string guanyuan;
    public GameObject renming;
    public GameObject jiechu;
    public GameObject tuichu;
    public GameObject tichu;

    // Use this for initialization
    void Start () {


        // The three outer checks are separate ifs, but OnTimePlayer.guanyuan holds one value, so
        // at most one of them runs. If the viewer's rank is none of the three, no button is
        // touched.
        if (OnTimePlayer.guanyuan =="军团长")
        {
            // For a "军团长" viewer, the own row shows nothing. A "副团长" row shows jiechu and tichu,
            // and a "团员" row shows renming and tichu. tuichu is never shown to this viewer.
            if (guanyuan=="军团长")
            {
                renming.SetActive(false);
                jiechu.SetActive(false);
                tuichu.SetActive(false);
                tichu.SetActive(false);
            }
            if (guanyuan == "副团长")
            {
                renming.SetActive(false);
                jiechu.SetActive(true);
                tuichu.SetActive(false);
                tichu.SetActive(true);
            }
            if (guanyuan == "团员")
            {
                renming.SetActive(true);
                jiechu.SetActive(false);
                tuichu.SetActive(false);
                tichu.SetActive(true);
            }
        }



        if (OnTimePlayer.guanyuan == "副团长")
        {
            if (guanyuan == "军团长")
            {
                renming.SetActive(false);
                jiechu.SetActive(false);
                tuichu.SetActive(false);
                tichu.SetActive(false);
            }
            if (guanyuan == "副团长")
            {
                renming.SetActive(false);
                jiechu.SetActive(false);
                tuichu.SetActive(false);
                tichu.SetActive(false);
                // A "副团长" viewer gets tuichu only on their own row. Other "副团长" rows show nothing,
                // and "团员" rows offer tichu.
                if (_name==OnTimePlayer.zhanghao)
                {
                    tuichu.SetActive(true);
                }
            }
            if (guanyuan == "团员")
            {
                renming.SetActive(false);
                jiechu.SetActive(false);
                tuichu.SetActive(false);
                tichu.SetActive(true);
            }
        }


        if (OnTimePlayer.guanyuan == "团员")
        {
            if (guanyuan == "军团长")
            {
                renming.SetActive(false);
                jiechu.SetActive(false);
                tuichu.SetActive(false);
                tichu.SetActive(false);
            }
            if (guanyuan == "副团长")
            {
                renming.SetActive(false);
                jiechu.SetActive(false);
                tuichu.SetActive(false);
                tichu.SetActive(false);
            }
            if (guanyuan == "团员")
            {
                renming.SetActive(false);
                jiechu.SetActive(false);
                tuichu.SetActive(false);
                tichu.SetActive(false);
                // A "团员" viewer sees no buttons except tuichu on their own row.
                if (_name == OnTimePlayer.zhanghao)
                {
                    tuichu.SetActive(true);
                }
            }
        }
    }
    void Update () {
		
	}

    /// <summary>
    /// RM, JC and TiC differ only in the message tag. TiC uses the same "[退出军团]" tag as TuiC, with
    /// this row's name.
    /// </summary>
    public void RM()
    {
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[任命副团]" + _name + "|" + OnTimePlayer.juntuan.juntuanName);
        StartCoroutine(Load());
    }
    public void JC()
    {
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[解除副团]" + _name + "|" + OnTimePlayer.juntuan.juntuanName);
        StartCoroutine(Load());
    }
    public void TiC()
    {
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[退出军团]" + _name + "|" + OnTimePlayer.juntuan.juntuanName);
        StartCoroutine(Load());
    }
    /// <summary>
    /// Sends the same message as TiC, but hides the whole legion panel instead of scheduling a
    /// refresh.
    /// </summary>
    public void TuiC()
    {
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[退出军团]" + _name + "|" + OnTimePlayer.juntuan.juntuanName);
        GameObject.Find("GameControl").GetComponent<JunTuanControl>().juntuanUI.SetActive(false);
    }
    /// <summary>
    /// Waits 0.05 seconds so the refresh request from GetJT goes out after the change request
    /// rather than in the same frame.
    /// </summary>
    IEnumerator Load()
    {
        yield return new WaitForSeconds(0.05f);
        GameObject.Find("GameControl").GetComponent<JunTuanControl>().GetJT();
    }

}
