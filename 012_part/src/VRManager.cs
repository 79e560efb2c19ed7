/*
 * Declares an empty VRManager component with no behaviour of its own.
 */
using UnityEngine;
using LorlaRo.Core;

public class VRManager : MonoBehaviour
{
}
