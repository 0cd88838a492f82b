/*
 * Serializable chest tier data and its item entries.
 */
using UnityEngine;

[System.Serializable]
public class ChestTierInfo 
{
    public ChestTierItem[] items;
    /// <summary>
    /// Defaults to 100 unless deserialized data overrides it.
    /// </summary>
    public int lastDivision = 100;
}

[System.Serializable]
public class ChestTierItem
{
    public string id;
    public float multiplier;
    public int dropCount;
}
