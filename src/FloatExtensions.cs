using UnityEngine;

public static class FloatExtensions
{
    /// <summary>A fraction as a whole percentage: 0.75 gives 75.</summary>
    public static int AsPercentage(this float value)
    {
        return Mathf.RoundToInt(value * 100);
    }
}
