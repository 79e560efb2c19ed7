/*
 * Component with no members; attaching it adds no behaviour.
 */
using UnityEngine;

public class EnvTerrainDetectorManager_Old : MonoBehaviour
{
}
