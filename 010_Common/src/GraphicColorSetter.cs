/*
 * Tints a UI Graphic with the color that ColorsAndFontsManager holds for colorName. It applies on
 * Awake and from editor validation, and can keep the Graphic's own alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicColorSetter : SharedColorListener
{
	public ColorName colorName;

	public Graphic graphic;

	public bool updateColor;

	public bool excludeAlpha;

    // Unity OnValidate callback
    protected void OnValidate()
	{
		if (graphic == null)
		{
			// find graphic
			graphic = GetComponent<Graphic>();

			UpdateSharedColor();
		}

		// A one-shot inspector toggle: it reapplies the color, then clears itself.
		if (updateColor)
		{
			UpdateSharedColor();

			updateColor = false;
		}
	}

	// SharedColorListener implementation
	public override void UpdateSharedColor()
	{
		if (!excludeAlpha)
		{
			graphic.color = 
				ColorsAndFontsManager.GetSharedColor(colorName);
		}
		else
		{
			var newColor = ColorsAndFontsManager.GetSharedColor(colorName);
			graphic.color = 
				new Color(
					newColor.r, 
					newColor.g, 
					newColor.b, 
					graphic.color.a);
		}
	}

	void Awake()
	{
		UpdateSharedColor();
	}
}
