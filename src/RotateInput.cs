/*
 * Rotates an object about its Z axis while one of its child colliders on the Input layer is
 * dragged, and plays the select sound on grab. Rotation is relative: each frame turns the object
 * by the change in the mouse's angle around the pivot, so grabbing off-centre does not snap it.
 * Input is ignored after level completion or before the tutorial ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RotateInput : MonoBehaviour {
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

		if (Input.GetMouseButtonDown(0)) {
			Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			List<Collider2D> inputs = Physics2D.OverlapPointAll(worldPosition).ToList();
			List<Collider2D> grabbedHandles = inputs.Where(x => inputColliders.Contains(x)).ToList();

			if (grabbedHandles.Count > 0) {
				_manipulating = true;
				_manipulatingPreviousRotation = Mathf.Atan2(worldPosition.y - transform.position.y, worldPosition.x - transform.position.x) * Mathf.Rad2Deg;
				play(SceneManager.LoadAudioClip ("ggj18objectSelected"));

			}
		}

		if (_manipulating && Input.GetMouseButtonUp(0)) {
			_manipulating = false;
		}

		if (Input.GetMouseButton(0) && _manipulating) {
			Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			float currentRotation = Mathf.Atan2(worldPosition.y - transform.position.y, worldPosition.x - transform.position.x) * Mathf.Rad2Deg;
			// E.g. a mouse angle moving from 170 to -170 gives a delta of -340, which as a Z
			// rotation equals +20, so wrapping across 180 degrees causes no jump.
			float delta = currentRotation - _manipulatingPreviousRotation;
			transform.Rotate(new Vector3(0, 0, delta));
			_manipulatingPreviousRotation = currentRotation;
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
