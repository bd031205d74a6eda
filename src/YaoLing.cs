/*
 * Holds one creature's stats as strings; YLUI parses xing as a float and yisu as an int.
 */
using UnityEngine;
using UnityEngine.UI;

public class YaoLing
{
    public string id = null;
    public string xing = null;
    public string zhongzu = null;
    public string shengming = null;
    public string gongji = null;
    public string fangyu = null;
    public string baoji = null;
    public string baoshang = null;
    public string yisu = null;
}
