/*
 * Maps a network id to the adapter that drives its scene object, asking NetworkHelper which kind
 * of member the id names and then using the matching factory.
 */
using System;
using UnityEngine;

/// <summary>
/// Organic controller.
/// </summary>
public static class OrganicController
{
    public static OrganicObjectAdapter RetrieveOrganic(string id)
    {
        NetworkMembers memberType = NetworkHelper.RetrieveIdType(id);

        switch (memberType)
        {
            case NetworkMembers.Player:
                return NetworkPlayerFactory.RetrieveController(id);
            case NetworkMembers.NPC:
                return NetworkNPCFactory.RetrieveController(id);
            // Object, Generic and any other member type have no adapter here, so callers get null
            // and must check for it.
            case NetworkMembers.Object:
                return null;
            case NetworkMembers.Generic:
                return null;
            default:
                return null;
        }
    }
}
