/*
 * Plain data holder with no behaviour; shuchu is static, so every instance shares one value.
 */
using UnityEngine;

public class MonsterControl : MonoBehaviour {

    public static int shuchu;//巨龙输出

    public int glCount;//击杀数
    public int tongGuanMonsterCount;//到达出口的怪物数

    public GameObject tishi;//Boss提示
    public GameObject Boss;
}
