using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour {
	public Transform target;

	// Use this for initialization
	private void Start () {
		// The sequence starts playing on its own. Append steps run one after another, Join runs
		// with the step before it, and Insert places a step at an absolute time.
		Sequence mySequence = DOTween.Sequence();

		// Moves "target" to a Y of 2 in 1 second
		mySequence.Append(target.DOMoveY(2, 1));
		// At the same time, rotates "target" to 135 degrees on the Y axis
		mySequence.Join(target.DORotate(new Vector3(0,135,0), 1));
		// Then scales "target" to 0.2 on the Y axis only
		mySequence.Append(target.DOScaleY(0.2f, 1));
		// From the start, moves "target" 4 units along X over the whole sequence's duration
		mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration()).SetRelative());
		
		// Loops the whole sequence four times, animating everything back and forth
		mySequence.SetLoops(4, LoopType.Yoyo);
	}
}
