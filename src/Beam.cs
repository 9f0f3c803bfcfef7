/*
 * Holds one segment of a light beam, drawn by a line renderer and a scaled sprite. Each update
 * first destroys the previous children. It then raycasts along the beam's up axis and draws to the
 * hit. If a filter is hit, it takes that filter's child beams and updates them in the same call,
 * so the whole tree is rebuilt on every call.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class Beam : SceneObject
{
  public int depth;
  public Color color;
  public float intensity;
  public Vector3 origin;
  public Vector3 target;
  public List<Beam> children;
  public LineRenderer lineRenderer;
  public bool isFirstBeam = false;

  public override void InitializeObject()
  {
    base.InitializeObject();
    lineRenderer = GetComponent <LineRenderer> ();
  }

  public override void UpdateObject()
  {
    base.UpdateObject();

    // Each clone is one level deeper, so this ends chains of filters that keep spawning children.
    if (depth > 100) {
      return;
    }

    if (children != null) {
      foreach (var beam in children) {
        beam.DestroyObject();
      }
      children.Clear();
    }

    RaycastHit2D raycast = Physics2D.Raycast(origin + transform.up, transform.up, float.MaxValue, LayerManager.BeamCastingLayerMask);
    if (raycast.collider != null) {
      if (LayerManager.CompareLayer (Layer.Board, raycast.collider.gameObject.layer)) {
        target = raycast.point + (Vector2) transform.up * 1f;
      } else {
        target = raycast.point;
      }

      Vector3[] positions = new Vector3[2] { origin, target };
      if (isFirstBeam) {
        positions = new Vector3[3] { origin, origin + transform.up*4f, target};
        lineRenderer.positionCount = 3;
      } else {
        lineRenderer.widthCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
      }
      lineRenderer.startColor = color;
      // Scaling a Color also scales alpha, so white (1,1,1,1) fades to (0.75,0.75,0.75,0.75) at
      // the far end.
      lineRenderer.endColor = color*0.75f;
      lineRenderer.SetPositions(positions);

      // Change the beams scale, assume local scale 1 == length of 2.8
      transform.localScale =
      new Vector3
      {
        x = 0.8f,
        y = Vector2.Distance(origin, target) / 2.8f,
        z = 1,
      };
      // E.g. a 5.6 unit beam gets y scale 2 and sits 5 units along up from origin.
      transform.position = origin + transform.up * (transform.localScale.y + 3f);

      if (LayerManager.CompareLayer(Layer.Filters, raycast.collider.gameObject.layer)) {
        IFilter filter = raycast.collider.GetComponent<IFilter>();
        children = filter.ApplyFilter(this, raycast);
      }

      if (LayerManager.CompareLayer(Layer.Targets, raycast.collider.gameObject.layer)) {
        BeamTarget beamTarget = raycast.collider.GetComponent<BeamTarget>();
        // BeamTarget resets this to false in its own update, so it reports hits made since that
        // reset. The target change below comes after the line was drawn.
        beamTarget.activated = true;
        target = beamTarget.transform.position;
      }
    }

    if (children != null) {
      foreach (var beam in children) {
        beam.UpdateObject();
      }
    }
  }

  /// <summary>
  /// Children are parented to this beam's parent, not to this beam, so they are not destroyed with
  /// it and must be removed here.
  /// </summary>
  public override void DestroyObject() {
    if (children != null) {
      foreach (var beam in children) {
        beam.DestroyObject();
      }
      children.Clear();
    }

    DestroyBeam(this);
  }

  public static Beam CreateBeam()
  {
    return SceneManager.LoadGameObject<Beam>("Beam");
  }

  public static void DestroyBeam(Beam beam)
  {
    MonoBehaviour.Destroy(beam.gameObject);
  }

  /**
   * Clone a beam, used when splitting beams off
  **/
  public static Beam CloneBeam(Beam beam)
  {
    var newBeam = CreateBeam();
    newBeam.depth = beam.depth + 1;
    newBeam.color = beam.color;
    newBeam.intensity = beam.intensity;
    newBeam.origin = beam.origin;
    newBeam.target = beam.target;
    newBeam.transform.up = beam.transform.up;
    newBeam.transform.parent = beam.transform.parent;
    newBeam.transform.position = beam.transform.position;
    newBeam.InitializeObject();

    return newBeam;
  }
}
