/*
 * Serializable pair of a desire type and the amount that a satisfier offers for it.
 */
using System;

[Serializable]
public class DesireSatiation {
    public Desire.Type type;
    public float value;

	public DesireSatiation(Desire.Type type, float value) {
		this.type = type;
		this.value = value;
	}
}
