/*
 * Aims its object once at a point 0.5 above the player, then flies it straight forward at 10 units
 * per second and destroys it after 1 second.
 */
using UnityEngine;

public class PaoDan : MonoBehaviour {

    public Transform player;

    private Vector3 pos;

    public int gongji;

	void Start () {
        // player must be assigned before Start. The position is read only once, so later player
        // movement is not followed.
        pos = player.position;

        transform.LookAt(pos + new Vector3(0, 0.5f, 0));
        gameObject.name = "PaoDan";
        Destroy(gameObject, 1);
	}

    void Update()
    {
        transform.Translate(Vector3.forward * Time.deltaTime * 10);
    }
}
