/*
 * Continues the beam as one clone from the hit point, then recolours that clone with the
 * configured modifier.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorFilter : Filter {
	public ColorModifier colorModifier;

	public override List<Beam> ApplyFilter (Beam beam, RaycastHit2D raycastHit) {	
		List<Beam> children = base.ApplyFilter(beam, raycastHit);

		foreach(Beam b in children){
			colorModifier.ApplyModifier (b, raycastHit);
		}
		return children;
	}
}
