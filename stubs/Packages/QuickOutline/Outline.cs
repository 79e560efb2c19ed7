// Stand-in for the QuickOutline package's Outline component (an outline drawn around a model's
// renderers): it keeps its mode, colour and width; drawing is the renderer's business.
using UnityEngine;

namespace QuickOutline
{
    /// <summary>The outline component; callers reach it by its global name Outline.</summary>
    public partial class Outline : MonoBehaviour
    {
        public enum Mode
        {
            OutlineAll,
            OutlineVisible,
            OutlineHidden,
            OutlineAndSilhouette,
            SilhouetteOnly
        }

        [SerializeField] private Mode outlineMode;
        [SerializeField] private Color outlineColor = Color.white;
        [SerializeField] private float outlineWidth = 2f;

        public Mode OutlineMode { get { return outlineMode; } set { outlineMode = value; } }
        public Color OutlineColor { get { return outlineColor; } set { outlineColor = value; } }
        public float OutlineWidth { get { return outlineWidth; } set { outlineWidth = value; } }
    }
}

/// <summary>The package's component under its global name, as the package declares it.</summary>
public partial class Outline : QuickOutline.Outline
{
}
