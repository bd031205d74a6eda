/*
 * Runs a small NPC state machine on top of OrganicObjectAdapter's movement. Each fixed step
 * evaluates the state, then moves toward the aggregate's target and sets the animation. On the
 * server, Idle waits a random delay, Roam picks a nearby point and switches to FollowingTarget,
 * and arriving switches back to Idle. Every State assignment copies the transform into the shared
 * aggregate and, on the server, publishes it as a server property keyed by the NPC's id; clients
 * only move and animate.
 */
using UnityEngine;
using UnityEngine.AI;

public class NPCController : OrganicObjectAdapter {

    public enum NPCState {
        Idle
        ,Roam
        ,FollowingId
        ,FollowingTarget
        ,AttackingID
        ,AttackingTarget
        ,Dead
    }

    [SerializeField()]
    private string _name = "NA";
    public override string Name { get { return _name; } }

    /// <summary>
    /// The stored uint is cast to the enum, so values outside NPCState come back as unnamed enum
    /// values and reach the default case.
    /// </summary>
    public NPCState State {
        get { return (NPCState)OrganicObjectInfoAggregate.State; }
        set {
            OrganicObjectInfoAggregate.State = (uint)value;
            ApplyAllAggregateTransformDataMembers();
            InvokeServerUpdate();
        }
    }

    /// <summary>
    /// Clients never publish; the server property named by the id is the channel through which
    /// other sides receive this NPC's state.
    /// </summary>
    public void InvokeServerUpdate() {
        if (EasyNetwork.EZN.IsServer) {
            EasyNetwork.EZN.SetServerProperty(OrganicObjectInfoAggregate.Id, OrganicObjectInfoAggregate);
        }
    }

    /// <summary>
    /// delta counts seconds spent idle and delay is the wait chosen in Roam. Both start at 0, so
    /// the first Idle step on the server, with delta at about 0.02 &gt; 0, roams at once.
    /// </summary>
    private float delta, delay;

    /// <summary>
    /// State runs before Movement, so a target chosen this step is steered toward in the same step.
    /// Inside FixedUpdate, Time.deltaTime returns the fixed step.
    /// </summary>
    private void FixedUpdate() {
        StateControl();
        Movement();
        AnimationControl();
    }

    private void StateControl() {
        switch (State) {
            case NPCState.Idle:
                Idle();
                break;
            case NPCState.Roam:
                break;
            case NPCState.FollowingId:
                break;
            case NPCState.FollowingTarget:
                FollowingTarget();
                break;
            case NPCState.AttackingID:
                break;
            case NPCState.AttackingTarget:
                break;
            case NPCState.Dead:
                break;
            default:
                break;
        }
    }

    private void Roam() {
        if (EasyNetwork.Framework.EZNetwork.IsServer) {
            // Resetting delta here restarts the idle count for the next Idle phase.
            delta = 0f;
            delay = Random.Range(0.1f, 4.0f);
            // The helper normalizes the offset, so the new target lies about one unit away
            // whatever the radius passed.
            OrganicObjectInfoAggregate.TargetPosition = transform.position.GetRandomVector3Flat(5f);
            State = NPCState.FollowingTarget;
        }
    }

    private void Idle() {
        if (EasyNetwork.Framework.EZNetwork.IsServer) {
            delta += Time.deltaTime;
            if (delta > delay) {
                Roam();
            }
        }
    }

    private void FollowingTarget() {
        // Destination was set by the previous step's Movement, so the switch to Idle uses last
        // step's arrival check.
        if (EasyNetwork.Framework.EZNetwork.IsServer && Destination) {
            State = NPCState.Idle;
        }
    }

    private void SearchForClosestTarget() {
    }
}
