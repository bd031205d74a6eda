/*
 * A projectile that explodes on its first contact with a non-trigger collider outside its owner's
 * hierarchy. Its collider is switched on 0.2 seconds after Start. When it hits, every rigidbody
 * within radius, other than fireballs, gets an explosion force. The fireball then destroys itself
 * and spawns the explosion prefab at its position, which is removed after 2 seconds.
 */
using UnityEngine;
using UnityEngine.Networking;
using EasyNetwork;

public class Fireball : MonoBehaviour
{

	public GameObject explotion;
	public float velocity = 500;
	public float force = 500;
	public float radius = 2;
	protected GameObject owner;

	public GameObject Owner {
		get {
			return this.owner;
		}
		set {
			owner = value;
		}
	}



	Collider c;

	void Start()
	{
		Invoke ("EnableCollider",0.2f);

	}
	void EnableCollider()
	{
		c = GetComponent<Collider> ();
		if(c) c.enabled=true; //Important, because first the colliders overlap with the caster

    }


    void OnTriggerEnter(Collider other)
    {


        if (other.gameObject.layer == 2) //Ignore Trigger, very important!
            return;
        if (other.isTrigger)
            return;

        // Only the hit object's root is compared, so the owner's own child colliders are skipped
        // only when owner is a root object.
        if (other.transform.root != owner.transform)
        {

			Collider[] hits = Physics.OverlapSphere(transform.position, radius);
            foreach (Collider hit in hits)
            {
                if (hit.GetComponent<Fireball>()) continue; // Prevent that one fireball calls the other fireball explosion



                Rigidbody r = hit.GetComponent<Rigidbody>();
                if (r)
                {
                    r.AddExplosionForce(force, transform.position, radius);
                }
            }

            Destroy(gameObject); //Destroy myself First

            // Destroy takes effect at the end of the frame, so transform.position can still be
            // read here.
            GameObject e = GameObject.Instantiate(explotion);
            e.transform.position = transform.position;
            Destroy(e, 2);

		}

	}
}
