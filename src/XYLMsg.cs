/*
 * On a click that is not over a UI element, shows one of three fixed lines through TiShi.msg. The
 * integer Random.RandomRange(0, 3) excludes 3, so r is 0, 1 or 2.
 */
using UnityEngine;

public class XYLMsg : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnMouseDown()
    {
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
        {
            int r = Random.RandomRange(0, 3);
            if (r == 0) TiShi.msg = "我等你很久了!";
            else if (r == 1) TiShi.msg = "二月十三日之前献祭任意妖灵都有机会获得我，过时不候！";
            else if (r == 2) TiShi.msg = "剑仙仙是谁？我只知道杀戮！";
        }
    }
}
