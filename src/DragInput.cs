/*
 * Lets the player slide an object along its own right axis by dragging one of its child colliders
 * on the Input layer. A press over such a collider starts a drag and release ends it. While the
 * button is held, the mouse point is projected onto the line through the start position, then
 * clamped within the margins. Input is ignored once the level is complete or while the tutorial
 * runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DragInput : MonoBehaviour {
  public Collider2D[] inputColliders;
  public float minimumMargin = 2f;
  public float maximumMargin = 2f;

  protected bool _manipulating;
  protected Vector2 _initialPosition;
  public AudioSource audioSource;
  public AudioClip objectSelectedAudio;

  private void Awake()
  {
    inputColliders = GetComponentsInChildren<BoxCollider2D>().Where(x => x.gameObject.layer == LayerMask.NameToLayer("Input")).ToArray();
    // Captured once, so the slide line and bounds stay fixed while the object moves.
    _initialPosition = transform.position;
  }

  // Update is called once per frame
  private void Update () {

    if(SceneManager.Instance.levelCompleted){ return;}
    if(SceneManager.Instance.tutorialStage != SceneManager.TutorialStage.Complete){ return;}

		if (Input.GetMouseButtonDown(0)){
			Vector3 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			List<Collider2D> inputs = Physics2D.OverlapPointAll(worldPosition).ToList();
			List<Collider2D> grabbedHandles = inputs.Where(x => inputColliders.Contains(x)).ToList();

			if (grabbedHandles.Count > 0){
				_manipulating = true;
			}
		}

		if (_manipulating && Input.GetMouseButtonUp(0)){
			_manipulating = false;
		}

		if (Input.GetMouseButton(0) && _manipulating){
			Vector2 min = _initialPosition + (Vector2) (-transform.right * 100);
			Vector2 max = _initialPosition + (Vector2) (transform.right * 100);

			Debug.DrawLine(min, max, Color.red);

			Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			Vector2 mouseLineMin = mousePosition + (Vector2) (-transform.up * 100);
			Vector2 mouseLineMax = mousePosition + (Vector2) (transform.up * 100);
			Debug.DrawLine(mouseLineMin, mouseLineMax, Color.yellow);

			Vector3 intersection;
			// The object's right-axis line through the start position meets the mouse's up-axis
			// line, giving the mouse point projected onto the slide track.
			Vector3Utils.LineLineIntersection(out intersection,
			_initialPosition, transform.right,
			mousePosition, transform.up);

			// Check if exceeding bounds.
			Vector2 minBounds = _initialPosition + (Vector2) (-transform.right * minimumMargin);
			Vector2 maxBounds = _initialPosition + (Vector2) (transform.right * maximumMargin);

			Vector2 newPosition = intersection;
			// The clamp is applied to each world axis separately, between the lower and the higher
			// bound, since the right axis may point toward negative x or y.
			newPosition.x = Mathf.Clamp(newPosition.x, Mathf.Min(minBounds.x, maxBounds.x), Mathf.Max(minBounds.x, maxBounds.x));
			newPosition.y = Mathf.Clamp(newPosition.y, Mathf.Min(minBounds.y, maxBounds.y), Mathf.Max(minBounds.y, maxBounds.y));

			transform.position = newPosition;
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
