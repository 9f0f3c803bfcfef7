/*
 * Redirects a beam to leave one unit ahead of the hit collider's centre, along that collider's up
 * axis.
 */
using System;
using UnityEngine;

[Serializable]
public class FunnelModifier : IFilterModifier {
  public void ApplyModifier(Beam beam, RaycastHit2D raycastHit) {
    var outputTransform = raycastHit.collider.transform;
    beam.origin = outputTransform.position + outputTransform.up * 1f;
    beam.transform.up = outputTransform.up;
  }
}
