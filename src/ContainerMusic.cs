/*
 * Plays one randomly chosen clip from musicClips on this object's AudioSource at start.
 */
using UnityEngine;

public class ContainerMusic : MonoBehaviour
{
    public AudioClip[] musicClips;
    AudioSource source;

    void Start()
    {
        source = GetComponent<AudioSource>();

        source.clip = musicClips[Random.Range(0, musicClips.Length)];
        source.Play();
    }
}
