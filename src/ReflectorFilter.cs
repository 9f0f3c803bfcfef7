/*
 * Continues a beam from the hit point as one clone, then turns the clone's direction by mirror
 * reflection about the surface normal.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class ReflectorFilter : Filter {
  public ReflectorModifier reflector;

  public override void InitializeObject()
  {
    base.InitializeObject();
  }

  public override List<Beam> ApplyFilter(Beam beam, RaycastHit2D raycastHit) {
    List<Beam> children = base.ApplyFilter(beam, raycastHit);

    foreach (var child in children) {
      reflector.ApplyModifier(child, raycastHit);
    }

    return children;
  }
}
