/*
 * A component that lists which desires it satisfies and by how much, and decides how a character
 * reacts to it. Awake builds a lookup by type from setupDesires, so HasDesire, GetDesire and
 * AddDesire need Awake to have run first. By default a character within 1 unit of the satisfier's
 * position is inside the area: it talks rather than walks, and it can be satisfied. Subclasses
 * override these virtual checks.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
public class DesireSatisfier : MonoBehaviour {

	public const float INERTIA_VALUE = 10f;

	public DesireSatiation[] setupDesires;

	private Dictionary<Desire.Type, DesireSatiation> desiresSatisfied;

	public bool available = true;

	protected virtual void Awake () {
		desiresSatisfied = new Dictionary<Desire.Type, DesireSatiation>();
		foreach (DesireSatiation satiation in setupDesires) {
			// Dictionary.Add throws if setupDesires lists the same type twice.
			desiresSatisfied.Add(satiation.type, satiation);
		}
	}

	public virtual bool HasDesire (Desire.Type type) {
		return desiresSatisfied.ContainsKey(type);
	}

	public float GetDesire (Desire.Type type) {
		if (desiresSatisfied.ContainsKey(type)) {
			return desiresSatisfied[type].value;
		} else {
			// An unknown type gives 0, so callers can multiply by the result without checking
			// first.
			return 0f;
		}
	}

	/// <summary>
	/// This exists for the rare case we're creating a satisfier in code and need to add a desire to it.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="value">Value.</param>
	public void AddDesire (Desire.Type type, float value) {
		if (desiresSatisfied.ContainsKey(type)) {
			// Overwrites the existing entry in place, which is the same object held in
			// setupDesires.
			desiresSatisfied[type].value = value;
		} else {
			desiresSatisfied.Add(type, new DesireSatiation(type, value));
		}
	}

	public virtual Vector3 GetSatisfactionPoint(Character character) {
		return transform.position;
	} 

	public virtual Character.State DetermineReactionState(Character character) {
		if (WithinSatisfactionArea(character)) {
			return Character.State.Talking;
		} else {
			return Character.State.Walking;
		}
	}

	public virtual bool WithinSatisfactionArea(Character character) {
		return Vector3.Distance(GetSatisfactionPoint(character), character.transform.position) <= 1f;
	}

	public IList<Desire.Type> GetDesires() {
		return desiresSatisfied.Keys.ToList<Desire.Type>();
	}

	public virtual float GetInertia() {
		return INERTIA_VALUE;
	}

	public virtual bool CanSatisfy(Character character) {
		return WithinSatisfactionArea(character);
	}

	public virtual void InteractWith(Character.State interactionType, Character character) {

	}

	public Desire.Type GetDesiredType() {
		// Returns only the first configured type and throws if setupDesires is empty.
		return setupDesires[0].type;
	}
}
