using UnityEngine;
using System;

/// <summary>
/// The town's points. The level follows from them: its whole part is the level reached and its
/// fraction the way to the next one.
/// </summary>
public class PointManager : MonoBehaviour {

	public static PointManager instance;

	public static event Action ChangedPoints;
	public static event Action ChangedLevel;

	public float pointsPerLevel = 100f;
	/// <summary>
	/// Percent chance that a roll awards points.
	/// </summary>
	public int rollChance = 50;
	public float buildingRollPoints = 5f;
	public float characterRollPoints = 3f;

	public float points;
	public float level = 1f;

	void Awake () {
		instance = this;
		level = LevelForPoints(points);
	}

	void OnDestroy () {
		instance = null;
	}

	float LevelForPoints (float value) {
		return 1f + value / pointsPerLevel;
	}

	/// <summary>
	/// With setPoints the points become the value, as when a save is restored, without level-up
	/// effects; otherwise the value is added and a new level plays the level-up sound.
	/// </summary>
	public void ChangePoints (float value, bool setPoints) {
		float newPoints = Mathf.Max(0f, setPoints ? value : points + value);
		if (newPoints == points) {
			return;
		}
		float oldLevel = level;
		points = newPoints;
		level = LevelForPoints(points);
		if (ChangedPoints != null) {
			ChangedPoints();
		}
		if (level != oldLevel && ChangedLevel != null) {
			ChangedLevel();
		}
		if (!setPoints && (int)level > (int)oldLevel) {
			SoundManager.instance.PlaySound(TownSoundConfig.instance.levelupSound);
		}
	}

	public void RollForPoints (BuildingObject building) {
		Roll(buildingRollPoints);
	}

	public void RollForPoints (Character character) {
		Roll(characterRollPoints);
	}

	void Roll (float award) {
		if (UnityEngine.Random.Range(0, 100) < rollChance) {
			ChangePoints(award, false);
		}
	}
}
