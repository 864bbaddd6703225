/*
 * Serializable pair of a joint transform and its effect value.
 */
using UnityEngine;
using System;

[Serializable]
public class NonAffectedJoints {
  public Transform joint;
  public float effect;
}
