using UnityEngine;
using System;

[System.Serializable]
public class Desire : IComparable {

	public const float MAX_DESIRE = 50f;

	public enum Type {
		Food,
		Love,
		Wander,
		Curiosity,
		Play
	}

    public Type type;

    public float currentDesire;

    public float desireTickRate;


	public float inertia;

	public Desire () {
	}

	/// <summary>
	/// Desire grows every tick unless the current satisfier offers this type; when it does, the
	/// desire only falls once the satisfier accepts the character.
	/// </summary>
	public void UpdateDesire (Character character) {
		if (character.satisfactionGenerator == null || !character.satisfactionGenerator.HasDesire(type)) {
			IncreaseDesire();
		} else if (character.satisfactionGenerator.CanSatisfy(character)) {
			SatisfyDesire(character.satisfactionGenerator.GetDesire(type));
		}
	}

	private void IncreaseDesire () {
		// Capped at MAX_DESIRE. With a tick rate of 2 and a value of 49, the result is 50, not 51.
		currentDesire = Mathf.Min(currentDesire + desireTickRate, MAX_DESIRE);
		// Inertia is reset whenever the desire grows, so any left-over satisfaction bias is
		// dropped.
		inertia = 0f;
	}

	private void SatisfyDesire(float value) {
		currentDesire = Mathf.Max(0f, currentDesire - value);
		// Inertia goes negative as the desire is satisfied, so the desire level can fall below
		// zero and other desires rank ahead of it for a while.
		inertia -= value;
	}

	public float GetDesireLevel () {
		// Example: a current desire of 5 with an inertia of -12 gives a level of -7.
		return currentDesire + inertia;
	}

	public int CompareTo(object obj) {
		if (obj == null) return 1;

		Desire otherDesire = obj as Desire;
		if (otherDesire != null)
			return otherDesire.GetDesireLevel().CompareTo(this.GetDesireLevel());
		else
			throw new ArgumentException("Object is not a Desire");
	}

	public static float MeasureSatisfaction(Desire[] desires, DesireSatisfier ds) {
		float satisfaction = 0f;
		foreach (Desire desire in desires) {
			if (ds.HasDesire(desire.type)) {
				// Each term is the desire level times the satisfier's value, divided by 50. A
				// level of 25 with a value of 10 adds 5.
				satisfaction += (desire.GetDesireLevel()) * ds.GetDesire(desire.type) / Desire.MAX_DESIRE;
			}
		}
		return satisfaction;
	}

	/// <summary>
	/// Used when the generator is no longer taking away from desire but we still want the desire to reset fully.
	/// NOTE: this is kinda a hack and only works when direction of satisfaction value is going negative
	/// </summary>
	/// <param name="value">Value.</param>
	public void AddInertia(float value) {
		// Inertia is only added while it is zero or negative, so it never builds up into a
		// positive bias.
		if (inertia <= 0f) {
			inertia += value;
		}
	}
}
