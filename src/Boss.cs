/*
 * Runs a dungeon boss. Start copies its hp, attack and defense from ClientControl.fbmsg into
 * GamePlayerInfo, builds a health bar under GameUI and starts two skill coroutines that restart
 * themselves. Update chases the player within 150 units or walks back to the spawn point, and
 * drives the dash of skill one once Att1 sets jinengTime. Att1 turns nav off before the dash and
 * Update turns it back on when the boss arrives, so these two steps must stay paired. Trigger
 * callbacks lower hp by the player's attack minus the boss's defense, floored at 1 and scaled per
 * skill. At hp 0, Update stops everything, shows the win panel and freezes time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Boss : MonoBehaviour
{
    /// <summary>
    /// Att1 disables nav for the dash, and Update on arrival or OnTriggerExit enables it again. The
    /// chase block in Update runs only while nav is enabled.
    /// </summary>
    public NavMeshAgent nav;
    private Transform player;
    public Animator ani;

    private Vector3 startPos;

    private bool zhuibu;

    /// <summary>
    /// Tick timers for the two damage-over-time skills in OnTriggerStay. Each one resets to 0 after
    /// a hit.
    /// </summary>
    private float jufengT;
    private float bllyT;

    private GameObject ui;

    /// <summary>
    /// Working health, copied from GamePlayerInfo in Start. Damage is applied here, not to
    /// GamePlayerInfo.hp.
    /// </summary>
    public int hp;
    private bool die;

    //施法判定
    public bool jinengTime;

    //第一个技能目标位置
    public Vector3 att1Pos;
    /// <summary>
    /// Homing marker spawned by Att1. Update moves it toward the player and destroys it when the
    /// boss reaches it.
    /// </summary>
    public GameObject att1Obj;
    /// <summary>
    /// Warning effect, active from the Att1 wind-up until the chase block runs again. While it is
    /// active, touching the player deals triple damage in OnTriggerEnter.
    /// </summary>
    public GameObject att1TX;

    public GameObject Att2Obj;


    //初始化数据
    private void Start()
    {
        // Stats come from ClientControl.fbmsg.boss, so that must be filled before this component
        // starts.
        GetComponent<GamePlayerInfo>().hp = ClientControl.fbmsg.boss.hp;
        GetComponent<GamePlayerInfo>().gongJi = ClientControl.fbmsg.boss.gongJi;
        GetComponent<GamePlayerInfo>().fangYu = ClientControl.fbmsg.boss.fangYu;
        jinengTime = false;
        die = false;
        hp = GetComponent<GamePlayerInfo>().hp;
        // Child 1 of the loaded health bar must hold the Slider. The slider's maximum is the
        // starting hp.
        ui = Instantiate(Resources.Load("BossUI")) as GameObject;
        ui.transform.SetParent(GameObject.Find("GameUI").transform);
        ui.transform.localScale = Vector3.one;
        ui.transform.GetChild(1).GetComponent<Slider>().maxValue = hp;
        ui.transform.GetChild(1).GetComponent<Slider>().value = hp;
        zhuibu = false;
        startPos = transform.position;
        // An object named Player must exist at this point; otherwise Find returns null and
        // .transform throws.
        player = GameObject.Find("Player").transform;

        // Each coroutine starts a new copy of itself at its end, so one call each keeps them
        // running until StopAllCoroutines on death.
        StartCoroutine(Att1());
        StartCoroutine(Att2());

    }

    //每帧更新状态
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            Debug.Log(111);
        }

        //技能飞行跟踪
        if(att1Obj != null)
        {
            // The marker homes on the player at 3 units per second, so the dash target follows a
            // moving player.
            att1Obj.transform.position = Vector3.MoveTowards(att1Obj.transform.position, player.position, Time.deltaTime*3);
        }

        //技能一释放
        if(jinengTime == true)
        {
            // att1Obj must be non-null here. Att1 assigns it before setting jinengTime.
            transform.LookAt(new Vector3(att1Obj.transform.position.x,transform.position.y, att1Obj.transform.position.z));
            // The boss dashes at 10 units per second toward a marker that moves at 3. In a
            // straight line it still closes on a fleeing player at a net 7 units per second.
            transform.position = Vector3.MoveTowards(transform.position, att1Obj.transform.position, Time.deltaTime*10);
            ani.SetBool("Att1", true);
            // Within 0.1 units the dash ends: the marker is removed, nav is back on and jinengTime
            // is cleared. That lets the chase block run again and hide att1TX.
            if (Vector3.Distance(transform.position, att1Obj.transform.position) < 0.1f)
            {
                Destroy(att1Obj);
                ani.SetBool("Att1", false);
                nav.enabled = true;
                jinengTime = false;
            }
        }

        

        // This block runs on every frame while hp is 0 or less, not only on the first such frame.
        if (hp <= 0)
        {
            if(nav.enabled == true)
            {
                nav.Stop();
            }
            // Stops Att1 and Att2, so no new skill starts during the death animation.
            StopAllCoroutines();
            hp = 0;
            die = true;
            if (ui != null)
            {
                ui.transform.GetChild(1).GetComponent<Slider>().value = hp;
                ui.transform.position = Camera.main.WorldToScreenPoint(transform.position + new Vector3(0, 4.5f, 0));
            }


            ani.SetBool("Die", true);
            Att2Obj.SetActive(false);
            att1TX.SetActive(false);
            //移除ui
            if (ui != null)
            {
                Destroy(ui);
            }

            //4秒后销毁自己
            Destroy(gameObject, 4);
            GameObject.Find("Player").GetComponent<PlayerMove>().win.SetActive(true);
            // A time scale of 0 sets Time.deltaTime to 0 and halts WaitForSeconds for the whole
            // game.
            Time.timeScale = 0;
        }
        

        if (ui != null)
        {
            ui.transform.GetChild(1).GetComponent<Slider>().value = hp;
            ui.transform.position = Camera.main.WorldToScreenPoint(transform.position + new Vector3(0, 4.5f, 0));
        }


        //巡逻和追逐
        if (nav.enabled == true && die == false &&jinengTime == false)
        {
            att1TX.SetActive(false);
            if (Vector3.Distance(transform.position, player.position) < 150)
            {
                if (zhuibu == false)
                {
                    zhuibu = true;
                }

                // Example: at 20 units the agent walks to the player. At 3 units it stops and
                // turns to face them, so it holds at 5 units.
                if (Vector3.Distance(transform.position, player.position) > 5)
                {
                    nav.Resume();
                    nav.SetDestination(player.position);
                    ani.SetBool("Walk", true);
                }
                else
                {
                    transform.LookAt(new Vector3(player.position.x, transform.position.y, player.position.z));
                    nav.Stop();
                    ani.SetBool("Walk", false);
                }
            }
            else
            {
                zhuibu = false;
                // Outside 150 units the boss heads home and stands still once it is within 1 unit
                // of startPos.
                if (Vector3.Distance(transform.position, startPos) < 1)
                {
                    nav.Stop();
                    ani.SetBool("Walk", false);
                }
                else
                {
                    nav.Resume();
                    nav.SetDestination(startPos);
                    ani.SetBool("Walk", true);
                }
            }
        }
    }


    //技能1
    IEnumerator Att1()
    {
        // Integer overload, so the wait is 7 to 11 whole seconds. The skill is cast only if the
        // player is within 15 units; otherwise the coroutine just reschedules.
        yield return new WaitForSeconds(Random.RandomRange(7, 12));
        Debug.Log("123");
        if(Vector3.Distance(transform.position,player.position)<15)
        {
            // Turning nav off also suspends the chase block in Update for the wind-up and the
            // dash.
            nav.enabled = false;
            // The target is the player's position at cast time. The marker homes on the player
            // from there.
            att1Pos = player.position;
            GameObject MB1 = Instantiate(Resources.Load("BossMB"), att1Pos, transform.rotation) as GameObject;
            att1Obj = MB1;
            MB1.transform.localEulerAngles = new Vector3(-90, 0, 0);

            GameObject Att1J = Instantiate(Resources.Load("BossAtt1J")) as GameObject;
            Destroy(Att1J, 3);

            transform.LookAt(new Vector3(MB1.transform.position.x, transform.position.y, MB1.transform.position.z));
            att1TX.SetActive(true);
            // Two-second wind-up with att1TX showing before the dash begins.
            yield return new WaitForSeconds(2);

            //技能开始释放
            jinengTime = true;

            GameObject Att1 = Instantiate(Resources.Load("BossAtt1")) as GameObject;
            Destroy(Att1, 5);
            
        }

        
        // Each pass starts a fresh coroutine instead of looping.
        StartCoroutine(Att1());
    }

    //技能2
    public IEnumerator Att2()
    {
        // Waits 15 to 19 s, shows Att2Obj for 6 to 9 s, hides it and then repeats.
        yield return new WaitForSeconds(Random.RandomRange(15, 20));
        Att2Obj.SetActive(true);
        yield return new WaitForSeconds(Random.RandomRange(6, 10));
        Att2Obj.SetActive(false);
        StartCoroutine(Att2());
    }


    //碰撞检测
    private void OnTriggerEnter(Collider other)
    {

        //玩家普通攻击
        if (other.name == "PTGJXZ")
        {
            GameObject BDS = Instantiate(Resources.Load("BDS")) as GameObject;
            Destroy(BDS, 3);
            // Example: player attack 50 against defense 60 gives -10, which is floored to 1.
            int damage = ClientControl.playerInfo.gongJi - GetComponent<GamePlayerInfo>().fangYu;
            if (damage <= 0)
            {
                damage = 1;
            }

            // This hit deals double damage, and the popup shows it.
            hp -= damage * 2;

            ui.GetComponent<MonsterUIText>().HPAnimation((damage * 2).ToString());
        }

        //Boss技能碰玩家
        if (other.name == "Player"&&att1TX.activeSelf==true)
        {
            int damage = GetComponent<GamePlayerInfo>().gongJi - ClientControl.playerInfo.fangYu;
            if (damage <= 0)
            {
                damage = 1;
            }

            other.gameObject.GetComponent<PlayerMove>().hp -= damage*3;


        }

        //玩家循命乾技能
        if (other.name == "XMQ")
        {
            GameObject BDS = Instantiate(Resources.Load("BDS")) as GameObject;
            Destroy(BDS, 3);
            // Attack is doubled before defense is subtracted: 50 × 2 - 30 = 70. LYControl names
            // its clones XMQ, so those clones land here.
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
            // Time adds up only while a JuFeng collider stays inside, giving one hit per 0.1 s.
            // JianXianKan renames its own object JuFeng. NQ below works the same way at 0.3 s.
            jufengT += Time.deltaTime;
            if (jufengT > 0.1f&&hp>0)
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
            if (bllyT > 0.3f&&hp>0)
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
            // The projectile is destroyed on contact, so it deals damage once.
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

            GameObject HX = Instantiate(Resources.Load("huixue"), other.transform.position,other.transform.rotation) as GameObject;
            // The heal is a tenth of the damage by integer division. 25 gives 2, and anything
            // under 10 gives 0, which HuiXue raises to 1.
            HX.GetComponent<HuiXue>().xueliang = damage / 10;
        }


        //移动贪心 B1
        if (other.name == "TangXin1")
        {
            Destroy(other.gameObject);
            GameObject BDS = Instantiate(Resources.Load("BDS")) as GameObject;
            Destroy(BDS, 3);
            // Attack is doubled before defense is subtracted, and the same heal orb as PTGJHX
            // follows.
            int damage = ClientControl.playerInfo.gongJi*2 - GetComponent<GamePlayerInfo>().fangYu;
            if (damage <= 0)
            {
                damage = 1;
            }

            hp -= damage;

            ui.GetComponent<MonsterUIText>().HPAnimation(damage.ToString());

            GameObject HX = Instantiate(Resources.Load("huixue"), other.transform.position, other.transform.rotation) as GameObject;
            HX.GetComponent<HuiXue>().xueliang = damage / 10;
        }

        //移动贪心 B2
        if (other.name == "TangXin2")
        {
            Destroy(other.gameObject);
            GameObject BDS = Instantiate(Resources.Load("BDS")) as GameObject;
            Destroy(BDS, 3);
            // Attack is quadrupled before defense is subtracted. This one spawns no heal orb.
            int damage = ClientControl.playerInfo.gongJi*4 - GetComponent<GamePlayerInfo>().fangYu;
            if (damage <= 0)
            {
                damage = 1;
            }

            hp -= damage;

            ui.GetComponent<MonsterUIText>().HPAnimation(damage.ToString());
        }

    }

    private void OnTriggerExit(Collider other)
    {
        //玩家剑仙技能
        if (other.name == "JuFeng")
        {
            // Turns nav back on when a JuFeng object leaves, whatever the value of jinengTime.
            nav.enabled = true;
        }
    }


}
