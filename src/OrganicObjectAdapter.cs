/*
 * Base for networked characters. Each one holds an OrganicObjectInfo aggregate as its shared
 * network state. Incoming aggregates are written to the transform and render rotation;
 * ApplyAllAggregateTransformDataMembers copies the transform back before the aggregate is sent.
 * Each fixed step moves toward TargetPosition, or toward another organic named by TargetId, and
 * sets the animation state from whether a move happened. The static UseOrganicObjectInfoAggregate
 * overloads route an update to the matching NPC or player by id type, and InflictDamage and
 * ApplyDamage pass damage as network messages.
 */
using EasyNetwork;
using EasyNetwork.Constants;
using UnityEngine;

public abstract class OrganicObjectAdapter : MonoBehaviour {
    public float Speed = 2f;
    public bool Moving;
    public bool Destination;
    public Transform RenderObject;
    public abstract string Name { get; }

    public AnimationController animationController;

    public int DefaultHP = 1;

    protected OrganicObjectInfo _organicObjectInfoAggregate;

    public OrganicObjectInfo OrganicObjectInfoAggregate {
        get { return _organicObjectInfoAggregate; }
        set {
            // Clients take every assignment; the server takes only the first, then keeps its own
            // object. Example: server with an aggregate set ignores a new value and does not
            // redraw.
            if ((!EasyNetwork.Framework.EZNetwork.IsServer) || ((_organicObjectInfoAggregate == null) && EasyNetwork.Framework.EZNetwork.IsServer)) {
                _organicObjectInfoAggregate = value;
                UpdateGraphicallyFromAggregate();
            }
        }
    }

    public uint State {
        get { return OrganicObjectInfoAggregate.State; }
        // Setting the state also refreshes position and rotation in the aggregate, so both go out
        // together when it is next sent.
        set {
            OrganicObjectInfoAggregate.State = value;
            ApplyAllAggregateTransformDataMembers();
        }
    }

    public void UpdateGraphicallyFromAggregate() {
        if (OrganicObjectInfoAggregate != null) {
            transform.position = OrganicObjectInfoAggregate.CurrentPosition;
            // Only the yaw is carried over the network; the render object is always upright.
            RenderObject.rotation = Quaternion.Euler(new Vector3(0f, OrganicObjectInfoAggregate.Rotation, 0f));
        }
    }

    public void ApplyPropertyChange(OrganicObjectInfo npcAggregate) {
        OrganicObjectInfoAggregate = npcAggregate;
    }

    protected void FixedUpdate() {
        Movement();
        AnimationControl();
    }

    public void ApplyAllAggregateTransformDataMembers() {
        OrganicObjectInfoAggregate.CurrentPosition = transform.position;
        OrganicObjectInfoAggregate.Rotation = RenderObject.rotation.eulerAngles.y;
    }

    /// <summary>
    /// A non-empty TargetId that names an existing organic overrides TargetPosition and follows
    /// that organic instead, with a looser stop radius.
    /// </summary>
    protected void Movement() {
        Vector3 target = OrganicObjectInfoAggregate.TargetPosition;
        float threshold = 0.1f;
        OrganicObjectAdapter targetOrganic = string.IsNullOrEmpty(OrganicObjectInfoAggregate.TargetId) ? null : OrganicController.RetrieveOrganic(OrganicObjectInfoAggregate.TargetId);
        if (targetOrganic != null) {
            target = targetOrganic.transform.position;
            // Hysteresis: arrival is checked at 1.0, but once arrived the radius widens to 1.25.
            // Example: distance 1.1 counts as arrived only if it already was, which stops flicker
            // at the edge.
            threshold = Destination ? 1.25f : 1.0f;
        }
        Destination = Vector3Helper.CloseEnough(target, transform.position, threshold);
        // The position is taken before Translate so LookAt faces along the pre-move offset; adding
        // that offset to the moved position keeps the same heading.
        Vector3 cachedPosition = transform.position;
        // Reset each step; only Translate sets it back, so AnimationControl sees whether this step
        // actually moved.
        Moving = false;
        if (!Destination) {
            Translate((target - cachedPosition).normalized);
        }
        RenderObject.LookAt(transform.position + target - cachedPosition);
    }

    protected void Translate(Vector3 direction) {
        // No step is taken while an animation plays or when the direction is zero.
        if (direction != Vector3.zero && !animationController.playing) {
            Moving = true;
            transform.Translate(direction * Time.deltaTime * Speed);
        }
    }

    protected void AnimationControl() {
        // State is 1 for a step that moved and 0 for every other step.
        animationController.state = 0;
        if (Moving) {
            animationController.state = 1;
        }
    }

    public void UseOrganicObjectInfo(OrganicObjectInfo value) {
        OrganicObjectInfoAggregate = value;
    }

    public void Destroy() {
        Destroy(RenderObject.gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// String ids are NPC ids: a known NPC takes the update, an unknown one is created from it.
    /// </summary>
    public static void UseOrganicObjectInfoAggregate(string id, OrganicObjectInfo value) {
        OrganicObjectAdapter organic = NetworkNPCFactory.RetrieveController(id);
        if (organic != null) {
            organic.UseOrganicObjectInfo(value);
        } else {
            NetworkNPCFactory.CreateNetworkNPC(value);
        }
    }

    /// <summary>
    /// Int ids are player connection ids; this branch has no creation path.
    /// </summary>
    public static void UseOrganicObjectInfoAggregate(int id, OrganicObjectInfo value) {
        OrganicObjectAdapter organic = NetworkPlayerFactory.RetrieveController(id);
        organic.UseOrganicObjectInfo(value);
    }

    public void PlayEmote(int index) {
        animationController.PlayAnim(index, 1.0f, 0.0f);
    }

    public void ApplyDamage(DamageInfo dmg) {
        // Points this organic at the damage source, so Movement follows it; the amount and
        // recipients are not read here.
        OrganicObjectInfoAggregate.TargetId = dmg.ParentConnectionId;
    }

    /// <summary>
    /// Broadcasts emote 2 first, then the actual damage 0.2 s later unless the target is
    /// itself.
    /// </summary>
    public void InflictDamage() {
        EasyNetwork.EZN.Send(2, EZProtocols.BROADCAST_ALL);
        if (OrganicObjectInfoAggregate.Id != OrganicObjectInfoAggregate.TargetId) {
            // Invoke finds the method by its name string at run time, so renaming InvokeSendDamage
            // breaks it without a compile error.
            Invoke("InvokeSendDamage", 0.2f);
        }
    }

    private void InvokeSendDamage() {
        // Sends 100 as the amount and this organic's current TargetId as the recipient.
        DamageInfo dmg = DamageFactory.CreateDamage(OrganicObjectInfoAggregate.Id, OrganicObjectInfoAggregate.TargetId, 100);
        EasyNetwork.EZN.Send(dmg, EZProtocols.BROADCAST_ALL);
    }
}
