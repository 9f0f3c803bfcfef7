/*
 * Bends a beam's direction by Snell's law using a single index ratio.
 */
using System;
using UnityEngine;

[Serializable]
public class RefractorModifier: IFilterModifier{
	public float refractiveIndex = 1f;

	public void ApplyModifier(Beam beam, RaycastHit2D raycastHit){
    Vector2 newVector = refract(beam.transform.up, raycastHit.normal, refractiveIndex);
		beam.transform.up = newVector.normalized;
	}

  public Vector2 refract(Vector2 incident, Vector2 normal, float eta){
      float n = Vector2.Dot(-incident, normal);
      float t = 1 - eta * eta * (1 - n * n);
      Vector2 r = eta * incident + (eta * n - Mathf.Sqrt( Mathf.Abs( t ) ) ) * normal;
      // When t is not positive the light is totally reflected and the zero vector is returned.
      // With eta 1 and a non-grazing hit, the direction is unchanged.
      return r * ( (t > 0f) ? 1.0f : 0.0f );
  }

}
