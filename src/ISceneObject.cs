/*
 * Lifecycle hooks plus paired on/off switches for controls and outline, for implementers.
 */
using UnityEngine;

public interface ISceneObject
{
    void InitializeObject();

    void UpdateObject();

    void DestroyObject();

    void EnableControls();

    void DisableControls();

    void EnableOutline();

    void DisableOutline();

}
