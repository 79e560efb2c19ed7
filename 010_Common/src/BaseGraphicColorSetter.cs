/*
 * Sets a UI Graphic's color from the shared color table on Awake and whenever the manager pushes a
 * color update, optionally keeping the Graphic's own alpha; its type arguments must match the
 * manager subclass so that the same static lists are read.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BaseGraphicColorSetter<T, U, S> : SharedColorListener
    where T : Enum
    where U : Enum
    where S : Enum
{
    public T colorName;

    // Shared Color Reference For ContextMenus
    [ReadOnly]
    [SerializeField]
    Color color;

    public Graphic graphic;

    [InspectorButton("UpdateSharedColor", ButtonName = "Update")]
    [SerializeField]
    bool updateColor;

    public bool excludeAlpha;

    protected void OnValidate()
    {
        // Without braces, this guard covers only the null-graphic block; the preview color below
        // is refreshed for prefab assets too.
        if (!LorlaRo.Common.GameObjects.IsAPrefabNotInScene(gameObject))
        if (graphic == null)
        {
            // find graphic
            graphic = GetComponent<Graphic>();

            UpdateSharedColor();
        }

        // Update shared color preview
        color = 
            BaseColorsAndFontsManager<T, U, S>.GetSharedColor(colorName);
    }

#region SharedColorListener implementation

    [ContextMenu("UpdateSharedColor")]
    public override void UpdateSharedColor()
    {
        if (!excludeAlpha)
        {
            graphic.color =
                BaseColorsAndFontsManager<T, U, S>.GetSharedColor(colorName);
        }
        else
        {
            // Keeps the current alpha: shared (1, 0, 0, 1) on a graphic with alpha 0.5 becomes (1,
            // 0, 0, 0.5).
            var newColor = 
                BaseColorsAndFontsManager<T, U, S>.GetSharedColor(colorName);
            graphic.color = 
                new Color(
                    newColor.r, 
                    newColor.g, 
                    newColor.b, 
                    graphic.color.a);
        }
    }

#endregion

#region Unity Methods

    void Awake()
    {
        UpdateSharedColor();
    }

#endregion
}
