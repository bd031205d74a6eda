using System.Collections.Generic;

/// <summary>
/// Static session state: shared by every script and kept across scene loads for the whole run.
/// </summary>
public class OnTimePlayer {

    public static string zhanghao;//账号
    public static string mima;//密码

    public static PlayerInfo _player;//玩家信息
    public static List<YaoLing> _yaoling;//妖灵

    public static JunTuanInfo juntuan;//军团
    public static string guanyuan;//军团职位
    public static string chenghao;//称号

    public static string shouyi;//拍卖行收益

    public static bool yidenglu;//已登录
    public static string fubenmoshi;//副本模式
}
