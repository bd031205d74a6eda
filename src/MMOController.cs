using UnityEngine;
using EasyNetwork;
using EasyNetwork.Events;
using EasyNetwork.Framework;

/// <summary>
/// MMO controller.
/// </summary>
public class MMOController : MonoBehaviour
{
	/// <summary>
	/// The instance.
	/// </summary>
	public static MMOController Instance;
    /// <summary>
    /// The message prefab.
    /// </summary>
    public Transform MessagePrefab;

    /// <summary>
    /// Start is called at the first frame update.
    /// </summary>
    void Start()
	{
		// Instance is assigned in Start, not Awake, so it is null before the first frame.
		Instance = this;
	}

	/// <summary>
	/// Adds the event handlers.
	/// </summary>
	void OnEnable()
	{
        // Handlers are added here and removed in OnDisable, so a disabled controller receives no
        // network events.
        EZN.OnPropertyChange += OnPropertyChange;
        EZN.OnUserJoined += OnUserJoined;
        EZN.OnUserLeft += OnUserLeft;
        EZN.OnDisconnected += OnDisconnected;

        EZN.OnMessageReceived += OnMessageReceived;
        EZN.OnServerPropertyChange += OnServerPropertyChange;
     }

    /// <summary>
    /// Removes the event handlers.
    /// </summary>
    void OnDisable()
	{
        EasyNetwork.EZN.OnPropertyChange -= OnPropertyChange;
        EasyNetwork.EZN.OnUserJoined -= OnUserJoined;
        EasyNetwork.EZN.OnUserLeft -= OnUserLeft;
        EasyNetwork.EZN.OnDisconnected -= OnDisconnected;
        
        EZN.OnMessageReceived -= OnMessageReceived;
        EZN.OnServerPropertyChange -= OnServerPropertyChange;
	}

	/// <summary>
	/// Occurs when on message received.
	/// </summary>
	void OnMessageReceived(object obj, int connectionId)
	{ 
        // The payload type picks the meaning. A string shows an info icon over the sender, an int
        // is an emote id, and DamageInfo is applied as damage. Exact type comparison means
        // subclasses and other types are ignored.
        if (obj.GetType() == typeof(string))
        {
            MessageFactory.CreateInfoMessageIcon(NetworkPlayerFactory.RetrieveTransform(connectionId));
        }
        else if (obj.GetType() == typeof(int))
        {
            NetworkPlayerFactory.RetrieveController(connectionId).PlayEmote((int)obj);
        }
		else if (obj.GetType() == typeof(DamageInfo))
		{
			DamageController.UseDamage((DamageInfo)obj);
		}
	}

    /// <summary>
    /// Occurs when property change.
    /// </summary>
    void OnPropertyChange(int connectionId, string key, object value)
    {
        // Initialized creates the player and is not forwarded as an ordinary property.
        if (key == "Initialized")
        {
            NetworkPlayerFactory.CreateNetworkPlayer(connectionId);

            if (connectionId == EasyNetwork.EZN.CurrentId)
            {
                // Only a non-server client, on its own Initialized change, catches up on players
                // and NPCs that existed before it arrived.
                if (!EZNetwork.IsServer)
                {
                    SpawnAllPlayers();
                    SpawnAllNpcs();
                }
            }
        }
        else
        {
            ApplyPropertyChangeToPlayer(connectionId, key, value);
        }
    }

    /// <summary>
    /// Applies the property change to the player.
    /// </summary>
    void ApplyPropertyChangeToPlayer(int connectionId, string key, object value)
    {        
        NetworkPlayerFactory.ApplyPropertyChange(connectionId, key, value);
    }

    /// <summary>
    /// Initializes the players.
    /// </summary>
    void SpawnAllPlayers()
    {
        foreach (int id in EasyNetwork.EZN.Connections)
        {
            EZConnection connection = EZNetwork.RetrieveConnection(id);

            // Connections that have never set Initialized are skipped. Their own Initialized
            // change creates them later.
            if (connection.GetProperty("Initialized") != null)
            {
                NetworkPlayerFactory.CreateNetworkPlayer(id);
            }
        }
    }

    /// <summary>
    /// Spawns all NPCS.
    /// </summary>
    void SpawnAllNpcs()
    {
        foreach (string key in EasyNetwork.EZN.ServerProperties.Keys)
        {
            // Server properties hold more than NPCs, so the id type filters them.
            if (NetworkHelper.RetrieveIdType(key) == NetworkMembers.NPC)
            {
                OrganicObjectAdapter.UseOrganicObjectInfoAggregate(key, (OrganicObjectInfo)EasyNetwork.EZN.ServerProperties[key]);
            }
        }
    }

    /// <summary>
    /// Occurs when on user left.
    /// </summary>
    void OnUserLeft(int connectionId)
    {
        NetworkPlayerFactory.RemoveNetworkPlayer(connectionId);        
    }

    /// <summary>
    /// Occurs when on user joined.
    /// </summary>
    void OnUserJoined(int connectionId)
	{
	}
    
    /// <summary>
    /// Disconnects the bt.
    /// </summary>
    public void DisconnectBT()
    {
        // This runs the same local cleanup as a network disconnect: environment, transform data
        // and camera.
        OnDisconnected();
    }

    /// <summary>
    /// Occurs when on disconnected.
    /// </summary>
    void OnDisconnected()
    {
        EnvironmentController.Instance.ClearEnvironment();
        
        NetworkTransformFactory.Instance.ClearData();

        CameraController.Instance.SetCamera(1);
    }    

    /// <summary>
    /// Adds the chicken bt.
    /// </summary>
    public void AddChickenBT()
    {
        int orgType = 0;
        // The NPC spawns at the local player's current position.
        Vector3 position = MainPlayerController.MainPlayerTransform.position;

        NetworkNPCFactory.CreateNewNetworkNPC(orgType, position);
    }


    /// <summary>
    /// Occurs when on server property has changed.
    /// </summary>
    void OnServerPropertyChange(string key, object value)
    {
        // Each NPC change carries the whole OrganicObjectInfo, which is re-applied for that key.
        if (NetworkHelper.RetrieveIdType(key) == NetworkMembers.NPC)
        {
            OrganicObjectAdapter.UseOrganicObjectInfoAggregate(key, (OrganicObjectInfo)value);
        }
    }

}
