/*
 * Drives the account screens: it switches between the login, registration and password-reset
 * panels, toggles a notice panel, and validates the typed account and password text before handing
 * it to ClientControl. At start it downloads the notice text into ggTxt and pre-fills the login
 * fields from PlayerPrefs. Every result or error is reported by assigning TiShi.msg. Most button
 * handlers first spawn a temporary "AN" object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
[Serializable]
public class PlayerInfo
{
    public string nicheng;
    public string touxiang;
    public string dengji;
    public string jingyan;
    public string jinbi;
    public string lingshi;
}

public class User : MonoBehaviour
{
    public GameObject zhuce;
    public GameObject denglu;
    public GameObject zhaohui;
    public InputField zhucezhanghao;
    public InputField zhucemima;
    public InputField zhucemimachongfu;
    public InputField dengluzhanghao;
    public InputField denglumima;
    public GameObject gonggao;
    public Text ggTxt;
    public InputField zhaohuizhanghao;
    public InputField chaojimima;
    public InputField xinmima;


    public Toggle saveUser;

    // Use this for initialization
    void Start()
    {
        if (ggTxt != null)
        {
            StartCoroutine(LoadGG());
        }
        // PlayerPrefs.GetString returns an empty string for a missing key, so the login fields are
        // pre-filled only when a "user" value was stored earlier.
        if (PlayerPrefs.GetString("user") != string.Empty)
        {

            dengluzhanghao.text = PlayerPrefs.GetString("user");
            denglumima.text = PlayerPrefs.GetString("psd");

        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator LoadGG()
    {
        // The notice is fetched over HTTP from ClientControl.serverIP on port 8080.
        WWW www = new WWW("http://" + ClientControl.serverIP + ":8080/xiaobao/gg.html");

        yield return www;
        ggTxt.text = www.text;

    }

    public void ChangeGG()
    {
        // This temporary object is destroyed after 3 seconds. The other handlers repeat the same
        // two lines, except ZhaoHuiMiMa.
        GameObject an = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(an, 3);
        gonggao.SetActive(!gonggao.activeSelf);
    }

    public void ToZhaohui()
    {
        GameObject an = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(an, 3);
        // Each To* handler activates one of the three panels and hides the other two.
        zhaohui.SetActive(true);
        denglu.SetActive(false);
        zhuce.SetActive(false);
    }
    public void ToZhuce()
    {
        GameObject an = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(an, 3);
        zhuce.SetActive(true);
        denglu.SetActive(false);
        zhaohui.SetActive(false);
    }

    public void ToDenglu()
    {
        GameObject an = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(an, 3);
        denglu.SetActive(true);
        zhuce.SetActive(false);
        zhaohui.SetActive(false);
    }


    public void ZhuCe()
    {
        GameObject an = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(an, 3);
        // Every field is trimmed before each check and before sending, so surrounding spaces never
        // become part of an account or password.
        if (zhucezhanghao.text.Trim() == string.Empty || zhucemima.text.Trim() == string.Empty || zhucemimachongfu.text.Trim()==string.Empty)
        {
            TiShi.msg = "账号或密码不能为空！";
            return;
        }
        // Brackets and '|' are rejected because outgoing messages use them as delimiters, as the
        // "[tag]a|b|c" string in ZhaoHuiMiMa shows.
        if (zhucezhanghao.text.Trim().Contains("[") || zhucezhanghao.text.Trim().Contains("]") || zhucezhanghao.text.Trim().Contains("|")||zhucezhanghao.text.Trim().Contains("<"))
        {
            TiShi.msg = "请勿输入特殊符号！";
            return;
        }
        if (zhucemima.text.Trim().Contains("[") || zhucemima.text.Trim().Contains("]") || zhucemima.text.Trim().Contains("|"))
        {
            TiShi.msg = "请勿输入特殊符号！";
            return;
        }
        if (zhucemimachongfu.text.Trim().Contains("[") || zhucemimachongfu.text.Trim().Contains("]") || zhucemimachongfu.text.Trim().Contains("|") || zhucemimachongfu.text.Trim().Contains("<"))
        {
            TiShi.msg = "请勿输入特殊符号！";
            return;
        }
        // The comparison is made on trimmed text, so "abc " and "abc" count as matching.
        if (zhucemima.text.Trim() != zhucemimachongfu.text.Trim())
        {
            TiShi.msg = "两次密码输入不一致！";
            return;
        }

        // GetComponent expects ClientControl on this same GameObject.
        GetComponent<ClientControl>().Zhuce(zhucezhanghao.text.Trim(), zhucemima.text.Trim());
        // The inputs are cleared as soon as the request is handed off, before any server reply.
        // The status text only says the request was sent.
        zhucezhanghao.text = string.Empty;
        zhucemima.text = string.Empty;
        zhucemimachongfu.text = string.Empty;
        Debug.Log("发送注册");
        TiShi.msg = "正在注册";
    }

    public void DengLu()
    {
        GameObject an = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(an, 3);

        if (dengluzhanghao.text.Trim() == string.Empty || denglumima.text.Trim() == string.Empty)
        {
            TiShi.msg = "账号或密码不能为空！";
            return;
        }
        if (dengluzhanghao.text.Trim().Contains("[") || dengluzhanghao.text.Trim().Contains("]") || dengluzhanghao.text.Trim().Contains("|"))
        {
            TiShi.msg = "请勿输入特殊符号！";
            return;
        }
        if (denglumima.text.Trim().Contains("[") || denglumima.text.Trim().Contains("]") || denglumima.text.Trim().Contains("|"))
        {
            TiShi.msg = "请勿输入特殊符号！";
            return;
        }
        // The login is validated the same way as registration, then passed to ClientControl on
        // this GameObject.
        GetComponent<ClientControl>().DengLu(dengluzhanghao.text.Trim(), denglumima.text.Trim());
        dengluzhanghao.text = string.Empty;
        denglumima.text = string.Empty;
        TiShi.msg = "正在登录";
    }

    public void ZhaoHuiMiMa()
    {
        if (zhaohuizhanghao.text.Trim() == string.Empty || chaojimima.text.Trim() == string.Empty|| xinmima.text.Trim()==string.Empty)
        {
            TiShi.msg = "输入不能为空！";
            return;
        }
        if (zhaohuizhanghao.text.Trim().Contains("[") || zhaohuizhanghao.text.Trim().Contains("]") || zhaohuizhanghao.text.Trim().Contains("|"))
        {
            TiShi.msg = "请勿输入特殊符号！";
            return;
        }
        if (chaojimima.text.Trim().Contains("[") || chaojimima.text.Trim().Contains("]") || chaojimima.text.Trim().Contains("|"))
        {
            TiShi.msg = "请勿输入特殊符号！";
            return;
        }
        if (xinmima.text.Trim().Contains("[") || xinmima.text.Trim().Contains("]") || xinmima.text.Trim().Contains("|"))
        {
            TiShi.msg = "请勿输入特殊符号！";
            return;
        }
        // ClientControl is looked up on the object named "ScriptsControl", not on this one. For
        // inputs a, b and c the message is "[修改密码]a|b|c". The inputs are not cleared afterwards.
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[修改密码]" + zhaohuizhanghao.text.Trim() + "|" + chaojimima.text.Trim() + "|" + xinmima.text.Trim());
        TiShi.msg = "正在提交";
    }


}
