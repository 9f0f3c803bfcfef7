/*
 * Base for the objects a player can pick in a level. SceneManager calls InitializeObject once,
 * UpdateObject every frame, and EnableControls or DisableControls when the pick changes. Those two
 * calls also switch a shader outline on or off.
 */
using UnityEngine;

public abstract class SceneObject : MonoBehaviour, ISceneObject
{
	/////////////////////////////////////////////////////////////
	// Variables
	/////////////////////////////////////////////////////////////

	protected bool controlsActive;
	protected SpriteRenderer spriteRenderer;

	/////////////////////////////////////////////////////////////
	// Methods
	/////////////////////////////////////////////////////////////

	// unique

	public virtual void InitializeObject()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	public virtual void UpdateObject()
	{
		// Rotation stays locked until the tutorial is fully complete, though SceneManager already
		// updates objects from its third stage.
		if (SingletonManager<SceneManager>.Instance.tutorialStage != SceneManager.TutorialStage.Complete)
			return;

		if (controlsActive)
		{
			// Turns at 22.5 degrees per second while an arrow key is held; left adds a positive
			// angle about the z axis, right a negative one.
			if (Input.GetKey(KeyCode.LeftArrow))
				transform.Rotate(Vector3.forward, 22.5f * Time.deltaTime);

			if (Input.GetKey(KeyCode.RightArrow))
				transform.Rotate(Vector3.forward, -22.5f * Time.deltaTime);
		}
	}

	public virtual void DestroyObject()
	{
		Destroy(gameObject);
	}

	public virtual void EnableControls()
	{
		controlsActive = true;
		EnableOutline();
	}

	public virtual void DisableControls()
	{
		controlsActive = false;
		DisableOutline();
	}

	public virtual void EnableOutline()
	{
		// A property block sets the outline for this renderer only, without creating a new
		// material; reading the current block first keeps any other values already set on it.
		var materialPropertyBlock = new MaterialPropertyBlock();
		spriteRenderer.GetPropertyBlock(materialPropertyBlock);
		materialPropertyBlock.SetFloat("_Outline", 1.0f);
		materialPropertyBlock.SetFloat("_OutlineSize", 1.0f);
		materialPropertyBlock.SetColor("_OutlineColor", Color.magenta);
		spriteRenderer.SetPropertyBlock(materialPropertyBlock);
	}

	public virtual void DisableOutline()
	{
		var materialPropertyBlock = new MaterialPropertyBlock();
		spriteRenderer.GetPropertyBlock(materialPropertyBlock);
		materialPropertyBlock.SetFloat("_Outline", 0.0f);
		materialPropertyBlock.SetFloat("_OutlineSize", 0.0f);
		materialPropertyBlock.SetColor("_OutlineColor", Color.magenta);
		spriteRenderer.SetPropertyBlock(materialPropertyBlock);
	}
}
