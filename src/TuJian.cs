/*
 * Fills one picture-book entry for the 妖灵 named in _name and passes its data to the shared detail
 * panel. Awake sets the title and the sprite loaded from Resources under _name + "Image". It tints
 * the entry red when the name contains "变异". It then builds the YaoLing in _temp from a fixed
 * table of string stats. When the entry is enabled as the first child of its parent, or whenever
 * SetMsg is called, it sends _temp, jieshao and shangpinURL to the TuJianControl on the object
 * named GameControl, which parses the stats into sliders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TuJian : MonoBehaviour
{
    //标题，妖灵信息等

    /// <summary>
    /// 妖灵标吗
    /// </summary>
    public string _name;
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
    public Image head;

    /// <summary>
    /// 妖灵属性
    /// </summary>
    public YaoLing _temp;

    /// <summary>
    /// 额外的属性值
    /// </summary>
    private static Dictionary<string, int> et;

    /// <summary>
    /// Awake runs before OnEnable on the same object, so _temp is built before OnEnable can forward
    /// it to the panel. _name must be set in the Inspector, because calling Contains on a null
    /// _name throws.
    /// </summary>
    private void Awake()
    {
        title.text = _name;
        // Resources.Load returns null when no sprite is stored under that key, which leaves the
        // Image without a sprite. TuJianControl.SetMsg loads with a key built from zhongzu in the
        // same way, so zhongzu and _name must match for both views to show the same picture.
        head.sprite = Resources.Load<Sprite>(_name + "Image");

        // Only the tint is decided by the name text, while the stats come from the switch below. A
        // new variant therefore needs both the "变异" prefix and its own case.
        if (_name.Contains("变异"))
        {
            GetComponent<Image>().color = Color.red;
        }

        // Matching uses exact string equality. A name with no case leaves _temp holding whatever
        // was assigned before Awake, which may be null, and SetMsg passes it on unchanged.
        switch (_name)
        {
            // Every case creates a fresh YaoLing and stores its stats as strings.
            // TuJianControl.SetMsg turns each one into a slider value with float.Parse, so a value
            // that does not parse throws there. zhongzu repeats the case name, and the panel shows
            // it as its title.
            case "呆比熊":
                _temp = new YaoLing();
                // xing is "100" in every case. YJGuid.Init would show that value as (int)100 / 100
                // = 1, that is "1星(100)".
                _temp.xing = "100";
                _temp.zhongzu = "呆比熊";
                _temp.shengming = "0.625";
                _temp.gongji = "0.256";
                _temp.fangyu = "0.128";
                _temp.baoji = "0.15";
                _temp.baoshang = "0.35";
                _temp.yisu = "0.02";
                break;
            // Each "变异" case follows its base case and keeps the same baoji and baoshang while
            // raising the other stats. Here shengming rises from 0.625 to 0.925, gongji from 0.256
            // to 0.385, and yisu from 0.02 to 0.1.
            case "变异呆比熊":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "变异呆比熊";
                _temp.shengming = "0.925";
                _temp.gongji = "0.385";
                _temp.fangyu = "0.225";
                _temp.baoji = "0.15";
                _temp.baoshang = "0.35";
                _temp.yisu = "0.1";
                break;
            case "独角牛":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "独角牛";
                _temp.shengming = "0.950";
                _temp.gongji = "0.325";
                _temp.fangyu = "0.100";
                _temp.baoji = "0.12";
                _temp.baoshang = "0.22";
                _temp.yisu = "0.02";
                break;
            case "变异独角牛":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "变异独角牛";
                _temp.shengming = "1.550";
                _temp.gongji = "0.525";
                _temp.fangyu = "0.200";
                _temp.baoji = "0.12";
                _temp.baoshang = "0.22";
                _temp.yisu = "0.1";
                break;
            case "功夫熊猫":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "功夫熊猫";
                _temp.shengming = "0.615";
                _temp.gongji = "0.395";
                _temp.fangyu = "0.063";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.2";
                break;
            case "变异功夫熊猫":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "变异功夫熊猫";
                _temp.shengming = "1.015";
                _temp.gongji = "0.695";
                _temp.fangyu = "0.156";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.5";
                break;
	        case "烈焰虎":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "烈焰虎";
                _temp.shengming = "0.718";
                _temp.gongji = "0.355";
                _temp.fangyu = "0.116";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.1";
		        break;
	        case "变异烈焰虎":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "变异烈焰虎";
                _temp.shengming = "1.325";
                _temp.gongji = "0.605";
                _temp.fangyu = "0.275";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.2";
		        break;
	        case "百虚":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "百虚";
                _temp.shengming = "1.305";
                _temp.gongji = "0.205";
                _temp.fangyu = "0.255";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.1";
		        break;
	        case "变异百虚":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "变异百虚";
                // At 2.705, this is the largest shengming in the table. A Slider clamps its value
                // to its own min and max, so whether this shows differently from a smaller value
                // depends on the slider range set on the panel.
                _temp.shengming = "2.705";
                _temp.gongji = "0.395";
                _temp.fangyu = "0.502";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.2";
		        break;
	        case "风间":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "风间";
                _temp.shengming = "0.655";
                _temp.gongji = "0.345";
                _temp.fangyu = "0.100";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.35";
		        break;
	        case "变异风间":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "变异风间";
                _temp.shengming = "1.125";
                _temp.gongji = "0.595";
                _temp.fangyu = "0.200";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.75";
		        break;
	        case "玉兔":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "玉兔";
                _temp.shengming = "0.915";
                _temp.gongji = "0.325";
                _temp.fangyu = "0.153";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.3";
		        break;
	        case "变异玉兔":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "变异玉兔";
                _temp.shengming = "1.715";
                _temp.gongji = "0.308";
                _temp.fangyu = "0.273";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.7";
		        break;
	        case "须佐":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "须佐";
                _temp.shengming = "0.825";
                _temp.gongji = "0.402";
                _temp.fangyu = "0.134";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.1";
		        break;
	        case "变异须佐":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "变异须佐";
                _temp.shengming = "1.608";
                _temp.gongji = "0.799";
                _temp.fangyu = "0.258";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.2";
		        break;
	        case "剑仙仙":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "剑仙仙";
                _temp.shengming = "0.502";
                _temp.gongji = "0.5";
                _temp.fangyu = "0.03";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.45";
		        break;
	        case "变异剑仙仙":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "变异剑仙仙";
                _temp.shengming = "1.104";
                _temp.gongji = "0.95";
                _temp.fangyu = "0.06";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.85";
		        break;
	        case "幽灵狼":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "幽灵狼";
                _temp.shengming = "0.952";
                _temp.gongji = "0.301";
                _temp.fangyu = "0.138";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.02";
		        break;
	        case "变异幽灵狼":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "变异幽灵狼";
                _temp.shengming = "1.768";
                _temp.gongji = "0.602";
                _temp.fangyu = "0.275";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.1";
		        break;
	        case "糖心儿":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "糖心儿";
                _temp.shengming = "1.023";
                _temp.gongji = "0.287";
                _temp.fangyu = "0.152";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.1";
		        break;
	        case "变异糖心儿":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "变异糖心儿";
                _temp.shengming = "1.923";
                _temp.gongji = "0.535";
                _temp.fangyu = "0.286";
                _temp.baoji = "0.19";
                _temp.baoshang = "0.41";
                _temp.yisu = "0.3";
		        break;
	        // 猪蹄子 has no "变异" counterpart and sets all six stats to 0.1, so every stat slider
	        // shows the same value for it.
	        case "猪蹄子":
                _temp = new YaoLing();
                _temp.xing = "100";
                _temp.zhongzu = "猪蹄子";
                _temp.shengming = "0.1";
                _temp.gongji = "0.1";
                _temp.fangyu = "0.1";
                _temp.baoji = "0.1";
                _temp.baoshang = "0.1";
                _temp.yisu = "0.1";
		        break;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Only the entry at sibling index 0 pushes its data, so the first entry fills the panel
    /// without a click. OnEnable runs again on each re-activation, so the panel is refreshed every
    /// time the list is shown.
    /// </summary>
    private void OnEnable()
    {
        Debug.Log(transform.GetSiblingIndex());
        if (transform.GetSiblingIndex() == 0) SetMsg();
    }

    /// <summary>
    /// 设置信息
    /// </summary>
    public void SetMsg()
    {
        // The "AN" prefab is instantiated here and destroyed after 3 seconds. The same pair of
        // lines recurs in many handlers in these files.
        GameObject cd = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(cd, 3f);
        // GameObject.Find searches by name on each call and only among active objects. The object
        // named GameControl must therefore be active and carry a TuJianControl, or this line
        // throws.
        GameObject.Find("GameControl").GetComponent<TuJianControl>().SetMsg(_temp, jieshao, shangpinURL);
    }
}
