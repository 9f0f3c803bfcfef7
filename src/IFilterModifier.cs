using UnityEngine;


/// <summary>
/// Changes a child beam's colour or direction in place after Filter clones it.
/// </summary>
public interface IFilterModifier {
	void ApplyModifier(Beam beam, RaycastHit2D raycastHit);
}
