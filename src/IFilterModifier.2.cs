using UnityEngine;

public interface IFilterModifier
{
    /// <summary>
    /// Returns nothing, so a modifier changes the beam passed in rather than producing new beams.
    /// </summary>
    void ApplyModifier(Beam beam, RaycastHit2D raycastHit);
}
