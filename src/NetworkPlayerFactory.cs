using System.Collections.Generic;
using UnityEngine;
using System.Linq; // we use this for the arrays

//To find out which connection is the master client
using EasyNetwork.Framework;
using EasyNetwork;

public static class NetworkPlayerFactory
{

    //Keeps track of all the Humans
    static Dictionary<int, PlayerController> Players = new Dictionary<int, PlayerController>();

    /// <summary>
    /// This creates a player that is attached to the connection
    /// </summary>
    /// <param name="connectionId">This is the connectionId of the player</param>
    /// <returns></returns>
    public static PlayerController CreateNetworkPlayer(int connectionId)
    {
        

        //We retrieve the connection
        EZConnection connection = EZNetwork.RetrieveConnection(connectionId);

        //We check to see if its a valid player
        // this is from EasyNetwork
        if (!ValidatePlayer(connectionId) && connection != null && connection.GetProperty("Initialized") != null)
        {
            CreateNetworkPlayer(connection);
            //Extract the username
            string username = NetworkController.RetrieveUsername(connectionId);
            //Send a message to all users saying that a user has connected
            NetworkController.Instance.DisplayMessage($"{username} Logged in...");
            // The player is registered by this point, so this lookup returns the stored controller
            // and does not recurse.
            return RetrieveController(connectionId);
        }

        return null;

    }

    public static void RemoveNetworkPlayer(int connectionId)
    {

        if (ValidatePlayer(connectionId))
        {
            var controller = RetrieveController(connectionId);
            NetworkController.Instance.DisplayMessage($"{controller.Name} Logged out...");
            // The entry is removed from the dictionary only after the controller is destroyed.
            controller.Destroy();
            Players.Remove(connectionId);
        }
    }

    public static Transform CreateNetworkPlayer(EZConnection connection)
    {
        if (ValidatePlayer(connection.connectionId))
        {
            
            // if a player with the vame ID exists, we can just return
            return RetrieveTransform(connection.connectionId);
        }
        //auto for transform
        Transform player;
        var prefab = NetworkTransformFactory.Instance.humanPrefab;
        player = GameObject.Instantiate(prefab);
        var controller = player.GetComponent<PlayerController>();
        // The controller is registered before the aggregate is assigned. If the
        // "OrganicObjectInfo" cast below throws, the entry is already present.
        Players.Add(connection.connectionId, controller);
        //Assign the current player the EZNetwork
        controller.Connection = connection;
         
        // The connection must carry an "OrganicObjectInfo" property. A missing value yields a null
        // aggregate, and a value of another type throws.
        controller.OrganicObjectInfoAggregate = (OrganicObjectInfo)connection.GetProperty("OrganicObjectInfo");
        //assign the name in the hierarchy to the player username
        player.name = controller.Name;
        //Get the instance holding all the players and assign them to that as parent
        player.SetParent(EnvironmentController.Instance.players);
        return player;

    }

    public static void ClearFactory()
    {
        var keys = Players.Keys.ToArray();
        foreach(var key in keys)
        {
            RemoveNetworkPlayer(key);
        }
        Players.Clear();
    }

    //We should really of never exposed this thing
    public static PlayerController RetrieveController(int connectionId)
    {
        PlayerController Controller = null;
        if (!Players.ContainsKey(connectionId))
            Controller = CreateNetworkPlayer(connectionId);
        else
            Controller = Players[connectionId];

        return Controller;
    }

    //We should really of never exposed this thing
    public static PlayerController RetrieveController(string connectionId)
    {
        // The string must be a decimal connection id. "NPC_..." ids throw here.
        return RetrieveController(int.Parse(connectionId));
    }
    public static Transform RetrieveTransform(int connectionId)
    {
        return RetrieveController(connectionId).transform;
    }
    public static GameObject RetrieveGameObject(int connectionId)
    {
        return RetrieveController(connectionId).gameObject;
    }
    public static EZConnection RetrieveConnection(int connectionId)
    {
        return RetrieveController(connectionId).Connection;
    }
    public static bool ValidatePlayer(int connectionId)
    {
        return Players.ContainsKey(connectionId);
    }


    /// <summary>
    /// This Sets the properties of a network player
    /// These Properties are sent out to other clients
    /// </summary>
    /// <param name="connectionId"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static bool ApplyPropertyChange(int connectionId, string key, object value)
    {
        // This may create the player as a side effect of the lookup.
        var player = RetrieveController(connectionId);
        if (player != null)
        {
            player.ApplyPropertyChange(key, value);
            return true;
        }

        return false;
    }

}
