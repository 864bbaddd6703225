using UnityEngine;

/// <summary>
/// Drives a town character's desires: every tick each desire is updated, and the character is
/// sent to the available satisfier that best meets its desires, where it walks until it arrives.
/// It rests while the character is picked up.
/// </summary>
public class CharacterAI : MonoBehaviour {

	public Desire[] desires = new Desire[0];
	public float tickTime = 1f;
	public float walkSpeed = 1f;

	Character character;
	float tickTimer;

	void Awake () {
		character = GetComponent<Character>();
	}

	void Update () {
		if (character.pickedUp) {
			return;
		}
		tickTimer += Time.deltaTime;
		if (tickTimer >= tickTime) {
			tickTimer -= tickTime;
			Tick();
		}
		DesireSatisfier target = character.satisfactionGenerator;
		if (target != null) {
			Character.State state = target.DetermineReactionState(character);
			if (state == Character.State.Walking) {
				transform.position = Vector3.MoveTowards(transform.position, target.GetSatisfactionPoint(character), walkSpeed * Time.deltaTime);
			} else {
				target.InteractWith(state, character);
			}
		}
	}

	void Tick () {
		foreach (Desire desire in desires) {
			desire.UpdateDesire(character);
		}
		DesireSatisfier best = null;
		float bestScore = 0f;
		foreach (DesireSatisfier satisfier in FindObjectsOfType<DesireSatisfier>()) {
			if (!satisfier.available || satisfier.gameObject == gameObject) {
				continue;
			}
			float score = Desire.MeasureSatisfaction(desires, satisfier);
			if (score > bestScore) {
				best = satisfier;
				bestScore = score;
			}
		}
		DesireSatisfier current = character.satisfactionGenerator;
		if (best == null || best == current) {
			return;
		}
		// Leaving a satisfier lets the desires it was lowering reset fully.
		if (current != null) {
			foreach (Desire desire in desires) {
				if (current.HasDesire(desire.type)) {
					desire.AddInertia(current.GetInertia());
				}
			}
		}
		character.satisfactionGenerator = best;
	}
}
