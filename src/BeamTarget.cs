/*
 * Tracks whether a beam hits it and raises the event only when the flag actually changes. Each
 * update clears the flag, and Beam sets it again when its ray hits this target.
 */
using UnityEngine;

public sealed class BeamTarget : SceneObject {
  public delegate void BeamTargetArgs (bool isActivated);
  public event BeamTargetArgs onBeamTargetStateChanged;

  private bool _activated = false;
  public bool activated {
    get {
      return _activated;
    }
    set {
      if (_activated == value) return;
      _activated = value;

      if (onBeamTargetStateChanged != null) onBeamTargetStateChanged (_activated);
    }
  }

  public override void InitializeObject()
  {
    base.InitializeObject();

    activated = false;
  }

  public override void UpdateObject()
  {
    base.UpdateObject();

    activated = false;
  }

  public override void DestroyObject() {
    base.DestroyObject();
  }
}
