using UnityEngine;

/// <summary>
/// Fields only, with no behaviour of its own.
/// </summary>
public class GamePlayerInfo : MonoBehaviour {

    public string zhongzu;//种族
    public int hp;//生命
    public int gongJi;//攻击
    public int fangYu;//防御
    public int baoJi;//暴击
    public int baoShang;//暴伤
    public int yiSu;//移速
}
