/*
 * Serializable group of unlockable GameObjects and an icon for one CreationConfig.Type.
 */
using UnityEngine;

[System.Serializable]
public struct ObjectGroupData
{
    public CreationConfig.Type type;
    public GameObject[] unlockables;
    public Sprite icon;
}
