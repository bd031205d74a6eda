/*
 * One row of the mail list. Init fills the texts and sprite from a YouJianInfo, and GetMsg sends
 * the whole mail as JSON, together with the account name, through ClientControl to claim its 妖灵.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class YJGuid : MonoBehaviour
{
    public YouJianInfo info;
    public Text yaolingTitle;
    public Image yaolingImage;

    public Text xingji;
    public Text fasongzhe;
    public Text fasongshijian;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(YouJianInfo mail)
    {
        info = mail;
        yaolingTitle.text = info._yaoling.zhongzu;
        // The star count is xing cast to int and divided by 100 using integer division. For xing
        // "250" this gives 250 / 100 = 2, and the text reads "2星(250)".
        xingji.text = ((int)float.Parse(info._yaoling.xing) / 100) + "星(" + info._yaoling.xing + ")";
        yaolingImage.sprite = Resources.Load<Sprite>(info._yaoling.zhongzu + "Image");
        fasongzhe.text = "发件人:" + info.fasongzhe;
        fasongshijian.text = info._time;
    }

    /// <summary>
    /// 获取妖灵
    /// </summary>
    public void GetMsg()
    {
        GameObject cd = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(cd, 3f);
        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().SendMsg("[获取邮件妖灵]" + OnTimePlayer.zhanghao + "|" + JsonMapper.ToJson(info));
    }
}
