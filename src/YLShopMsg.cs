/*
 * Plain holder of three strings, each null until assigned.
 */
using UnityEngine;

public class YLShopMsg  {
    public string _name = null;
    public string _type = null;
    public string _price = null;
}
