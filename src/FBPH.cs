/// <summary>
/// Ranking entry read by LitJson, so field names must match the JSON keys.
/// </summary>
public class FBPH {
    public string _name;        //玩家名
    public string _time;        //通关时间
    public string _yaoling;     //妖灵信息
}
