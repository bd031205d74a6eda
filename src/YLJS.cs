/*
 * Shows an introduction picture for a 妖灵. YL starts a coroutine that downloads str + ".jpg" from
 * the server at ClientControl.serverIP with WWW and displays it with str as the caption. CloseJS
 * hides the panel again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class YLJS : MonoBehaviour
{
    public GameObject yljsObj;
    public Image jieshaoUI;
    public Text jieshaoTxt;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void CloseJS()
    {
        yljsObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// 查看图片
    /// </summary>
    /// <param name="str"></param>
    public void YL(string str)
    {
        StartCoroutine(Load(str));
    }

    IEnumerator Load(string str)
    {
        string url = "http://" + ClientControl.serverIP + ":8080/YLJS/" + str + ".jpg";
        WWW www = new WWW(url);
        yield return www;

        // On any download error the panel stays hidden and only a TiShi message appears. The
        // sprite covers the whole texture and is pivoted at its centre.
        if (www.error == null)
        {
            jieshaoTxt.text = str;
            jieshaoUI.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
            yljsObj.gameObject.SetActive(true);
        }
        else
        {
            TiShi.msg = "此妖灵暂无介绍信息！";
        }
    }
}
