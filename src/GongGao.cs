/*
 * Toggles a notice panel. Each time the panel opens, it waits half a second and then loads the
 * notice image from the server's port 8080 into the msg Image.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GongGao : MonoBehaviour {

    public GameObject ggObj;
    public Image msg;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {

    }

    public void ChangeGG() {
        GameObject go = Instantiate(Resources.Load("AN")) as GameObject;
        Destroy(go, 3);
        ggObj.SetActive(!ggObj.activeSelf);
        if (ggObj.activeSelf) {
            StartCoroutine(Load());
        }
    }
    IEnumerator Load() {
        yield return new WaitForSeconds(0.5f);
        WWW www = new WWW("http://" + ClientControl.serverIP + ":8080/notice/GFXM.jpg");
        yield return www;
        // After a download error the earlier sprite stays. A new sprite covers the whole texture
        // with a centred pivot.
        if (www.error == null) {
            msg.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
        }
        www.Dispose();
    }
}
