using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail panel for the selected catalogue entry. It keeps the last description and shop address so
/// TiShiTJ and Buy can use them later.
/// </summary>
public class TuJianControl : MonoBehaviour
{
    /// <summary>
    /// 图鉴
    /// </summary>
    public GameObject tjUI;

    /// <summary>
    /// 妖灵属性
    /// </summary>
    public YaoLing _temp;
    /// <summary>
    /// 介绍信息
    /// </summary>
    public string jieshao;
    /// <summary>
    /// 商品地址
    /// </summary>
    public string shangpinURL;

    /// <summary>
    /// 标题
    /// </summary>
    public Text title;
    /// <summary>
    /// 图像
    /// </summary>
    public Image touxiang;

    /// <summary>
    /// 生命
    /// </summary>
    public Slider s1;
    /// <summary>
    /// 攻击
    /// </summary>
    public Slider s2;
    /// <summary>
    /// 防御
    /// </summary>
    public Slider s3;
    /// <summary>
    /// 暴击
    /// </summary>
    public Slider s4;
    /// <summary>
    /// 暴伤
    /// </summary>
    public Slider s5;
    /// <summary>
    /// 移速
    /// </summary>
    public Slider s6;

    /// <summary>
    /// 商城物品
    /// </summary>
    public GameObject shangchengBtn;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 设置信息
    /// </summary>
    public void SetMsg(YaoLing yaoling, string _jieshao, string _shangcheng)
    {
        _temp = yaoling;
        jieshao = _jieshao;
        shangpinURL = _shangcheng;

        title.text = _temp.zhongzu;
        touxiang.sprite = Resources.Load<Sprite>(_temp.zhongzu + "Image");
        // Each stat string goes through float.Parse, which throws on text that is not a number.
        // Slider.value is then clamped into the slider's own range.
        s1.value = float.Parse(_temp.shengming);
        s2.value = float.Parse(_temp.gongji);
        s3.value = float.Parse(_temp.fangyu);
        s4.value = float.Parse(_temp.baoji);
        s5.value = float.Parse(_temp.baoshang);
        s6.value = float.Parse(_temp.yisu);

        // Only the exact empty string hides the shop button. Any other address, even whitespace,
        // shows it.
        if(_shangcheng == string.Empty)
        {
            shangchengBtn.SetActive(false);
        }
        else
        {
            shangchengBtn.SetActive(true);
        }
    }

    /// <summary>
    /// 提示介绍
    /// </summary>
    public void TiShiTJ()
    {
        // Hands the description to TiShi through its static msg field.
        TiShi.msg = jieshao;
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    public void OpenUI()
    {
        tjUI.SetActive(true);
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void CloseUI()
    {
        GameObject cd = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(cd, 3f);
        tjUI.SetActive(false);
    }

    /// <summary>
    /// 购买
    /// </summary>
    public void Buy()
    {
        Application.OpenURL(shangpinURL);
    }
}
