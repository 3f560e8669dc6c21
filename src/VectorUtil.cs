using UnityEngine;

public static class VectorUtil
{
    /// <summary>
    /// A uniform scale in x and y that leaves z at 1.
    /// </summary>
    public static Vector3 scale2D(float value)
    {
        return new Vector3(value, value, 1);
    }
}
