using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// The base for every piece the beam can strike.
/// </summary>
public abstract class Filter : SceneObject, IFilter {
  public override void InitializeObject()
  {
    base.InitializeObject();
  }

  public override void UpdateObject()
  {
    base.UpdateObject();
  }

  public override void DestroyObject()
  {
    base.DestroyObject();
  }

  /**
   * Returns a list of child beams
   */
  public virtual List<Beam> ApplyFilter(Beam beam, RaycastHit2D raycastHit) {
    // Create a new beam on the surface of the collider
    Beam newBeam = Beam.CloneBeam(beam);
    newBeam.origin = raycastHit.point;
    newBeam.target = raycastHit.point;

    var beams = new List<Beam>();
    beams.Add(newBeam);
    return beams;
  }
}
