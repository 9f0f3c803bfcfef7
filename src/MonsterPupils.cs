/*
 * Slides a pupil toward the mouse while the left button is held, and back to the eye centre once
 * it is released.
 */
using UnityEngine;

public class MonsterPupils : MonoBehaviour {

	public Transform pupil;
	public float range = .5f;
	public float eyeSpeed = .5f;
	protected Camera cam;

	// Use this for initialization
	void Start () {
		cam = Camera.main;
		eyeSpeed = Random.Range(0.1f, 1f);

	}

	// Update is called once per frame
	void Update () {
		Vector2 distance = Vector2.zero;
		if (Input.GetMouseButton(0))
		{
			Vector3 pupilPos = this.transform.position;
			Vector3 mousePos = cam.ScreenToWorldPoint(Input.mousePosition);
			mousePos.z = 0;
			Vector3 directionVector = (mousePos - pupilPos).normalized;

			// The target lies range units from the centre, e.g. (0.5, 0) for a cursor straight to
			// the right; eyeSpeed is randomized per eye in Start.
			distance = directionVector * range;
		}
		pupil.localPosition = Vector2.MoveTowards(pupil.localPosition, distance, Time.deltaTime * eyeSpeed);
	}
}
