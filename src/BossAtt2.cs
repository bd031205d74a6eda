/*
 * Drives a particle attack. Each frame the start speed sweeps from 5 to 25 over every second of
 * game time (Time.time 12.5 gives 15), and a BossAtt2 prefab is spawned every 0.1 s and kept for 3
 * s. Particles hitting Player deal 30 minus defense, floored at 1.
 */
using UnityEngine;

public class BossAtt2 : MonoBehaviour
{

    private float t;

    private float speed;

    private ParticleSystem par;

    private void OnEnable()
    {
        par = GetComponent<ParticleSystem>();
        speed = 5;
    }
    // Update is called once per frame
    void Update ()
    {
        speed = Mathf.Lerp(5, 25, Time.time % 1f);
        par.startSpeed = speed;
        t += Time.deltaTime;
        if(t>0.1f)
        {
            GameObject Att2 = Instantiate(Resources.Load("BossAtt2")) as GameObject;
            Destroy(Att2, 3);
            t = 0;
        }
    }

    private void OnParticleCollision(GameObject other)
    {
        if (other.name == "Player")
        {
            int damage = 30 - ClientControl.playerInfo.fangYu;
            if (damage <= 0)
            {
                damage = 1;
            }

            other.gameObject.GetComponent<PlayerMove>().hp -= damage;
        }
    }

}
