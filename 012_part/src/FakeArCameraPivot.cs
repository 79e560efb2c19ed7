/*
 * Empty component whose transform FakeArCameraSpaceManager uses as the fake camera's pivot.
 */
using UnityEngine;

public class FakeArCameraPivot : MonoBehaviour
{
}
