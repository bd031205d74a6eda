/*
 * Button handlers that first call LoadMessage.AddPlayerInfo on "GameControl" and then load a test
 * battle scene. The three methods differ only in the scene name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FB : MonoBehaviour {
    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
    }

    public void LoadTest() {
        GameObject.Find("GameControl").GetComponent<LoadMessage>().AddPlayerInfo();
        SceneManager.LoadScene("Att");
    }
    public void LoadTest1() {
        GameObject.Find("GameControl").GetComponent<LoadMessage>().AddPlayerInfo();
        SceneManager.LoadScene("AttTest1");
    }

    public void LoadTest2() {
        GameObject.Find("GameControl").GetComponent<LoadMessage>().AddPlayerInfo();
        SceneManager.LoadScene("AttTest2");
    }
}
