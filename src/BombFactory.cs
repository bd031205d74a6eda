/*
 * Spawns a bomb from network object prefab 0 and configures its radial damage with an owner id, a
 * position, a radius and an amount. The int overload converts the owner id to a decimal string and
 * delegates to the string overload.
 */
using UnityEngine;

public static class BombFactory {

    public static Transform CreateBomb(string parentId,Vector3 position,float radius,int amount)
    {
        Transform bomb = NetworkTransformFactory.SpawnPrefab(NetworkTransformFactory.Instance.networkObjectPrefabs[0]); //0 is the bomb index
        RadialDamageController bombController = bomb.GetComponent<RadialDamageController>();
        bomb.position = position;
        bombController.radius = radius;
        bombController.parentId = parentId;
        bombController.amount = amount;
        return bomb;
    }

    public static Transform CreateBomb(int parentId, Vector3 position, float radius, int amount)
    {
        return CreateBomb(parentId.ToString(), position, radius, amount);
    } 
	
}
