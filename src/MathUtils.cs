/*
 * Returns where a ray meets a plane, or Vector3.zero when the ray is parallel or points away.
 */
using UnityEngine;

public class MathUtils {
    public MathUtils() {
    }

    public static Vector3 PlaneHitPoint(Plane plane, Ray ray) {
        float dist;
        if (plane.Raycast(ray, out dist)) {
            return ray.origin + ray.direction.normalized * dist;
        }
        return Vector3.zero;
    }    
}
