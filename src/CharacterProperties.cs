using UnityEngine;

/// <summary>
/// Per-animal tuning on the reveal prefab, read by ActivityManager and FoodObjectUI.
/// </summary>
public class CharacterProperties : MonoBehaviour
{
    // The order must match ActivityManager.sceneryParents: the value is used as its index.
    public enum Scenery { Jungle, Ocean };
    public Scenery scenery;
    public AudioClip roarClip;
    public float mudSplashDelay = 0.5f;
    public float eatStartDelay = 0.5f;
    public float eatingTime = 2f;
    public float foodHeightOffset = 0.5f;
}
