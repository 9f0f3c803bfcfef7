/*
 * Mirrors the beam's up direction about the hit normal; e.g. (1,-1) off a floor normal (0,1) gives
 * (1,1).
 */
using System;
using UnityEngine;

[Serializable]
public class ReflectorModifier: IFilterModifier{

	public void ApplyModifier(Beam beam, RaycastHit2D raycastHit){
		Vector2 incidentVector = beam.transform.up;
		Vector2 surfaceNormal = raycastHit.normal;

		Vector2 newVector = Vector2.Reflect(incidentVector, surfaceNormal);
		beam.transform.up = newVector;
	}
}
