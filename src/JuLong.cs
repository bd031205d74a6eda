/*
 * Runs a boss whose health comes from OnTimePlayer.juntuan.jushouHP. It chases the player to
 * within 5 units, keeps its bar above its head and publishes the damage dealt to
 * MonsterControl.shuchu as starting hp minus current hp. Two coroutines that restart themselves
 * spawn a LongYun clone near the longYunShi template every 0.1 s and cut PlayerMove.speedValue to
 * a fifth every 5 to 14 s. Trigger callbacks lower hp with the same floored formulas as Boss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class JuLong : MonoBehaviour
{
    public NavMeshAgent nav;
    private Transform player;

    public GameObject ui;

    public GameObject longYunShi;

    public int hp;

    private float jufengT;
    private float bllyT;

    void Start()
    {
        StartCoroutine(LoadLY());
        GetComponent<GamePlayerInfo>().hp = OnTimePlayer.juntuan.jushouHP;
        hp = OnTimePlayer.juntuan.jushouHP;
        // The bar's maximum is fixed at 100000000 instead of the starting hp, so hp 50000000 fills
        // half of it.
        ui.transform.GetChild(1).GetComponent<Slider>().maxValue = 100000000;
        ui.transform.GetChild(1).GetComponent<Slider>().value = hp;

        StartCoroutine(JianSu());
    }

    void Update()
    {
        if (ui != null)
        {
            ui.transform.GetChild(1).GetComponent<Slider>().value = hp;
            // Example: a starting value of 1000000 and current hp of 940000 gives 60000.
            MonsterControl.shuchu = OnTimePlayer.juntuan.jushouHP - hp;
            ui.transform.position = Camera.main.WorldToScreenPoint(transform.position + new Vector3(0, 4.5f, 0));
        }


        //寻路追踪
        if (player != null)
        {
            // Distance is measured at the boss's own height, so a height difference alone does not
            // trigger movement.
            if (Vector3.Distance(transform.position, new Vector3(player.position.x, transform.position.y, player.position.z)) > 5)
            {
                nav.Resume();
                nav.SetDestination(player.position);
            }
            else
            {
                transform.LookAt(new Vector3(player.position.x, transform.position.y, player.position.z));
                nav.Stop();
            }
        }
        else
        {
            // Searches by name every frame until an object named Player exists. Chasing starts on
            // the following frame.
            if (GameObject.Find("Player"))
            {
                player = GameObject.Find("Player").transform;
            }
        }
    }

    private IEnumerator LoadLY()
    {
        yield return new WaitForSeconds(0.1f);
        // Integer overload, so the offsets run from -7 to 6 on x and z around the template.
        GameObject cloneobj = Instantiate(longYunShi, new Vector3(longYunShi.transform.position.x + Random.RandomRange(-7, 7), longYunShi.transform.position.y, longYunShi.transform.position.z + Random.RandomRange(-7, 7)), longYunShi.transform.rotation);

        // Clone attack is 1.5 times the boss's attack, truncated: 45 gives 67.
        cloneobj.GetComponent<LongYun>().gongji = (int)(GetComponent<GamePlayerInfo>().gongJi * 1.5f);

        cloneobj.SetActive(true);

        // Restarting itself yields one clone about every 0.1 s while the object is active.
        StartCoroutine(LoadLY());
    }

    IEnumerator JianSu()
    {
        yield return new WaitForSeconds(Random.RandomRange(5, 15));
        GameObject jslw = Instantiate(Resources.Load("long")) as GameObject;
        Destroy(jslw, 5);
        TiShi.msg = "远古巨龙释放了震耳欲聋的绝熄，你的速度大受影响！";
        // Scales the shared static speed, so casts compound. Two casts with no change elsewhere
        // leave 0.04 of the starting value.
        PlayerMove.speedValue *= 0.2f;
        StartCoroutine(JianSu());
    }

    private void OnTriggerEnter(Collider other)
    {

        //玩家普通攻击
        if (other.name == "PTGJXZ")
        {
            GameObject BDS = Instantiate(Resources.Load("BDS")) as GameObject;
            Destroy(BDS, 3);
            int damage = ClientControl.playerInfo.gongJi - GetComponent<GamePlayerInfo>().fangYu;
            if (damage <= 0)
            {
                damage = 1;
            }

            // Doubled damage applies here too, and the popup shows it.
            hp -= damage * 2;

            ui.GetComponent<MonsterUIText>().HPAnimation((damage * 2).ToString());
        }


        //玩家循命乾技能
        if (other.name == "XMQ")
        {
            GameObject BDS = Instantiate(Resources.Load("BDS")) as GameObject;
            Destroy(BDS, 3);
            // Attack is doubled before defense is subtracted, as in Boss: 50 × 2 - 30 = 70.
            int damage = ClientControl.playerInfo.gongJi * 2 - GetComponent<GamePlayerInfo>().fangYu;
            if (damage <= 0)
            {
                damage = 1;
            }

            hp -= damage;

            ui.GetComponent<MonsterUIText>().HPAnimation(damage.ToString());
        }
    }


    //碰撞检测
    private void OnTriggerStay(Collider other)
    {
        //玩家剑仙技能
        if (other.name == "JuFeng")
        {
            // Ticks once per 0.1 s spent inside JuFeng. NQ below ticks once per 0.3 s.
            jufengT += Time.deltaTime;
            if (jufengT > 0.1f && hp > 0)
            {
                GameObject BDS = Instantiate(Resources.Load("BDS")) as GameObject;
                Destroy(BDS, 3);
                int damage = ClientControl.playerInfo.gongJi - GetComponent<GamePlayerInfo>().fangYu;
                if (damage <= 0)
                {
                    damage = 1;
                }

                hp -= damage;

                ui.GetComponent<MonsterUIText>().HPAnimation(damage.ToString());
                jufengT = 0;
            }
        }


        //玩家九剑技能
        if (other.name == "NQ")
        {
            bllyT += Time.deltaTime;
            if (bllyT > 0.3f && hp>0)
            {
                GameObject BDS = Instantiate(Resources.Load("BDS")) as GameObject;
                Destroy(BDS, 3);
                int damage = ClientControl.playerInfo.gongJi - GetComponent<GamePlayerInfo>().fangYu;
                if (damage <= 0)
                {
                    damage = 1;
                }

                hp -= damage;

                ui.GetComponent<MonsterUIText>().HPAnimation(damage.ToString());
                bllyT = 0;
            }
        }


        //玩家技能释放 普通攻击
        if (other.name == "PTGJ")
        {
            Destroy(other.gameObject);
            GameObject BDS = Instantiate(Resources.Load("BDS")) as GameObject;
            Destroy(BDS, 3);
            int damage = ClientControl.playerInfo.gongJi - GetComponent<GamePlayerInfo>().fangYu;
            if (damage <= 0)
            {
                damage = 1;
            }

            hp -= damage;

            ui.GetComponent<MonsterUIText>().HPAnimation(damage.ToString());
        }


        //玩家普通攻击，技能吸血
        if (other.name == "PTGJHX")
        {
            // The projectile is destroyed on contact. The heal orb gets damage / 10 by integer
            // division.
            Destroy(other.gameObject);
            GameObject BDS = Instantiate(Resources.Load("BDS")) as GameObject;
            Destroy(BDS, 3);
            int damage = ClientControl.playerInfo.gongJi - GetComponent<GamePlayerInfo>().fangYu;
            if (damage <= 0)
            {
                damage = 1;
            }

            hp -= damage;

            ui.GetComponent<MonsterUIText>().HPAnimation(damage.ToString());

            GameObject HX = Instantiate(Resources.Load("huixue"), other.transform.position, other.transform.rotation) as GameObject;

            HX.GetComponent<HuiXue>().xueliang = damage / 10;
        }
    }
}
