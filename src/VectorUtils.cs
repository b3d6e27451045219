/*
 * Extension helpers for Vector3 and Transform: angle wrapping and local-space scaling and
 * flattening.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public static class VectorUtils {

    public static Vector3 NormalizeAngles(this Vector3 angles) {
        // Moves angles above 180 into the negative range, so 270 becomes -90; values of 180 or
        // less are left unchanged.
        if (angles.x > 180)  angles.x -= 360;
        if (angles.y > 180)  angles.y -= 360;
        if (angles.z > 180)  angles.z -= 360;
        return angles;
    }

    public static Vector3 ScaleLocal(this Transform trans, Vector3 pos, Vector3 scale) {
        // Scales the point in this transform's local space and then converts it back to world
        // space.
        Vector3 relativePoint = trans.InverseTransformPoint(pos);
        relativePoint = Vector3.Scale(relativePoint, scale);
        return trans.TransformPoint(relativePoint);
    }

    public static Vector3 FlatX(this Transform trans, Vector3 dir) {
        Vector3 relativePoint = trans.InverseTransformDirection(dir);
        // Removes the direction's component along the transform's own x axis.
        relativePoint.x = 0;
        return trans.TransformDirection(relativePoint);
    }
}
