/*
 * Uses the same charge scheme as the other charge skill: 5 charges at start, one more every 4
 * seconds up to 6, a countdown text and six indicators. Each use spawns one copy of model that
 * lives 8 seconds, passes it a running use number through its XMQ component, plays a loaded sound
 * and pushes Player forward by 100.
 */
using UnityEngine;
using UnityEngine.UI;

public class Att_XiongMaoQuan : MonoBehaviour {

    public int coumt;

    public GameObject model;

    public GameObject _audio;

    public int sfCount;

    // Use this for initialization
    void Start () {
        sfCount = 5;
    }


    private float t = 4;
    public Text jnText;
    public GameObject n1;
    public GameObject n2;
    public GameObject n3;
    public GameObject n4;
    public GameObject n5;
    public GameObject n6;
    // Update is called once per frame
    void Update () {
        // While fewer than six charges are held, t counts down and each time it hits zero a charge
        // is added and the 4-second wait restarts.
        if (sfCount < 6)
        {
            t -= Time.deltaTime;
            if (t <= 0)
            {
                sfCount++;
                t = 4;
            }
            jnText.gameObject.SetActive(true);
            jnText.text = (t).ToString("0.0");
        }
        else
        {
            jnText.gameObject.SetActive(false);
        }

        // Indicator nk is active only while sfCount is at least k.
        if (sfCount >= 1)
        {
            n1.SetActive(true);
        }
        else
        {
            n1.SetActive(false);
        }
        if (sfCount >= 2)
        {
            n2.SetActive(true);
        }
        else
        {
            n2.SetActive(false);
        }
        if (sfCount >= 3)
        {
            n3.SetActive(true);
        }
        else
        {
            n3.SetActive(false);
        }
        if (sfCount >= 4)
        {
            n4.SetActive(true);
        }
        else
        {
            n4.SetActive(false);
        }
        if (sfCount >= 5)
        {
            n5.SetActive(true);
        }
        else
        {
            n5.SetActive(false);
        }
        if (sfCount >= 6)
        {
            n6.SetActive(true);
        }
        else
        {
            n6.SetActive(false);
        }
    }

    public void TouchUp()
    {
        if (sfCount > 0)
        {
            sfCount--;
            coumt++;
            GameObject go = Instantiate(model, transform.position + new Vector3(0, 0.7f, 0), model.transform.rotation);
            go.SetActive(true);
            // The copy gets coumt after the increment, so the first spawn gets 1 and the second
            // gets 2; model must carry an XMQ component.
            go.GetComponent<XMQ>().Count =coumt;
            Destroy(go, 8f);
            
            GameObject audioClip =  Instantiate(Resources.Load("ShanXianS")) as GameObject;
            Destroy(audioClip, 3);
            // The push is added on top of Player's current velocity, along this object's forward
            // direction.
            GameObject.Find("Player").GetComponent<Rigidbody>().velocity += transform.TransformDirection(Vector3.forward) * 100;
        }
    }
}
