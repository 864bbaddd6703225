/*
 * Holds inspector-editable tuning values and the two end transforms of a chain, plus
 * assembly-internal fields for angles, reference directions, chain length and saved rotations.
 */
using UnityEngine;
using System;

[Serializable]
public class BendingSegment {
  public float bendingMultiplier = 0.6f;
  public float maxAngleDifference = 30.0f;
  public float maxBendingAngle = 80.0f;
  public float responsiveness = 5.0f;
  public float thresholdAngleDifference;
  
  public Transform firstTransform;
  public Transform lastTransform;
  
  internal float angleH = 0.0f;
  internal float angleV = 0.0f;
  internal Vector3 dirUp;
  internal Vector3 referenceLookDir;
  internal Vector3 referenceUpDir;
  internal int chainLength;
  internal Quaternion[] origRotations;
  
}
