using UnityEngine;
using UnityEngine.UI;

public class MonsterUIText : MonoBehaviour {

    public void HPAnimation(string value)
    {
        GetComponentInChildren<Text>().text = value;
    }
}
