using UnityEngine;

public static class Vector3Utils
{
	/// <summary>
	/// Finds where two lines cross; gives false and Vector3.zero where they are parallel or don't
	/// meet.
	/// </summary>
	public static bool LineLineIntersection(out Vector3 intersection, Vector3 linePoint1, Vector3 lineDirection1, Vector3 linePoint2, Vector3 lineDirection2)
	{
		Vector3 lineBetween = linePoint2 - linePoint1;
		Vector3 crossDirections = Vector3.Cross(lineDirection1, lineDirection2);
		Vector3 crossBetween = Vector3.Cross(lineBetween, lineDirection2);

		// The lines meet only when they lie in one plane and are not parallel.
		if (Mathf.Abs(Vector3.Dot(lineBetween, crossDirections)) < 0.0001f && crossDirections.sqrMagnitude > 0.0001f)
		{
			float along = Vector3.Dot(crossBetween, crossDirections) / crossDirections.sqrMagnitude;
			intersection = linePoint1 + lineDirection1 * along;
			return true;
		}

		intersection = Vector3.zero;
		return false;
	}
}
