/*
 * Wraps the creation of an OrganicObjectInfo from an id and a world position.
 */
using UnityEngine;

public static class OrganicFactory {

    public static OrganicObjectInfo CreateOrganic(string id, Vector3 position)
    {
        return new OrganicObjectInfo(id, position);
    }
	
}
