/*
 * Implementers turn a Beam and its 2D raycast hit into resulting beams.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IFilter
{
    List<Beam> ApplyFilter(Beam beam, RaycastHit2D raycastHit);
}
