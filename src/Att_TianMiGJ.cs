/*
 * Runs a charge-based skill. sfCount holds the charges: it starts at 5, gains one every 4 seconds
 * up to 6, and is shown by a countdown text and six indicator objects. TouchUp spends a charge,
 * spawns one of two effect prefabs chosen by the sprite the icon currently shows, plays a sound
 * object loaded from Resources and pushes the object named "Player" forward. CHnageJN flips the
 * icon between the first two sprites, and that choice selects the effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class Att_TianMiGJ : MonoBehaviour
{
    public Image jinengTuBiao;
    public Sprite[] sps;
    public int coumt;
    public GameObject model;

    public GameObject model1;

    public GameObject _audio;

    public int sfCount;

    // Use this for initialization
    void Start()
    {
        sfCount = 5;
        jinengTuBiao.sprite = sps[0];
    }


    /// <summary>
    /// Seconds left until the next charge. It is reset to 4 whenever a charge arrives, so after the
    /// sixth charge it stays at 4 and spending one starts a full wait.
    /// </summary>
    private float t = 4;
    public Text jnText;
    public GameObject n1;
    public GameObject n2;
    public GameObject n3;
    public GameObject n4;
    public GameObject n5;
    public GameObject n6;
    // Update is called once per frame
    void Update()
    {
        // Recharge runs only below six charges: one charge every 4 seconds.
        if (sfCount < 6)
        {
            t -= Time.deltaTime;
            if (t <= 0)
            {
                sfCount++;
                t = 4;
            }
            jnText.gameObject.SetActive(true);
            // Shows the remaining time with one decimal, e.g. 2.37 displays as "2.4".
            jnText.text = (t).ToString("0.0");
        }
        else
        {
            jnText.gameObject.SetActive(false);
        }

        // Indicator nk is active exactly when at least k charges are held, e.g. sfCount 3 lights
        // n1 to n3 and hides n4 to n6.
        if (sfCount >= 1)
        {
            n1.SetActive(true);
        }
        else {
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

    public void TouchUp() {
        if (sfCount > 0)
        {
            sfCount--;
            // coumt counts every use; nothing in this class reads it.
            coumt++;
            // The effect is picked by comparing sprite references. If the icon shows neither
            // sprite, no effect spawns, but the charge is still spent and the sound and push still
            // happen.
            if (jinengTuBiao.sprite == sps[0])
            {
                GameObject effect = Instantiate(model, transform.position + new Vector3(0, 0.7f, 0), model.transform.rotation);
                effect.SetActive(true);
                effect.name = "TangXin1";
            }
            else if (jinengTuBiao.sprite == sps[1])
            {
                GameObject effect = Instantiate(model1, transform.position + new Vector3(0, 0.7f, 0), model.transform.rotation);
                effect.SetActive(true);
                effect.name = "TangXin2";
            }

            // The sound object is destroyed 3 seconds after it is created.
            GameObject audioClip = Instantiate(Resources.Load("ShanXianS")) as GameObject;
            Destroy(audioClip, 3);
            // Adds 20 units per second along this object's world forward direction to whatever
            // velocity Player already has.
            GameObject.Find("Player").GetComponent<Rigidbody>().velocity += transform.TransformDirection(Vector3.forward) * 20;
        }
    }
    public void CHnageJN() {
        if (jinengTuBiao.sprite == sps[0])
        {
            jinengTuBiao.sprite = sps[1];
        }
        else
        {
            jinengTuBiao.sprite = sps[0];
        }


    }
}
