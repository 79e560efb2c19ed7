/*
 * Empty marker component; OnlyGyroArCameraSpaceManager takes its transform as the one to move.
 */
using UnityEngine;

public class ArGyroCameraPivot : MonoBehaviour
{
}
