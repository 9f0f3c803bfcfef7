/*
 * Continues the beam as one clone from the hit point, which the funnel modifier then moves to the
 * funnel's outlet.
 */
using System.Collections.Generic;
using UnityEngine;

public class FunnelFilter : Filter {
  public FunnelModifier funnel;

  public override List<Beam> ApplyFilter(Beam beam, RaycastHit2D raycastHit) {
    List<Beam> children = base.ApplyFilter(beam, raycastHit);

    foreach (Beam child in children) {
      funnel.ApplyModifier(child, raycastHit);
    }

    return children;
  }
}
