/*
 * Sets the first Text under this object, inactive ones included, to the given value.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterUIText : MonoBehaviour {

    public void HPAnimation(string value)
    {
        GetComponentsInChildren<Text>(true)[0].text = value;
    }
}
