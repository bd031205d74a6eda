/*
 * Plain record of two strings, a YaoLing and a time string.
 */
using UnityEngine;
using UnityEngine.UI;

public class YouJianInfo {
    public string fasongzhe = null;
    public string jieshouzhe = null;
    public YaoLing _yaoling = null;
    public string _time = null;
}
