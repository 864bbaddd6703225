/*
 * Serializable per-ObjectType record holding a maximum and a current count.
 */
using UnityEngine;

[System.Serializable]
public struct Limit
{
    public CreationManager.ObjectType type;
    public int max;
    public int current;
}
