using UnityEngine;

/// <summary>
/// Turns the layers of Layer.cs, which are the layer numbers that objects carry, into the masks
/// that raycasts take.
/// </summary>
public static class LayerManager
{
	/// <summary>
	/// Everything a beam can strike; a beam never hits another beam.
	/// </summary>
	public static int BeamCastingLayerMask
	{
		get { return GetLayerMask(Layer.Board) | GetLayerMask(Layer.Sources) | GetLayerMask(Layer.Targets) | GetLayerMask(Layer.Filters); }
	}

	/// <summary>
	/// The objects that a click can pick.
	/// </summary>
	public static int PickingLayerMask
	{
		get { return GetLayerMask(Layer.Sources) | GetLayerMask(Layer.Filters); }
	}

	public static int GetLayerMask(Layer layer)
	{
		return 1 << (int)layer;
	}

	public static bool CompareLayer(Layer layer, int otherLayer)
	{
		return (int)layer == otherLayer;
	}
}
