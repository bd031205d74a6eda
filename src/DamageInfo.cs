/*
 * Holds one damage event as a serializable record: the connection id of its source, the ids of its
 * recipients and an amount, each with a plain getter and setter, plus a ToString that flattens the
 * recipient array through ArrayHelper.
 */
using EasyNetwork.Utils;
using System;

[Serializable]
public class DamageInfo {
    private string _parentConnectionId;
    private string[] _recipients;
    private int _amount;

    public DamageInfo(string parentConnectionId, string[] recipients, int amount) {
        _parentConnectionId = parentConnectionId;
        // The array reference is stored as given, so later changes the caller makes to that array
        // show through Recipients.
        _recipients = recipients;
        _amount = amount;
    }

    public string ParentConnectionId {
        get {
            return _parentConnectionId;
        }

        set {
            _parentConnectionId = value;
        }
    }

    public int Amount {
        get {
            return _amount;
        }

        set {
            _amount = value;
        }
    }

    public string[] Recipients {
        get {
            return _recipients;
        }

        set {
            _recipients = value;
        }
    }

    public override string ToString() {
        return "_parentConnectionId: " + _parentConnectionId + ", _amount: " + _amount + ", _recipients" + ArrayHelper.ConvertToString<string>(_recipients);
    }
}
