/*
 * Spawns the Monster resource at pos and rot after time seconds, then destroys this spawner
 * object.
 */
using UnityEngine;

public class MonsterIns : MonoBehaviour {

    public float time;
    public Vector3 pos;
    public Quaternion rot;

    void Start()
    {
        Invoke("Ins", time);
    }

    void Ins()
    {
        Instantiate(Resources.Load("Monster"), pos, rot);
        Destroy(gameObject);
    }
}
