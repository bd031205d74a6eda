/*
 * Keeps the chat log in the static talkMsg, so callers can append through the static SetMsg
 * without a Talk instance, and Update copies it into the msg text each frame. Sending trims and
 * filters the input, passes it to ClientControl.TalkSend and starts a 5-second cooldown. showTSUI
 * flags messages that arrive while no active TalkUI object exists.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;

public class Talk : MonoBehaviour {

    public InputField talkInput;//发言框
    public Text msg;//信息

    bool canTalk;

    public static string talkMsg;//对话

    public GameObject talkUI;
    public GameObject tsUI;
    public static bool showTSUI;

    void Start()
    {
        msg.text = string.Empty;

        canTalk = true;
    }

    void Update()
    {
        tsUI.SetActive(showTSUI);

        // Once the log passes 10000 characters it is cleared entirely rather than trimmed.
        if (talkMsg.Length > 10000)
        {
            talkMsg = string.Empty;
        }

        msg.text = talkMsg;
    }

    public static void SetMsg(string _name,string str)
    {
        if (talkMsg == string.Empty)
        {
            talkMsg += "[" + _name + "]：" + str;
        }
        else
        {
            talkMsg += "\n[" + _name + "]：" + str;
        }

        // GameObject.Find only sees active objects, so the flag is raised whenever no active
        // object named TalkUI exists.
        if (!GameObject.Find("TalkUI"))
        {
            showTSUI = true;
        }
    }

    /// <summary>
    /// Update overwrites msg.text from talkMsg every frame, so text appended here lasts only until
    /// the next Update.
    /// </summary>
    public void AddTxt(string _name,string str)
    {
        if (msg.text == string.Empty)
        {
            msg.text += "[" + _name + "]：" + str;
        }
        else
        {
            msg.text += "\n[" + _name + "]：" + str;
        }
    }

    public void Send()
    {
        GameObject obj = Instantiate(Resources.Load("AN")) as GameObject;

        Destroy(obj, 3);

        // canTalk stays false for the 5 seconds after a send, under TalkCooldown.
        if (!canTalk)
        {
            TiShi.msg = "喊话间隔时间5秒！";
            return;
        }

        if (talkInput.text.Trim() == string.Empty)
        {
            return;
        }

        // The protocol strings in these files use bracketed tags and '|' fields, and '<' opens
        // rich-text markup such as the color tag set in LoadMessage, so these characters are
        // refused.
        if (talkInput.text.Trim().Contains("[") || talkInput.text.Trim().Contains("]") || talkInput.text.Trim().Contains("|") || talkInput.text.Trim().Contains("<"))
        {
            TiShi.msg = "请勿输入特殊符号！";

            return;
        }

        GameObject.Find("ScriptsControl").GetComponent<ClientControl>().TalkSend(talkInput.text.Trim());

        talkInput.text = string.Empty;

        // Only a successful send starts the cooldown; rejected input does not.
        StartCoroutine(TalkCooldown());
    }

    IEnumerator TalkCooldown()
    {
        canTalk = false;

        yield return new WaitForSeconds(5);

        canTalk = true;
    }

    public void ChangeUIState()
    {
        // Opening or closing the chat clears the new-message flag.
        showTSUI = false;

        talkUI.SetActive(!talkUI.activeSelf);
    }
}
