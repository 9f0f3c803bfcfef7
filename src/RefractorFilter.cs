using System.Collections.Generic;
using UnityEngine;

public sealed class RefractorFilter : Filter {
  public RefractorModifier refractor;

  public override void InitializeObject()
  {
    base.InitializeObject();
  }

  public override List<Beam> ApplyFilter(Beam beam, RaycastHit2D raycastHit) {
    // On total internal reflection refract gives a zero vector, and no beam leaves.
    if (refractor.refract(beam.transform.up, raycastHit.normal, refractor.refractiveIndex) == Vector2.zero) return null;

    // The single child has its direction bent by the modifier.
    List<Beam> children = base.ApplyFilter(beam, raycastHit);

    foreach (var child in children) {
      refractor.ApplyModifier(child, raycastHit);
    }

    return children;
  }
}
