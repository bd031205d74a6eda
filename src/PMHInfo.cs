/*
 * Plain data holder pairing a name and a price string with a YaoLing.
 */
using UnityEngine;

public class PMHInfo {

    public string _name;
    public string _jiage;
    public YaoLing _yaoling;
}
