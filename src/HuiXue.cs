/*
 * Heal orb that flies toward a point 0.5 units above the player at 15 units per second. On
 * touching Player it adds xueliang, raised to at least 1, to the player's hp and caps it at
 * ClientControl.playerInfo.hp. Then it destroys itself.
 */
using UnityEngine;

public class HuiXue : MonoBehaviour
{
    private Transform player;
    public int xueliang;
    // Use this for initialization
    void Start () {
        player = GameObject.Find("Player").transform;
	}
	
	// Update is called once per frame
	void Update () {
        if (player != null)
        {
            transform.position = Vector3.MoveTowards(transform.position, player.position + new Vector3(0, 0.5f,0), Time.deltaTime * 15);
        }
	}

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.name == "Player")
        {
            if (xueliang < 1)
            {
                xueliang = 1;
            }

            other.GetComponent<PlayerMove>().hp += xueliang;

            if (other.GetComponent<PlayerMove>().hp > ClientControl.playerInfo.hp)
            {
                other.GetComponent<PlayerMove>().hp = ClientControl.playerInfo.hp;
            }

            Destroy(gameObject);
        }
    }
}
