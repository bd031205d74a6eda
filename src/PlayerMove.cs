/*
 * Starts the player's health from ClientControl.playerInfo and subtracts projectile damage on
 * trigger contact; from the win screen it queues a gold reward and loads Game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerMove : MonoBehaviour {

    public static float speedValue = 1;//速度倍率

    public int hp;//当前生命

    public GameObject win;//胜利界面

    void Start()
    {
        hp = ClientControl.playerInfo.hp;
    }

    private void OnTriggerEnter(Collider other)
    {
        //怪物炮弹、巨龙陨石碰玩家
        if (other.name == "PaoDan" || other.name == "LongYun")
        {
            // Damage is the projectile's attack minus the player's defence, but at least 1, so
            // attack 5 against defence 8 still costs 1.
            int damage = (other.name == "PaoDan" ? other.GetComponent<PaoDan>().gongji : other.GetComponent<LongYun>().gongji) - ClientControl.playerInfo.fangYu;
            if (damage <= 0)
            {
                damage = 1;
            }

            hp -= damage;
        }
    }

    public void BackGame()//胜利界面返回，领取通关奖励
    {
        GameGift.fbGift = "[获取金币]" + OnTimePlayer.zhanghao + "|" + int.Parse(ClientControl.fbmsg.jiangli) * 5;
        SceneManager.LoadScene("Game");
    }
}
