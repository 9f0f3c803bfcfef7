using System.Collections.Generic;
using UnityEngine;

public sealed class RefractorFilter : Filter {
  public RefractorModifier refractor;

  public override void InitializeObject()
  {
    base.InitializeObject();
  }

  public override List<Beam> ApplyFilter(Beam beam, RaycastHit2D raycastHit) {
    // The single child has its direction bent by the modifier.
    List<Beam> children = base.ApplyFilter(beam, raycastHit);

    foreach (var child in children) {
      refractor.ApplyModifier(child, raycastHit);
    }

    return children;
  }
}
