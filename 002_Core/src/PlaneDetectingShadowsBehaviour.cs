/*
 * Holds the plane collider and shadow renderer that MainPlaneManager reads.
 */
using LorlaRo.Common;
using UnityEngine;

public class PlaneDetectingShadowsBehaviour : ActivableObject
{
    [Header("Reference")]
    public Collider mainPlaneCollider;
    public Renderer shadowRenderer;
}
