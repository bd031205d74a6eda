/*
 * Swaps the player with a spinning decoy. Start clones the haiwang template and keeps the clone,
 * and Update spins that clone in place and runs a cooldown that gates jinengBtn. TouchDown, when
 * the cooldown is spent, plays two sounds loaded by resource name and swaps positions between the
 * player and the clone.
 */
using UnityEngine;
using UnityEngine.UI;

public class Att_HaiWang : MonoBehaviour {

    public GameObject haiwang;

    public Transform player;

    public float cd;

    public Text cdTxt;

    public Button jinengBtn;

    public float t;

	void Start () {
        GameObject decoy = Instantiate(haiwang, haiwang.transform.position, haiwang.transform.rotation);//特效位置
        decoy.SetActive(true);
        decoy.name = "JuFeng";

        // From here on haiwang refers to the clone, so the spin and the swaps move the clone, not
        // the template.
        haiwang = decoy;
        t = 0;
	}
	
	void Update () {
        if (t>0)
        {
            cdTxt.gameObject.SetActive(true);
            cdTxt.text = t.ToString("0.0");
            jinengBtn.interactable = false;
            t -= Time.deltaTime;
        }
        else
        {
            t = 0;
            cdTxt.gameObject.SetActive(false);
            jinengBtn.interactable = true;
        }

        haiwang.transform.RotateAround(haiwang.transform.position, Vector3.up, Time.deltaTime * 500);
	}

    public void TouchDown()
    {
        if (t <= 0)
        {
            GameObject audioClip = Instantiate(Resources.Load("ShanXianS")) as GameObject;
            Destroy(audioClip, 3.0f);

            GameObject audio = Instantiate(Resources.Load("haiwangBGM")) as GameObject;
            Destroy(audio, 3.0f);

            t = cd;

            Vector3 playerPosition = player.position;
            player.position = haiwang.transform.position;
            haiwang.transform.position = playerPosition;
        }
    }





}
