/*
 * Waits 3 seconds, renames itself "XMQ", then chases the object named Player at up to 25 units per
 * second. It destroys itself when it touches a collider named Player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class XMQ : MonoBehaviour
{
    /// <summary>
    /// 多少消失
    /// </summary>
    public int Count;

    private Transform player;
    private bool canMove = false;

    // Use this for initialization
    void Start()
    {
        player = GameObject.Find("Player").transform;
        StartCoroutine(Load());
    }

    // Update is called once per frame
    void Update()
    {
        if (canMove) transform.position = Vector3.MoveTowards(transform.position, player.position, Time.deltaTime * 25f);
    }

    IEnumerator Load()
    {
        // Until canMove becomes true, both trigger handlers ignore contact.
        yield return new WaitForSeconds(3);
        gameObject.name = "XMQ";
        canMove = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (canMove)
        {
            if (other.name == "Player")
            {
                Destroy(gameObject);
            }
        }
    }
    /// <summary>
    /// Stay also catches a player who was already overlapping when canMove flipped, a case that
    /// Enter would miss.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (canMove)
        {
            if (other.name == "Player")
            {
                Destroy(gameObject);
            }
        }
    }
}
