using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using EasyNetwork;
using EasyNetwork.Framework;

/// <summary>
/// This handles all the NPC network instances
/// </summary>
public static class NetworkNPCFactory
{
    //Keeps track of all the Humans
    static Dictionary<string, NPCController> NPCs = new Dictionary<string, NPCController>();

    /// <summary>
    /// Does nothing for an unknown id. The controller is destroyed and the id unregistered, so the
    /// same id can later be created again.
    /// </summary>
    public static void RemoveNetworkNPC(string npcId) // used sort of like a death method
    {
        if (ValidateNPC(npcId))
        {
            var Controller = RetrieveController(npcId);
            NetworkController.Instance.DisplayMessage($"{Controller.Name } has been defeated!");
            GameObject.Destroy(Controller.gameObject); // this destroys the game object form the scene, not visually
            NPCs.Remove(npcId);
        }
    }

    public static Transform CreateNetworkNPC(OrganicObjectInfo npcAggregate)
    {
        // Creating an id that is already tracked returns the existing transform without a second
        // summon message.
        if (ValidateNPC(npcAggregate.Id))
        {
            return RetrieveTransform(npcAggregate.Id);
        }
        Transform npc;
        // The prefab comes from the id's second segment. "NPC_2_15" uses npcPrefabs[2].
        var npcIndex = RetrieveNPCIndex(npcAggregate.Id);
        var prefab = NetworkTransformFactory.Instance.npcPrefabs[npcIndex];
        npc = GameObject.Instantiate(prefab);
        var controller = npc.GetComponent<NPCController>();
        controller.OrganicObjectInfoAggregate = npcAggregate;
        npc.name = npcAggregate.Id;
        NPCs.Add(npcAggregate.Id, controller);
        npc.SetParent(EnvironmentController.Instance.npcs);
        //Show Summon Message
        NetworkController.Instance.DisplayMessage($"{controller.Name} has been summoned!");
        return npc;
    }

    public static void ClearFactory()
    {
        // The keys are copied first because RemoveNetworkNPC removes entries while the loop runs.
        var keys = NPCs.Keys.ToArray();
        foreach (var key in keys)
        {
            RemoveNetworkNPC(key);
        }
        NPCs.Clear();
    }

    //We should really of never exposed this thing
    public static NPCController RetrieveController(string npcId)
    {
        // Unknown ids give null, so the Retrieve helpers below throw on an unknown id.
        if (NPCs.ContainsKey(npcId))
            return NPCs[npcId];
        else
            return null;
    }
    public static Transform RetrieveTransform(string npcId)
    {
        return RetrieveController(npcId).transform;
    }
    public static GameObject RetrieveGameObject(string npcId)
    {
        return RetrieveController(npcId).gameObject;
    }
    public static OrganicObjectInfo RetrieveNPCAggregate(string npcId)
    {
        return RetrieveController(npcId).OrganicObjectInfoAggregate;
    }
    public static bool ValidateNPC(string npcId)
    {
        return NPCs.ContainsKey(npcId);
    }

    /// <summary>
    /// This returns the index of this prefab
    /// </summary>
    /// <param name="npcId"></param>
    /// <returns></returns>
    public static int RetrieveNPCIndex(string npcId)
    {
        //npcId is "NPC_" + index + "_" + currentNPCIndex
        //index is the Prefab used for the NPC

        var prefabIndex = npcId.Split('_')[1]; //This extracts the prefab index

        // Ids with fewer than two '_'-separated parts, or a non-numeric part, throw here.
        return int.Parse(prefabIndex);
    }

    /// <summary>
    /// This gets the index on the server
    /// </summary>
    /// <param name="npcId"></param>
    /// <returns></returns>
    public static int RetrieveNPCSpawnIndex(string npcId)
    {
        // For "NPC_2_15" this returns 15, the counter value from GetNewNPCId.
        return int.Parse(npcId.Split('_')[2]);
    }

    public static void CreateNewNetworkNPC(int index, Vector3 position)
    {
        var npcId = GetNewNPCId(index);
        //index = prefab index
        var org = OrganicFactory.CreateOrganic(npcId, position);
        // The HP is taken from the prefab's DefaultHP and cast to uint, so a negative DefaultHP
        // would wrap to a large value.
        org.HP = (uint)NetworkTransformFactory.Instance.npcPrefabs[index].GetComponent<NPCController>().DefaultHP;
        EZNetwork.SetServerProperty(npcId, org);

    }

    public static void CreateNetworkNPC(int index, OrganicObjectInfo npcAggregate)
    {
        var npcId = GetNewNPCId(index);
        //index = prefab index
        EZNetwork.SetServerProperty(npcId, npcAggregate);
    }

    /// <summary>
    /// Reads, increments and stores a shared counter, so the first id issued ends in 1. Two calls
    /// that read the same counter value before either stores would produce the same id.
    /// </summary>
    public static string GetNewNPCId(int index) // this is where we use the Prefab index
    {
        var currentIndex = 0;
        var currentIndexObject = EZN.GetServerProperty("Current NPC Index");
        if (currentIndexObject == null)
        {
            currentIndex = 0;
        }
        else
            currentIndex = (int)currentIndexObject;

        currentIndex++;

        EZN.SetServerProperty("Current NPC Index", currentIndex);

        //NPC_0 _0
        //prefab index _ "current npc index" 

        return "NPC_" + index + "_" + currentIndex;
    }
}
