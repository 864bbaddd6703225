/*
 * Serializable record tying a level number to a grid size and a Terrain.
 */
using UnityEngine;

[System.Serializable]
public struct LevelReward
{
    public int level;
    public int gridSize;
    public Terrain terrain;
}
