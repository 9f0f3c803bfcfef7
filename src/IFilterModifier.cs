/*
 * Contract for adjusting a child beam using the ray hit that spawned it.
 */
using UnityEngine;


public interface IFilterModifier {
	void ApplyModifier(Beam beam, RaycastHit2D raycastHit);
}
