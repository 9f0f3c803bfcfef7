/*
 * Owns the root beam of a light source. It spawns and configures the beam once, then each update
 * re-aims it along the source's up axis and updates it, which rebuilds the whole beam tree.
 * Rotation input stays disabled until EnableControls turns it on and plays the click.
 */
using UnityEngine;

public sealed class BeamSource : SceneObject {
  private Beam beam;
  public Color initialColor = Color.white;
  public float initialIntensity = 1f;
  public AudioClip flashlightOn;

  public override void InitializeObject()
  {
    base.InitializeObject();

    beam = Beam.CreateBeam();
    beam.color = initialColor;
    beam.intensity = initialIntensity;
    beam.origin = transform.position;
    beam.target = transform.position;
    beam.transform.up = transform.up;
    beam.transform.parent = transform;
    beam.transform.localPosition = Vector3.zero;
    beam.isFirstBeam = true;

    // Casts backward from ten units ahead onto the Sources layer and keeps only the hit on this
    // object, so the beam starts at this source's collider edge rather than its centre.
    RaycastHit2D[] raycasts = Physics2D.RaycastAll(transform.position  + transform.up*10f, -transform.up, float.MaxValue, LayerManager.GetLayerMask(Layer.Sources));
    if (raycasts != null) {
      foreach (var raycast in raycasts) {
        if (raycast.collider.gameObject == gameObject) {
          beam.origin = raycast.point;
          beam.target = raycast.point;
        }
      }
    }

    beam.InitializeObject();
  }

  public override void UpdateObject()
  {
    base.UpdateObject();

    beam.gameObject.SetActive(true);

    beam.transform.up = transform.up;
    beam.UpdateObject();
  }

  public override void DestroyObject()
  {
    beam.DestroyObject();
    MonoBehaviour.Destroy(gameObject);
  }

  void Start(){
    flashlightOn = SceneManager.LoadAudioClip ("ggj18flashlightclickon");
    GetComponent<TorchRotateInput> ().enabled = false;

  }

  public override void EnableControls(){
    base.EnableControls ();
    GetComponent<TorchRotateInput> ().enabled = true;
    play ();
  }

  public void play(){
    GetComponent<AudioSource> ().PlayOneShot (flashlightOn);
  }
}
