/*
 * Vector helpers used by the movement code: random offsets around a point, a distance test and
 * conversion of a direction into camera space on the ground plane.
 */
using UnityEngine;

public static class Vector3Helper {

    public static Vector3 GetRandomVector3(this Vector3 currentVector3, float radius) {
        // The offset is normalized, so the result lies about one unit from the input whatever the
        // radius. Example: radius 5 drawing (3,0,4) adds (0.6,0,0.8). A zero draw stays zero.
        return new Vector3(Random.Range(-radius, radius), Random.Range(-radius, radius), Random.Range(-radius, radius)).normalized + currentVector3;
    }

    /// <summary>
    /// Same as above but with no y part, so the offset is horizontal and the height stays.
    /// </summary>
    public static Vector3 GetRandomVector3Flat(this Vector3 currentVector3, float radius) {
        return new Vector3(Random.Range(-radius, radius), 0f, Random.Range(-radius, radius)).normalized + currentVector3;
    }

    public static bool CloseEnough(this Vector3 currentVector3, Vector3 targetVector3, float threshold = 0.1f) {
        // The comparison is strict: a distance exactly equal to the threshold counts as not close.
        if (Vector3.Distance(currentVector3, targetVector3) < threshold) {
            return true;
        }
        return false;
    }

    //https://forum.unity.com/threads/translate-direction-to-camera-direction.489633/
    public static Vector3 ConvertToCameraDirection(this Vector3 targetDirection) {
        targetDirection = Camera.main.transform.TransformDirection(targetDirection);
        // Zeroing y flattens the direction without renormalizing, so it shortens when the camera
        // tilts.
        targetDirection.y = 0;
        return targetDirection;
    }
}
