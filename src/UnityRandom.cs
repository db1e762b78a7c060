using UnityEngine;

/// <summary>The engine's random numbers; Range excludes its upper bound.</summary>
public class UnityRandom : IRandom
{
    public float Value()
    {
        return Random.value;
    }

    public int Range(int min, int max)
    {
        return Random.Range(min, max);
    }
}
