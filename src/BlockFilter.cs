using System.Collections.Generic;
using UnityEngine;

public sealed class BlockFilter : Filter {
  public override List<Beam> ApplyFilter(Beam beam, RaycastHit2D raycastHit) {
    // Returning null causes the beam to stop propagating
    return null;
  }
}
