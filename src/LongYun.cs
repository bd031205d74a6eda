/*
 * Flies its object straight ahead along its own forward axis at 10 units per second, renames it
 * "LongYun" and destroys it after 2 seconds.
 */
using UnityEngine;

public class LongYun : MonoBehaviour {

    public int gongji;

    void Start()
    {
        gameObject.name = "LongYun";
        Destroy(gameObject, 2);
    }

    void Update()
    {
        transform.Translate(Vector3.forward * Time.deltaTime * 10);
    }
}
