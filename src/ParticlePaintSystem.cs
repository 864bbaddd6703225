/*
 * While isMagic is set, each frame gives newly emitted particles a random start colour from
 * colours.
 */
using UnityEngine;

public class ParticlePaintSystem : MonoBehaviour {
	public Color[] colours;
	public bool isMagic;
	void Update () 
	{
		if(isMagic)
		{
			GetComponent<ParticleSystem>().startColor = colours[Random.Range(0,colours.Length)];
		}
	}
}
