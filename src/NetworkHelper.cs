using UnityEngine;

public static class NetworkHelper
{
    //NPC_TrollIndex_index
    //A Player would just be a number
    //OBJ_BombIndex_index
    public static NetworkMembers RetrieveIdType(string id)
    {
        // The NPC and object prefixes are checked before the numeric test, so a purely numeric id
        // such as "42" is a player. Anything else falls to Generic.
        int nothing;
        var hasParsed = int.TryParse(id, out nothing);
        //This means we have an NPC
        if (id.Contains("NPC_"))
        {
            return NetworkMembers.NPC;
        }
        else if (id.Contains("OBJ_"))
        {
            return NetworkMembers.Object;
        }
        else if (hasParsed)
        {
            return NetworkMembers.Player;
        }
        else
        {
            return NetworkMembers.Generic;
        }
    }
}
