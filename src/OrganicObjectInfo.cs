/*
 * Carries one character's shared state as a serializable record: id, hit points, current and
 * target position, yaw, state code and target id. Positions are kept as three-float arrays and
 * exposed as Vector3 through properties that build a new Vector3 on each read and copy the
 * components on each write. The copy constructor and Clone give a copy with its own arrays, so
 * changes to the copy leave the source untouched.
 */
using System;
using UnityEngine;

[Serializable]
public class OrganicObjectInfo {
    private string _id;

    private uint _hp;

    private float[] _currentPosition;

    private float[] _targetPosition;

    private float _rotation;

    private uint _state;

    private string _targetId;

    public OrganicObjectInfo(string id) {
        _id = id;
        // The id-only constructor starts at 100 HP, while the position constructor below starts at
        // 1.
        _hp = 100;
        _currentPosition = new float[3];
        _targetPosition = new float[3];
        _rotation = 0f;
        _state = 0;
        _targetId = string.Empty;
    }

    public OrganicObjectInfo(string id, Vector3 currentPosition) {
        _id = id;
        _hp = 1;
        _currentPosition = new float[3];
        _targetPosition = new float[3];
        // The arrays must exist before these setters run, since the setters write into them rather
        // than replace them.
        CurrentPosition = currentPosition;
        // The target starts at the current position, so an organic built this way stands still
        // until given a target.
        TargetPosition = currentPosition;
        _rotation = 0f;
        _state = 0;
        _targetId = string.Empty;
    }

    public OrganicObjectInfo(string id, uint hp, Vector3 currentPosition, Vector3 targetPosition, float rotation, uint state, string targetId) {
        _id = id;
        _hp = hp;
        _currentPosition = new float[3];
        _targetPosition = new float[3];
        CurrentPosition = currentPosition;
        TargetPosition = targetPosition;
        _rotation = rotation;
        _state = state;
        _targetId = targetId;
    }

    //Duplicator
    public OrganicObjectInfo(OrganicObjectInfo otherOrganicObjectInfo) {
        _id = otherOrganicObjectInfo._id;
        _hp = otherOrganicObjectInfo._hp;
        // The arrays are cloned so the two objects do not share position storage; the strings can
        // be shared because they are immutable.
        _currentPosition = (float[])otherOrganicObjectInfo._currentPosition.Clone();
        _targetPosition = (float[])otherOrganicObjectInfo._targetPosition.Clone();
        _rotation = otherOrganicObjectInfo._rotation;
        _state = otherOrganicObjectInfo._state;
        _targetId = otherOrganicObjectInfo._targetId;
    }

    #region Structure
    public string Id {
        get {
            return _id;
        }
        set {
            _id = value;
        }
    }

    public uint HP {
        get {
            return _hp;
        }
        set {
            _hp = value;
        }
    }

    public Vector3 CurrentPosition {
        get {
            // Each read returns a new struct, so changing one component means reading, editing and
            // assigning the whole Vector3 back.
            return new Vector3(_currentPosition[0], _currentPosition[1], _currentPosition[2]);
        }
        set {
            _currentPosition[0] = value.x;
            _currentPosition[1] = value.y;
            _currentPosition[2] = value.z;
        }
    }

    public Vector3 TargetPosition {
        get {
            return new Vector3(_targetPosition[0], _targetPosition[1], _targetPosition[2]);
        }
        set {
            _targetPosition[0] = value.x;
            _targetPosition[1] = value.y;
            _targetPosition[2] = value.z;
        }
    }

    public float Rotation {
        get {
            return _rotation;
        }
        set {
            _rotation = value;
        }
    }

    public uint State {
        get {
            return _state;
        }
        set {
            _state = value;
        }
    }

    public string TargetId {
        get {
            return _targetId;
        }

        set {
            _targetId = value;
        }
    }
    #endregion

    #region Utils
    /// <summary>
    /// Clone uses the duplicator, so it gets its own copies of the position arrays.
    /// </summary>
    public OrganicObjectInfo Clone() {
        return new OrganicObjectInfo(this);
    }

    /// <summary>
    /// Positions print through Vector3's own formatting.
    /// </summary>
    public override string ToString() {
        string returnValue = "OrganicObjectInfo{ ";
        returnValue += "_id: " + _id + ", ";
        returnValue += "_hp: " + _hp + ", ";
        returnValue += "CurrentPosition: " + CurrentPosition + ", ";
        returnValue += "TargetPosition: " + TargetPosition + ", ";
        returnValue += "_rotation: " + _rotation + ", ";
        returnValue += "_state: " + _state + ", ";
        returnValue += "_targetId: " + _targetId;
        returnValue += " }";
        return returnValue;
    }
    #endregion
}
