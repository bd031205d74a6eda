using UnityEngine;

public static class TransformHelper {

    /// <summary>
    /// Destroys all children on an transform
    /// </summary>
    /// <param name="transform"></param>
    public static void DestroyAllChildren(this Transform transform)
    {
        // Destroy takes effect at the end of the frame, so the children are still enumerable while
        // this loop runs.
        foreach(Transform child in transform)
        {
            GameObject.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Activates or deactivates all children on an element
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="active"></param>
    public static void SetActiveAllChildren(this Transform transform, bool active)
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(active);
        }
    }


    /// <summary>
    /// Returns null for an empty array. On equal distances the earlier element wins, and a null
    /// element in the array throws.
    /// </summary>
    public static Transform FindClosestTransform(this Transform target, Transform[] transformArray)
    {
        //Set the end result to null
        Transform ret = null;

        //For each transform in the transform array
        foreach (var t in transformArray)
        {
            if (ret) //if the transform ret is not null
            {
                if (t.Distance(target) < ret.Distance(target))
                {
                    ret = t;
                }
            }
            else
            {
                ret = t;
            }
        }

        return ret;

    }

    public static float Distance(this Transform transform, Transform targetTransform)
    {
        return Vector3.Distance(transform.position, targetTransform.position);
    }
}
