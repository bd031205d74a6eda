using UnityEngine;

public class PlayerMove : MonoBehaviour {

    public static float speedValue = 1;//速度倍率

    public int hp;//当前生命

    public GameObject win;//胜利界面

    void Start()
    {
        hp = ClientControl.playerInfo.hp;
    }
}
