/*
 * Binds a player avatar to an EZConnection. Equipment ids and an Initialized flag live as
 * properties on that connection, and every write goes through Connection.SetProperty. Assigning
 * the connection rebuilds all eight gear slots and, for a remote player, moves the render object
 * under the environment's temp transform. Its own OrganicObjectInfoAggregate hides the base one,
 * so code typed as PlayerController skips the base's server-side guard, while code in
 * OrganicObjectAdapter still goes through it. Remote render objects ease toward the simulated
 * transform every fixed step.
 */
using EasyNetwork;
using EasyNetwork.Framework;
using UnityEngine;

public class PlayerController : OrganicObjectAdapter {
    public Transform[] equipment;

    private EZConnection _connection;
    public override string Name { get { return (string)Connection.GetProperty("Username"); } }
    public EZConnection Connection {
        get {
            return _connection;
        }

        set {
            // Setting the connection calls ApplyPropertyChange with an empty key, which rebuilds
            // the armour, so every gear id must already be set on the connection.
            _connection = value;
            ApplyPropertyChange();
            if (Connection.connectionId != EZN.CurrentId) {
                // Remote avatars' render objects are detached from their own transform here;
                // FixedUpdate then moves them smoothly after it.
                RenderObject.SetParent(EnvironmentController.Instance.temp);
            }
        }
    }

    public OrganicObjectInfo OrganicObjectInfoAggregate {
        get { return _organicObjectInfoAggregate; }
        // Unlike the base setter, this one always assigns and redraws, on the server too.
        set {
            _organicObjectInfoAggregate = value;
            UpdateGraphicallyFromAggregate();
        }
    }

    public bool Initialized {
        get {
            // A missing property reads as false; a stored value that is not a bool fails at the
            // cast.
            if (Connection.GetProperty("Initialized") != null) {
                return (bool)Connection.GetProperty("Initialized");
            }
            return false;
        }
        set {
            Connection.SetProperty("Initialized", value);
        }
    }

    public int HandsId {
        get {
            // Unboxing cast: a missing property throws a NullReferenceException and a non-int
            // value throws an InvalidCastException; the other gear ids behave the same way.
            return (int)Connection.GetProperty("HandsId");
        }
        set {
            Connection.SetProperty("HandsId", value);
        }
    }
    public int FeetId {
        get {
            return (int)Connection.GetProperty("FeetId");
        }
        set {
            Connection.SetProperty("FeetId", value);
        }
    }
    public int ChestId {
        get {
            return (int)Connection.GetProperty("ChestId");
        }
        set {
            Connection.SetProperty("ChestId", value);
        }
    }
    public int HeadId {
        get {
            return (int)Connection.GetProperty("HeadId");
        }
        set {
            Connection.SetProperty("HeadId", value);
        }
    }
    public int ShouldersId {
        get {
            return (int)Connection.GetProperty("ShouldersId");
        }
        set {
            Connection.SetProperty("ShouldersId", value);
        }
    }
    public int CapeId {
        get {
            return (int)Connection.GetProperty("CapeId");
        }
        set {
            Connection.SetProperty("CapeId", value);
        }
    }
    public int LeftHandId {
        get {
            return (int)Connection.GetProperty("LeftHandId");
        }
        set {
            Connection.SetProperty("LeftHandId", value);
        }
    }
    public int RightHandId {
        get {
            return (int)Connection.GetProperty("RightHandId");
        }
        set {
            Connection.SetProperty("RightHandId", value);
        }
    }

    public void UpdateArmor() {
        // Slot indexes run from 0 (hands) to 7 (right hand) and must match the order of the
        // equipment array and of ArmorFactory's slots.
        int index = 0;
        UpdateGear(index++, HandsId);
        UpdateGear(index++, FeetId);
        UpdateGear(index++, ChestId);
        UpdateGear(index++, HeadId);
        UpdateGear(index++, ShouldersId);
        UpdateGear(index++, CapeId);
        UpdateGear(index++, LeftHandId);
        UpdateGear(index++, RightHandId);
    }

    /// <summary>
    /// A call with no arguments selects this overload, not the base's
    /// ApplyPropertyChange(OrganicObjectInfo); any key other than "OrganicObjectInfo" rebuilds all
    /// gear.
    /// </summary>
    public void ApplyPropertyChange(string key = "", object value = null) {
        if (key == "OrganicObjectInfo") {
            OrganicObjectInfoAggregate = (OrganicObjectInfo)value;
        } else {
            UpdateArmor();
        }
    }

    private void UpdateGear(int index, int id) {
        Transform equipmentTransform = equipment[index];
        // Old pieces are cleared first so the new piece replaces, rather than stacks onto, the
        // slot.
        TransformHelper.DestroyAllChildren(equipmentTransform);
        ArmorFactory.Instance.CreateArmorPiece(equipmentTransform, index, id);
    }

    private void FixedUpdate() {
        // Movement waits until an aggregate has arrived and the connection is marked initialized;
        // animation is still updated.
        if (OrganicObjectInfoAggregate != null && Initialized) {
            Movement();
        }
        AnimationControl();
        if (Connection.connectionId != EZN.CurrentId) {
            // Each step closes a fixed share of the gap: with a 0.02 s step, t is 0.4, so 40% of
            // the remaining distance.
            RenderObject.position = Vector3.Lerp(RenderObject.position, transform.position, Time.deltaTime * 20);
        }
    }

    public void InvokeClientUpdate() {
        ApplyAllAggregateTransformDataMembers();
        // Force is used rather than Set for the current connection's aggregate.
        EasyNetwork.EZN.ForceCurrentProperty("OrganicObjectInfo", OrganicObjectInfoAggregate);
    }
}
