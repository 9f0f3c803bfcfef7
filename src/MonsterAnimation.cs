/*
 * Plays a monster's reaction to its BeamTarget. While waiting, the eyes blink at random in an
 * endless loop. Once the target reports a state change, lit sprites fade in, a cackle plays and
 * the scene's accordion track is swapped for the level-completed jingle. Two seconds later the
 * body hides and the baguette bodies start falling under physics. The event is hooked in Awake and
 * unhooked in OnDestroy.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class MonsterAnimation : MonoBehaviour {
	public BeamTarget beamTarget;

	public SpriteRenderer[] litMonsterSprites;
	public Rigidbody2D[] baguettesRB;
	public SpriteRenderer eyelidMidOpenSpriteRenderer;
	public SpriteRenderer eyelidClosedSpriteRenderer;
	public Transform[] pupilsTransform;
	public SpriteRenderer bodySpriteRenderer;

	//Dark	
	[Header("Dark")]
	public Sprite darkBody;
	public Sprite darkEyelidSpriteMidOpen;
	public Sprite darkEyelidSpriteClosed;
	//Lit
	[Header("Lit")]
	public Sprite litEyelidMidOpenSprite;
	public Sprite litEyelidClosedSprite;
	public AudioSource audioSource;
	public AudioClip endMusicClip;

	private void Awake()
	{
		beamTarget = GetComponent<BeamTarget>();
		beamTarget.onBeamTargetStateChanged += _onBeamStateChanged;
	}

	private void Start()
	{
		StartCoroutine("eyelidAnimation");

		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.clip = SceneManager.LoadAudioClip("ggj18cackleEcho(Monster Found)");
		endMusicClip = SceneManager.LoadAudioClip("ggj18levelCompletedJingle");
	}

	private void OnDestroy()
	{ 
		beamTarget.onBeamTargetStateChanged -= _onBeamStateChanged;
	}

	/// <summary>
	/// Runs on every state change whatever isActivated holds. One two-second delayed dropBaguettes
	/// call is joined for each lit sprite, so with three lit sprites it runs three times.
	/// </summary>
	private void _onBeamStateChanged(bool isActivated)
	{
		eyelidClosedSpriteRenderer.sprite = litEyelidClosedSprite;
		eyelidMidOpenSpriteRenderer.sprite = litEyelidMidOpenSprite;

		//Change the monster sprites here:
		Sequence mySequence = DOTween.Sequence();
		mySequence.SetEase(Ease.InSine);
		foreach (SpriteRenderer srcRend in litMonsterSprites)
		{
			mySequence.Join(srcRend.DOFade(1.0f, 0.3f));
			mySequence.Join(DOVirtual.DelayedCall(2.0f,dropBaguettes));
		}

		play(audioSource.clip);
		playEndBackgroundMusic();
	}

	void dropBaguettes()
	{
		bodySpriteRenderer.enabled = false;
		foreach (Rigidbody2D rb2d in baguettesRB)
		{
			// Switching to Dynamic hands each body to the physics simulation, so gravity pulls it
			// down.
			rb2d.bodyType = RigidbodyType2D.Dynamic;
		}
	}

	public IEnumerator eyelidAnimation()
	{
		// One blink per pass: both eyelids hidden for 0.25 to 5 seconds, then mid-open, closed and
		// mid-open for 0.05, 0.05 and 0.025 seconds, before the next pass hides them again.
		while (true)
		{
			eyelidClosedSpriteRenderer.enabled = false;
			eyelidMidOpenSpriteRenderer.enabled = false;

			//yield on a new YieldInstruction that waits for a random time to blink
			yield return new WaitForSeconds(Random.Range(0.25f, 5f));
			eyelidMidOpenSpriteRenderer.enabled = true;
			eyelidClosedSpriteRenderer.enabled = false;

			yield return new WaitForSeconds(0.05f);
			eyelidMidOpenSpriteRenderer.enabled = false;
			eyelidClosedSpriteRenderer.enabled = true;

			yield return new WaitForSeconds(0.05f);
			eyelidMidOpenSpriteRenderer.enabled = true;
			eyelidClosedSpriteRenderer.enabled = false;

			yield return new WaitForSeconds(0.025f); //Blinking time

			//Proceed any other animation from here..
			yield return null;
		}
	}
	public void play(AudioClip clip)
	{
		audioSource.clip = clip;
		audioSource.Play();
	}
	public void playEndBackgroundMusic() {
		// Every AudioSource whose clip is named ScaryAccordion is stopped and restarted with the
		// jingle loaded in Start.
		var audioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		foreach (AudioSource aud in audioSources)
		{
			if (aud.clip.name == "ScaryAccordion") {
				aud.Stop();
				aud.clip = endMusicClip;
				aud.Play();
			}
		}
	}
}
