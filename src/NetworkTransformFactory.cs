using System.Collections.Generic;
using UnityEngine;

public class NetworkTransformFactory : MonoBehaviour {

    public static NetworkTransformFactory Instance;

    //Player
    public Transform humanPrefab;

    //NPCs
    public static Dictionary<string, Transform> Objects; //used to showcase the objects that are currently in the network
    public Transform[] npcPrefabs;
    //list of npc prefabs that will be loaded into the network factory for us to use later to spawn enemies

    //Objects
    public Transform[] networkObjectPrefabs;
    // Use this for initialization
    void Start () {
        Instance = this;
        Initialize();
    }

    /// <summary>
    /// Every object is spawned from humanPrefab. Adding a duplicate objectId throws, because the
    /// dictionary forbids repeated keys.
    /// </summary>
    public Transform CreateNetworkObject(string objectId)
    {
        Transform objectToCreate;
        objectToCreate = GameObject.Instantiate(humanPrefab);
        Objects.Add(objectId, objectToCreate);
        objectToCreate.SetParent(EnvironmentController.Instance.objects);
        return objectToCreate;
    }

    public static Transform SpawnPrefab(Transform prefab)
    {
        return GameObject.Instantiate(prefab);
    }

    public void Initialize()
    {
        // This clears both factories' tracked players and NPCs, destroying their objects as well
        // as emptying the maps.
        NetworkPlayerFactory.ClearFactory();
        NetworkNPCFactory.ClearFactory();
        Objects = new Dictionary<string, Transform>();
    }

    public void ClearData()
    {
        Initialize();
    }
}
