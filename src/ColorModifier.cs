/*
 * Recolours a beam in one of two modes. Masking zeroes each RGB channel whose keep flag is false,
 * and switching replaces the whole colour.
 */
using System;
using UnityEngine;

[Serializable]
public class ColorModifier: IFilterModifier{
	public enum MODE {COLORMASK, COLORSWITCH};
	public MODE mode;
	public Color targetColor;
	//multiply the rgb channels if it is false, otherwise ignore
	public bool keepR;
	public bool keepG;
	public bool keepB;

	public void ApplyModifier(Beam beam, RaycastHit2D raycastHit){
		switch (mode) {
		case MODE.COLORMASK:
			Color newColor = beam.color;
			// E.g. yellow (1,1,0) with only keepR set becomes (1,0,0); alpha is untouched.
			newColor.r *= keepR? 1 : 0;
			newColor.g *= keepG? 1 : 0;
			newColor.b *= keepB? 1 : 0;
			beam.color = newColor;
			break;
		case MODE.COLORSWITCH:
			beam.color = targetColor;
			break;
		default:
			throw new ArgumentOutOfRangeException();
		}
	}
}
