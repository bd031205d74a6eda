/*
 * Runs one enemy from spawn to removal. Start copies stats from ClientControl.fbmsg.monster into
 * the attached GamePlayerInfo, builds a health bar under GameUI and starts LoadPD, which keeps
 * cloning pd as a PaoDan aimed at the Player. Each frame, Update sets the agent speed, steers
 * toward the player while in chase range and otherwise toward startPos (gameType "0") or the
 * ChuKou object, and keeps the bar on screen. The trigger handlers subtract damage from hp, using
 * the player's gongJi against this monster's fangYu, and may queue one MonsterIns in gameType "0".
 * Once hp reaches 0, Update removes the agent and collider, may send a reward message in gameType
 * "1", adds to MonsterControl.glCount and destroys the object two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
public class Monster : MonoBehaviour {
    /// <summary>
    /// Update checks GetComponent&lt;NavMeshAgent&gt;() but then drives this reference, so it
    /// should point at the agent on this object. Once the death branch destroys that agent, the
    /// checks skip all movement code.
    /// </summary>
    public NavMeshAgent nav;
    private Transform player;
    public Animator ani;
    /// <summary>
    /// Position recorded in Start. In gameType "0" the monster walks back here when the player is
    /// out of range, and a lethal hit with no active Boss spawns MonsterIns here.
    /// </summary>
    private Vector3 startPos;
    public GameObject pd;
    /// <summary>
    /// True while the player is within chase range and false otherwise.
    /// </summary>
    private bool zhuibu;
    /// <summary>
    /// Seconds spent inside a JuFeng trigger since the last hit. It is reset only after a hit, not
    /// on exit, so leftover time carries into the next overlap.
    /// </summary>
    private float jufengT;
    /// <summary>
    /// Set by the JuFeng branch of OnTriggerStay and cleared at the end of every Update. Trigger
    /// callbacks run before Update in a frame, so movement is skipped only in frames where the
    /// overlap was just reported.
    /// </summary>
    private bool isJF;
    /// <summary>
    /// Same timer as jufengT, used for the NQ trigger.
    /// </summary>
    private float bllyT;
    /// <summary>
    /// Instance of the MonsterUI resource. Child 1 holds the Slider, and the root holds
    /// MonsterUIText. After Destroy it compares equal to null, which the null checks in Update rely
    /// on.
    /// </summary>
    public GameObject ui;
    /// <summary>
    /// Working health, copied from GamePlayerInfo in Start and lowered by the trigger handlers.
    /// Update treats any value of 0 or below as death and clamps it to 0.
    /// </summary>
    public int hp;
    private bool die;
    /// <summary>
    /// Toggled by the visibility callbacks; Update shows or hides the bar from it.
    /// </summary>
    public bool canshowHP;
    /// <summary>
    /// Destination in game types other than "0" when the player is out of range.
    /// </summary>
    public Transform chukou;
    /// <summary>
    /// Ensures at most one MonsterIns is spawned, even though several triggers can land lethal
    /// hits.
    /// </summary>
    bool insTrue = false;
    // Use this for initialization
    void Start () {
        // Instantiate appends "(Clone)" to names, so this gives every instance the same fixed
        // name.
        gameObject.name = "Monster";
        // GameObject.Find returns null when no active object has that name, and .transform then
        // throws.
        chukou = GameObject.Find("ChuKou").transform;

        // Values are read from the shared static fbmsg, so monsters spawned while it is unchanged
        // all start with identical stats.
        GetComponent<GamePlayerInfo>().hp = ClientControl.fbmsg.monster.hp;
        GetComponent<GamePlayerInfo>().gongJi = ClientControl.fbmsg.monster.gongJi;
        GetComponent<GamePlayerInfo>().fangYu = ClientControl.fbmsg.monster.fangYu;

        isJF = false;
        die = false;
        hp = GetComponent<GamePlayerInfo>().hp;
        // SetParent keeps world scale by default, so localScale is reset to one to undo any
        // scaling from the canvas.
        ui = Instantiate(Resources.Load("MonsterUI")) as GameObject;
        ui.transform.SetParent(GameObject.Find("GameUI").transform);
        ui.transform.localScale = Vector3.one;
        // maxValue is set before value because a Slider clamps value to the current maximum, which
        // is 1 by default.
        ui.transform.GetChild(1).GetComponent<Slider>().maxValue = hp;
        ui.transform.GetChild(1).GetComponent<Slider>().value = hp;
        zhuibu = false;
        startPos = transform.position;
        player = GameObject.Find("Player").transform;
        // LoadPD restarts itself, so this one call keeps the shooting loop alive until
        // StopAllCoroutines.
        StartCoroutine(LoadPD());
    }
    private void Update()
    {
        if (GetComponent<NavMeshAgent>())
        {
            // Speed scales with yiSu. For example, yiSu 40 gives 0.125 × 40 = 5 units per second.
            nav.speed = 0.125f*GetComponent<GamePlayerInfo>().yiSu;
        }
        // Runs every frame while hp is 0 or below, until the delayed Destroy fires. The ui block
        // inside runs only on the first such frame, because ui is destroyed at the end of that
        // frame and then reads as null.
        if (hp <= 0)
        {
            // Removing the agent and collider stops movement, ends all trigger callbacks and makes
            // every later movement check fail.
            if (GetComponent<NavMeshAgent>())
            {
                Destroy(GetComponent<NavMeshAgent>());
            }
            if (GetComponent<CapsuleCollider>())
            {
                Destroy(GetComponent<CapsuleCollider>());
            }
            // Stops the LoadPD chain so a dead monster no longer fires.
            StopAllCoroutines();
            hp = 0;
            ani.SetBool("Die", true);
           if(ui!=null)
            {
                if (ClientControl.gameType == "1")
                {
                    // The int overload excludes the upper bound, so roll is 0 to 1000. For
                    // example, with yincangjianglibaolv 50 and jianglibaolv 200, rolls 0–50 send
                    // the yincangjiangli message, 51–250 the jiangli message, and higher rolls
                    // send nothing. int.Parse throws if either rate is not numeric.
                    int roll = UnityEngine.Random.RandomRange(0, 1001);
                    if (roll <= int.Parse(ClientControl.fbmsg.yincangjianglibaolv))
                    {
                        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().
                        SendMsg("[获取妖灵]" + OnTimePlayer.zhanghao + "|" + ClientControl.fbmsg.yincangjiangli);
                    }
                    else if (roll <= int.Parse(ClientControl.fbmsg.jianglibaolv)+int.Parse(ClientControl.fbmsg.yincangjianglibaolv))
                    {
                        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().
                        SendMsg("[获取金币]" + OnTimePlayer.zhanghao + "|" + ClientControl.fbmsg.jiangli);
                    }
                  
                }
                Destroy(ui);
                // Removes whichever child is last under the monster at the moment of death.
                Destroy(transform.GetChild(transform.childCount - 1).gameObject);
                // GameObject.Find skips inactive objects, so the Boss check passes until Boss is
                // activated here. That stops the effect and prompt from repeating on later kills
                // past 30.
                GameObject.Find("Player").GetComponent<MonsterControl>().glCount += 1;
                if (GameObject.Find("Player").GetComponent<MonsterControl>().glCount >= 30 && !GameObject.Find("Boss"))
                {
                    Debug.Log(GameObject.Find("Player").GetComponent<MonsterControl>().glCount);
                    GameObject ps = Instantiate(Resources.Load("BossAtt1J") )as GameObject;
                    Destroy(ps,3);
                    GameObject.Find("Player").GetComponent<MonsterControl>().tishi.SetActive(true);
                    GameObject.Find("Player").GetComponent<MonsterControl>().Boss.SetActive(true);
                    Destroy(GameObject.Find("Player").GetComponent<MonsterControl>().tishi, 5);
                }
                   
                print("死了");
            }
            // Called on each frame of the death window; the first scheduled destroy wins and
            // leaves about two seconds for the Die animation.
            Destroy(gameObject,2);
        }
       if(ui!=null)
        {
            if (canshowHP)
            {
                ui.SetActive(true);
            }
            else
            {
                ui.SetActive(false);
            }
            // The bar mirrors hp and sits 1.8 units above the monster's pivot, converted to screen
            // coordinates every frame.
            ui.transform.GetChild(1).GetComponent<Slider>().value = hp;
            ui.transform.position = Camera.main.WorldToScreenPoint(transform.position + new Vector3(0, 1.8f, 0));
        }
       
        // Re-enabling the agent every frame is what undoes the JuFeng disable once isJF has been
        // cleared.
        if (!die&&!isJF&&GetComponent<NavMeshAgent>())
        {
            nav.enabled = true;
            float chaseRange = 15;
            // An active Boss widens chase range from 15 to 150, pulling nearly every monster
            // toward the player.
            if (GameObject.Find("Boss"))chaseRange = 150;
            if (Vector3.Distance(transform.position,player.position)< chaseRange)
            {
                if (!zhuibu)
                {
                    zhuibu = true;
                    
                }
                // Beyond 3 units the monster chases. Within 3 it halts and turns toward the
                // player, using its own y so it does not tilt.
                if (Vector3.Distance(transform.position, player.position)> 3)
                {
                    nav.Resume();
                    nav.SetDestination(player.position);
                    ani.SetBool("Run", true);
                }
                else
                {
                    transform.LookAt(new Vector3(player.position.x, transform.position.y, player.position.z));
                    nav.Stop();
                    ani.SetBool("Run", false);
                }
            }
            else
            {
                zhuibu = false;

                // Out of range, gameType "0" sends the monster home to startPos. Any other type
                // sends it to chukou, where the ChuKou trigger removes it in gameType "1". Within
                // 1 unit of the target it stops and idles.
                if (ClientControl.gameType == "0")
                {
                    if (Vector3.Distance(transform.position, startPos) < 1)
                    {
                        nav.Stop();
                        ani.SetBool("Run", false);
                    }
                    else
                    {
                        nav.Resume();
                        nav.SetDestination(startPos);
                        ani.SetBool("Run", true);
                    }
                }
                else
                {
                    if (Vector3.Distance(transform.position, chukou.position) < 1)
                    {
                        nav.Stop();
                        ani.SetBool("Run", false);
                    }
                    else
                    {
                        nav.Resume();
                        nav.SetDestination(chukou.position);
                        ani.SetBool("Run", true);
                    }
                }
                
            }
        }
        // Cleared after use, so only a fresh JuFeng overlap report can block movement again.
        isJF = false;
    }

    /// <summary>
    /// Visibility callbacks need a Renderer on this object and count any camera, the editor scene
    /// view included.
    /// </summary>
    private void OnBecameVisible()
    {
        print("123123213");
        canshowHP = true;
    }
    private void OnBecameInvisible()
    {
        print("123123213");
        canshowHP = false;
    }
    /// <summary>
    /// After a random delay, fires only if the player is within 10 units and the agent is enabled,
    /// which skips shots while spinning in JuFeng. Each run ends by starting a fresh instance, so
    /// exactly one chain runs at a time.
    /// </summary>
    IEnumerator LoadPD()
    {
        // The float overload of RandomRange includes both bounds.
        yield return new WaitForSeconds(Random.RandomRange(0.3f, 1.5f));
        if (Vector3.Distance(transform.position,player.position)<10)
        {
            if (nav.enabled)
            {
                GameObject ps = Instantiate(Resources.Load("PDS")) as GameObject;
                Destroy(ps, 3);
                // The clone takes pd's world position and rotation, so pd acts as both template
                // and spawn point. It is activated in case the template is inactive.
                GameObject shell = Instantiate(pd,pd.transform.position,pd.transform.rotation);
                shell.SetActive(true);
                shell.GetComponent<PaoDan>().player = player;
                shell.GetComponent<PaoDan>().gongji = this.GetComponent<GamePlayerInfo>().gongJi;
            }
        }
        StartCoroutine(LoadPD());
    }
    /// <summary>
    /// /////////////触发器//////////////////
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerStay(Collider other)
    {
        // OnTriggerStay runs once per physics step, where Time.deltaTime equals the fixed step.
        // With the default 0.02 s step, the monster spins 10° per step and takes a hit about every
        // 15–16 steps.
        if (other.name == "JuFeng")
        {
            isJF = true;
            nav.enabled = false;
            transform.RotateAround(transform.position, Vector3.up, Time.deltaTime * 500);
            jufengT = jufengT + Time.deltaTime;
            if (jufengT > 0.3f&&hp>0)
            {
                GameObject bd = Instantiate(Resources.Load("BDS")) as GameObject;
                Destroy(bd, 3);
                // Damage is the player's gongJi minus this monster's fangYu, with a minimum of 1.
                // For example, 30 − 12 = 18, and 10 − 12 gives 1.
                int jf = ClientControl.playerInfo.gongJi - GetComponent<GamePlayerInfo>().fangYu;
                if (jf <= 0)
                {
                    jf = 1;
                }
                // A small upward velocity on each hit gives the spinning monster a lift.
                GetComponent<Rigidbody>().velocity = new Vector3(0, 0.5f, 0);
                hp = hp - jf;
                ui.GetComponent<MonsterUIText>().HPAnimation(jf.ToString());
                // MonsterIns fields are set right after Instantiate, so its Awake and OnEnable
                // still see the defaults and only its Start sees these values. With an active Boss
                // it spawns at Boss + (5, 0, 5); otherwise at startPos.
                if (hp <= 0)
                {
                    if (GameObject.Find("Boss"))
                    {
                        Debug.Log(11123);
                        if (ClientControl.gameType == "0"&&!insTrue)//副本
                        {
                            insTrue = true;
                            GameObject monins = Instantiate(Resources.Load("MonsterIns")) as GameObject;
                            monins.GetComponent<MonsterIns>().time = 0.5f;
                            monins.GetComponent<MonsterIns>().pos = GameObject.Find("Boss").transform.position + new Vector3(5, 0, 5);
                            monins.GetComponent<MonsterIns>().rot = this.transform.rotation;
                        }
                    }
                    else
                    {
                        if (ClientControl.gameType == "0" && !insTrue)//副本
                        {
                            insTrue = true;
                            GameObject monins = Instantiate(Resources.Load("MonsterIns")) as GameObject;
                            monins.GetComponent<MonsterIns>().time = 0.5f;
                            monins.GetComponent<MonsterIns>().pos = startPos;
                            monins.GetComponent<MonsterIns>().rot = this.transform.rotation;
                        }
                    }
                    
                }
                jufengT = 0;
            }
            
        }
        // Same timed damage as JuFeng, but without spinning, lift or disabling the agent.
        if (other.name == "NQ")
        {
            bllyT = bllyT + Time.deltaTime;
            if (bllyT > 0.3f&& hp > 0)
            {
                GameObject bd = Instantiate(Resources.Load("BDS")) as GameObject;
                Destroy(bd, 3);
                int jf = ClientControl.playerInfo.gongJi - GetComponent<GamePlayerInfo>().fangYu;
                if (jf <= 0)
                {
                    jf = 1;
                }
                hp = hp - jf;
                ui.GetComponent<MonsterUIText>().HPAnimation(jf.ToString());
                if (hp <= 0)
                {
                    if (GameObject.Find("Boss"))
                    {
                        Debug.Log(11123);
                        if (ClientControl.gameType == "0" && !insTrue)//副本
                        {
                            insTrue = true;
                            GameObject monins = Instantiate(Resources.Load("MonsterIns")) as GameObject;
                            monins.GetComponent<MonsterIns>().time = 0.5f;
                            monins.GetComponent<MonsterIns>().pos = GameObject.Find("Boss").transform.position + new Vector3(5, 0, 5);
                            monins.GetComponent<MonsterIns>().rot = this.transform.rotation;
                        }
                    }
                    else
                    {
                        if (ClientControl.gameType == "0" && !insTrue )//副本
                        {
                            insTrue = true;
                            GameObject monins = Instantiate(Resources.Load("MonsterIns")) as GameObject;
                            monins.GetComponent<MonsterIns>().time = 0.5f;
                            monins.GetComponent<MonsterIns>().pos = startPos;
                            monins.GetComponent<MonsterIns>().rot = this.transform.rotation;
                        }
                    }
                }
                bllyT = 0;
            }

        }
        // The hitting object is destroyed, so each one deals a single hit. There is no hp > 0
        // check here, unlike the timed branches.
        if (other.name =="PTGJ")
        {
            Destroy(other.gameObject);
            GameObject bd = Instantiate(Resources.Load("BDS")) as GameObject;
            Destroy(bd, 3);
            int jf = ClientControl.playerInfo.gongJi - GetComponent<GamePlayerInfo>().fangYu;
            if (jf <= 0)
            {
                jf = 1;
            }
            hp = hp - jf;
            ui.GetComponent<MonsterUIText>().HPAnimation(jf.ToString());
            if (hp <= 0)
            {
                if (GameObject.Find("Boss"))
                {
                    Debug.Log(11123);
                    if (ClientControl.gameType == "0" && !insTrue)//副本
                    {
                        insTrue = true;
                        GameObject monins = Instantiate(Resources.Load("MonsterIns")) as GameObject;
                        monins.GetComponent<MonsterIns>().time = 0.5f;
                        monins.GetComponent<MonsterIns>().pos = GameObject.Find("Boss").transform.position + new Vector3(5, 0, 5);
                        monins.GetComponent<MonsterIns>().rot = this.transform.rotation;
                    }
                }
                else
                {
                    if (ClientControl.gameType == "0" && !insTrue)//副本
                    {
                        insTrue = true;
                        GameObject monins = Instantiate(Resources.Load("MonsterIns")) as GameObject;
                        monins.GetComponent<MonsterIns>().time = 0.5f;
                        monins.GetComponent<MonsterIns>().pos = startPos;
                        monins.GetComponent<MonsterIns>().rot = this.transform.rotation;
                    }
                }
            }
        }
        // Like PTGJ, but it also spawns huixue at the projectile's position.
        if (other.name == "PTGJHX")
        {

            Destroy(other.gameObject);
            GameObject bd = Instantiate(Resources.Load("BDS")) as GameObject;
            Destroy(bd, 3);
            int jf = ClientControl.playerInfo.gongJi - GetComponent<GamePlayerInfo>().fangYu;
            if (jf <= 0)
            {
                jf = 1;
            }
            hp = hp - jf;
            // other stays usable after Destroy because destruction is deferred to the end of the
            // frame.
            GameObject hx = Instantiate(Resources.Load("huixue"), other.transform.position, other.transform.rotation) as GameObject;
            // Integer division: 18 damage gives xueliang 1, and anything under 10 gives 0.
            hx.GetComponent<HuiXue>().xueliang = jf / 10;
            ui.GetComponent<MonsterUIText>().HPAnimation(jf.ToString());
            if (hp <= 0)
            {
                if (GameObject.Find("Boss"))
                {
                    Debug.Log(11123);
                    if (ClientControl.gameType == "0" && !insTrue)//副本
                    {
                        insTrue = true;
                        GameObject monins = Instantiate(Resources.Load("MonsterIns")) as GameObject;
                        monins.GetComponent<MonsterIns>().time = 0.5f;
                        monins.GetComponent<MonsterIns>().pos = GameObject.Find("Boss").transform.position + new Vector3(5, 0, 5);
                        monins.GetComponent<MonsterIns>().rot = this.transform.rotation;
                    }
                }
                else
                {
                    if (ClientControl.gameType == "0" && !insTrue)//副本
                    {
                        insTrue = true;
                        GameObject monins = Instantiate(Resources.Load("MonsterIns")) as GameObject;
                        monins.GetComponent<MonsterIns>().time = 0.5f;
                        monins.GetComponent<MonsterIns>().pos = startPos;
                        monins.GetComponent<MonsterIns>().rot = this.transform.rotation;
                    }
                }
            }
        }
        if (other.name == "TangXin1")
        {
            Destroy(other.gameObject);
            GameObject bd = Instantiate(Resources.Load("BDS")) as GameObject;
            Destroy(bd, 3);
            // Uses double gongJi. For example, 30 × 2 − 12 = 48, which gives xueliang 4.
            int jf = ClientControl.playerInfo.gongJi*2 - GetComponent<GamePlayerInfo>().fangYu;
            if (jf <= 0)
            {
                jf = 1;
            }
            hp = hp - jf;
            GameObject hx = Instantiate(Resources.Load("huixue"), other.transform.position, other.transform.rotation) as GameObject;
            hx.GetComponent<HuiXue>().xueliang = jf / 10;
            ui.GetComponent<MonsterUIText>().HPAnimation(jf.ToString());
            if (hp <= 0)
            {
                if (GameObject.Find("Boss"))
                {
                    Debug.Log(11123);
                    if (ClientControl.gameType == "0" && !insTrue)//副本
                    {
                        insTrue = true;
                        GameObject monins = Instantiate(Resources.Load("MonsterIns")) as GameObject;
                        monins.GetComponent<MonsterIns>().time = 0.5f;
                        monins.GetComponent<MonsterIns>().pos = GameObject.Find("Boss").transform.position + new Vector3(5, 0, 5);
                        monins.GetComponent<MonsterIns>().rot = this.transform.rotation;
                    }
                }
                else
                {
                    if (ClientControl.gameType == "0" && !insTrue)//副本
                    {
                        insTrue = true;
                        GameObject monins = Instantiate(Resources.Load("MonsterIns")) as GameObject;
                        monins.GetComponent<MonsterIns>().time = 0.5f;
                        monins.GetComponent<MonsterIns>().pos = startPos;
                        monins.GetComponent<MonsterIns>().rot = this.transform.rotation;
                    }
                }
            }
        }
        if (other.name == "TangXin2")
        {
            Destroy(other.gameObject);
            GameObject bd = Instantiate(Resources.Load("BDS")) as GameObject;
            Destroy(bd, 3);
            // Uses four times gongJi, e.g. 30 × 4 − 12 = 108, and spawns no huixue.
            int jf = ClientControl.playerInfo.gongJi * 4 - GetComponent<GamePlayerInfo>().fangYu;
            if (jf <= 0)
            {
                jf = 1;
            }
            hp = hp - jf;
            ui.GetComponent<MonsterUIText>().HPAnimation(jf.ToString());
            if (hp <= 0)
            {
                if (GameObject.Find("Boss"))
                {
                    Debug.Log(11123);
                    if (ClientControl.gameType == "0" && !insTrue)//副本
                    {
                        insTrue = true;
                        GameObject monins = Instantiate(Resources.Load("MonsterIns")) as GameObject;
                        monins.GetComponent<MonsterIns>().time = 0.5f;
                        monins.GetComponent<MonsterIns>().pos = GameObject.Find("Boss").transform.position + new Vector3(5, 0, 5);
                        monins.GetComponent<MonsterIns>().rot = this.transform.rotation;
                    }
                }
                else
                {
                    if (ClientControl.gameType == "0" && !insTrue)//副本
                    {
                        insTrue = true;
                        GameObject monins = Instantiate(Resources.Load("MonsterIns")) as GameObject;
                        monins.GetComponent<MonsterIns>().time = 0.5f;
                        monins.GetComponent<MonsterIns>().pos = startPos;
                        monins.GetComponent<MonsterIns>().rot = this.transform.rotation;
                    }
                }
            }
        }
    }

    /// <summary>
    /// OnTriggerEnter fires once per entry, so these hits do not repeat while the overlap lasts.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "PTGJXZ")
        {
            GameObject bd = Instantiate(Resources.Load("BDS")) as GameObject;
            Destroy(bd, 3);
            // The minimum of 1 is applied before doubling, so this hit always takes at least 2.
            // For example, 30 − 12 = 18 gives 36.
            int jf = ClientControl.playerInfo.gongJi - GetComponent<GamePlayerInfo>().fangYu;
            if (jf <= 0)
            {
                jf = 1;
            }
            hp = hp - jf*2;
            
            ui.GetComponent<MonsterUIText>().HPAnimation((jf*2).ToString());
            if (hp <= 0)
            {
                if (GameObject.Find("Boss"))
                {
                    Debug.Log(11123);
                    if (ClientControl.gameType == "0" && !insTrue)//副本
                    {
                        insTrue = true;
                        GameObject monins = Instantiate(Resources.Load("MonsterIns")) as GameObject;
                        monins.GetComponent<MonsterIns>().time = 0.5f;
                        monins.GetComponent<MonsterIns>().pos = GameObject.Find("Boss").transform.position + new Vector3(5, 0, 5);
                        monins.GetComponent<MonsterIns>().rot = this.transform.rotation;
                    }
                }
                else
                {
                    if (ClientControl.gameType == "0" && !insTrue)//副本
                    {
                        insTrue = true;
                        GameObject monins = Instantiate(Resources.Load("MonsterIns")) as GameObject;
                        monins.GetComponent<MonsterIns>().time = 0.5f;
                        monins.GetComponent<MonsterIns>().pos = startPos;
                        monins.GetComponent<MonsterIns>().rot = this.transform.rotation;
                    }
                }
            }
        }
        // In gameType "1" the monster is removed at once on reaching ChuKou. It skips the death
        // branch, so glCount and the reward roll are untouched and only tongGuanMonsterCount
        // rises.
        if (other.name == "ChuKou")
        {
            if (ClientControl.gameType != "1")
            {
                return;
            }
            if (ui != null)
            {
                Destroy(ui);
            }
            GameObject.Find("Player").GetComponent<MonsterControl>().tongGuanMonsterCount += 1;
            Destroy(gameObject);

        }
      
        if (other.name == "XMQ")
        {
            GameObject bd = Instantiate(Resources.Load("BDS")) as GameObject;
            Destroy(bd, 3);
            // The product is computed as a float and truncated back to int before fangYu is
            // subtracted. The object is not destroyed, so each entry hits again.
            int jf = (int)(ClientControl.playerInfo.gongJi*2f) - GetComponent<GamePlayerInfo>().fangYu;
            if (jf <= 0)
            {
                jf = 1;
            }
            hp = hp - jf;
            ui.GetComponent<MonsterUIText>().HPAnimation(jf.ToString());
            if (hp <= 0)
            {
                if (GameObject.Find("Boss"))
                {
                    Debug.Log(11123);
                    if (ClientControl.gameType == "0" && !insTrue)//副本
                    {
                        insTrue = true;
                        GameObject monins = Instantiate(Resources.Load("MonsterIns")) as GameObject;
                        monins.GetComponent<MonsterIns>().time = 0.5f;
                        monins.GetComponent<MonsterIns>().pos = GameObject.Find("Boss").transform.position + new Vector3(5, 0, 5);
                        monins.GetComponent<MonsterIns>().rot = this.transform.rotation;
                    }
                }
                else
                {
                    if (ClientControl.gameType == "0" && !insTrue)//副本
                    {
                        insTrue = true;
                        GameObject monins = Instantiate(Resources.Load("MonsterIns")) as GameObject;
                        monins.GetComponent<MonsterIns>().time = 0.5f;
                        monins.GetComponent<MonsterIns>().pos = startPos;
                        monins.GetComponent<MonsterIns>().rot = this.transform.rotation;
                    }
                }
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.name == "JuFeng")
        {
            // Leaving JuFeng restores the agent, though Update would also re-enable it in the
            // first frame where isJF stays false.
            nav.enabled = true;
            isJF = false;
        }
    }
}
