/*
 * Each frame shows the static msg in this object's Text, so any script can set it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TiShi : MonoBehaviour {

    public static string msg = string.Empty;//提示

    private Text txt;

    void Start()
    {
        txt = GetComponent<Text>();
    }

    void Update()
    {
        txt.text = msg;
    }
}
