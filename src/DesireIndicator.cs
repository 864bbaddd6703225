/*
 * Serializable pair that maps a Desire.Type value to an icon Sprite.
 */
using UnityEngine;

[System.Serializable]
public struct DesireIndicator
{
    public Desire.Type type;
    public Sprite icon;
}
