/*
 * Builds DamageInfo records from a source connection, its recipients and an amount, always passing
 * ids as strings. A single recipient is wrapped in a one-element array. For example, integer
 * source 3 hitting recipient 7 for 10 yields source "3", recipients ["7"] and amount 10.
 */
using UnityEngine;
using EasyNetwork.Utils;

public static class DamageFactory {

    public static DamageInfo CreateDamage(string parentConnectionId,string[] recipients,int amount)
    {
        return new DamageInfo(parentConnectionId, recipients, amount);
    }

    public static DamageInfo CreateDamage(string parentConnectionId,string recipient,int amount)
    {
        return new DamageInfo(parentConnectionId, new string[] { recipient }, amount);
    }

    public static DamageInfo CreateDamage(int parentConnectionId, int recipient, int amount)
    {
        return new DamageInfo(parentConnectionId.ToString(), new string[] { recipient.ToString() }, amount);
    }
    public static DamageInfo CreateDamage(int parentConnectionId, int[] recipient, int amount)
    {
        return new DamageInfo(parentConnectionId.ToString(), recipient.ConvertToStringArray(), amount);
    }
}
