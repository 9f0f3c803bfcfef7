/*
 * Points a torch at the mouse while one of its child Input-layer colliders is dragged. Each frame
 * sets the Z angle absolutely to the mouse's angle around the pivot plus rotationOffset, so the
 * torch snaps to the cursor on the first drag frame; X and Y angles are kept. BeamSource keeps
 * this component disabled until its controls are enabled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TorchRotateInput : MonoBehaviour {
  public float rotationOffset;

  public Collider2D[] inputColliders;
  protected bool _manipulating;
  protected float _manipulatingPreviousRotation;
  public AudioSource audioSource;
  public AudioClip objectSelectedAudio;

  private void Awake()
  {
    inputColliders = GetComponentsInChildren<BoxCollider2D>().Where(x => x.gameObject.layer == LayerMask.NameToLayer("Input")).ToArray();
  }

  // Update is called once per frame
  private void Update () {
    if(SceneManager.Instance.levelCompleted){ return;}
    if(SceneManager.Instance.tutorialStage != SceneManager.TutorialStage.Complete){ return;}

    if (Input.GetMouseButtonDown(0))
    {
      Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      List<Collider2D> inputs = Physics2D.OverlapPointAll(worldPosition).ToList();
      List<Collider2D> grabbedHandles = inputs.Where(x => inputColliders.Contains(x)).ToList();

      if (grabbedHandles.Count > 0)
      {
        _manipulating = true;
        _manipulatingPreviousRotation = Mathf.Atan2(worldPosition.y - transform.position.y, worldPosition.x - transform.position.x) * Mathf.Rad2Deg;
      }
    }

    if (_manipulating && Input.GetMouseButtonUp(0))
    {
      _manipulating = false;
    }

    if (Input.GetMouseButton(0) && _manipulating)
    {
      Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      float currentRotation = Mathf.Atan2(worldPosition.y - transform.position.y, worldPosition.x - transform.position.x) * Mathf.Rad2Deg;

      // E.g. with the mouse straight above the pivot the angle is 90 degrees, and with
      // rotationOffset -90 the Z angle is 0, so the up axis that BeamSource aims its beam along
      // points at the cursor.
      transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, currentRotation + rotationOffset);
    }
  }
    void Start(){
      audioSource = gameObject.AddComponent<AudioSource>();
      audioSource.clip = SceneManager.LoadAudioClip ("ggj18objectSelected");
    }
    public void play(AudioClip clip){
      audioSource.clip = clip;
      audioSource.Play ();
    }
}
