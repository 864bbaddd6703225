/*
 * Particle that tracks a touchable's object and starts ending once that object is gone or no
 * longer picked up.
 */
using UnityEngine;

public class TouchableParticleFollower : TemporaryParticle
{
	public void Init(ITouchable touchable)
	{
		watching = touchable.GetTransform().gameObject;
	}

	protected override Vector3 GetLocation()
	{
		return watching.transform.position;
	}

	protected override bool StartDestroy()
	{
		// The null test comes first so that a destroyed object is never queried.
		return watching == null || !watching.GetComponent<ITouchable>().pickedUp;
	}
}
