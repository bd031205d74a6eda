/*
 * Deals area damage once. On Start it gathers the ids of organics inside a sphere, broadcasts them
 * as one DamageInfo and destroys its own object. Only the server runs the overlap test; elsewhere
 * the recipient list is empty.
 */
using EasyNetwork;
using EasyNetwork.Constants;
using UnityEngine;

public class RadialDamageController : MonoBehaviour {
    public string parentId;
    public LayerMask layerMask;
    public float radius = 1f;
    public int amount = 1;

    private void Start() {
        string[] recipients = CastSphereRay();
        DamageInfo dmg = DamageFactory.CreateDamage(parentId, recipients, amount);
        EasyNetwork.EZN.Send(dmg, EZProtocols.BROADCAST_ALL);
        Destroy(gameObject);
    }

    private string[] CastSphereRay() {
        string[] recipients = new string[0];
        if (EZN.IsServer) {
            Vector3 position = transform.position;
            // Only colliders on layerMask count.
            Collider[] colliders = Physics.OverlapSphere(position, radius, layerMask);
            recipients = new string[colliders.Length];
            int index = 0;
            foreach (Collider collider in colliders) {
                // Each hit collider's parent must carry an OrganicObjectAdapter with an aggregate,
                // or the lookup throws.
                recipients.SetValue(collider.transform.parent.GetComponent<OrganicObjectAdapter>().OrganicObjectInfoAggregate.Id, index);
                index++;
            }
        }
        return recipients;
    }
}
