/*
 * Serializable pair that maps a GridLocation.Type value to a GameObject.
 */
using UnityEngine;

[System.Serializable]
public struct DoodadData
{
    public GridLocation.Type type;
    public GameObject gameObject;
}
