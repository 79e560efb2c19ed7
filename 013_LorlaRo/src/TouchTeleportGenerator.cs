/*
 * Turns double taps on the 3D scene into teleports, choosing the target in one of three modes.
 * With UsePlane, the tap ray is cast against the TouchTeleportCollider surfaces of the current
 * environment and the closest hit wins. With useNavMesh, the touch hit is snapped to nearby
 * NavMesh. Otherwise the touch hit is accepted only on an upward-facing surface whose surroundings
 * are also flat. The collider list is refreshed when an environment arrives or UsePlane turns on,
 * and emptied otherwise.
 */
using UnityEngine;
using LorlaRo;
using UnityEngine.AI;
using LorlaRo.Common;

public class TouchTeleportGenerator : MonoBehaviour
{

    /// <summary>
    /// The last instance to wake becomes main.
    /// </summary>
    public static TouchTeleportGenerator main;

    public EnvSpawnPointAndSelderexTeleporter liveTeleport;

    [HeaderAttribute("FixedPlanes")]
    private bool usePlane;
    public TouchTeleportCollider[] planeTerrainColliders;

    [HeaderAttribute("NavMesh")]
    public bool useNavMesh;
    /// <summary>
    /// Search radius for NavMesh.SamplePosition. A tap farther than this from the NavMesh is
    /// ignored.
    /// </summary>
    public float hitRadius = 0.1f;

    public bool UsePlane
    {
        get
        { 
            return usePlane; 
        }
        // Turning the mode on re-collects the colliders; turning it off empties the array so no
        // stale colliders are raycast.
        set
        {
            usePlane = value;
            if (usePlane)
            {
                UpdateColliders();
            }
            else
            {
                planeTerrainColliders = new TouchTeleportCollider[0];
            }
        }
    }

    protected void Awake()
    {
        main = this;

        TouchManager.DoubleClickOnNotUIScreen += OnDoubleClickOnNotUIScreen;
        EnvironmentManager.OverEnvironmentChanged += OnOverEnvironmentChanged;
    }

    protected void OnDestroy()
    {
        TouchManager.DoubleClickOnNotUIScreen -= OnDoubleClickOnNotUIScreen;
        EnvironmentManager.OverEnvironmentChanged -= OnOverEnvironmentChanged;
    }

    private void Start()
    {
    }

    protected void OnOverEnvironmentChanged(OverEnvironment overEnvironment)
    {
        // The list is emptied when there is no environment or plane mode is off.
        if (overEnvironment != null && UsePlane)
        {
            UpdateColliders();
        }
        else
        {
            planeTerrainColliders = new TouchTeleportCollider[0];
        }
    }

    /// <summary>
    /// old0 is the screen position used to build the ray in plane mode; the other modes use the
    /// precomputed raycastHit.
    /// </summary>
    protected void OnDoubleClickOnNotUIScreen(RaycastHit raycastHit, Vector2 old0)
    {
        Debug.Log("OnClickOnNotUIScreen");

        if (UsePlane)
        {
            // Without an AR camera there is no ray to cast, so the tap is ignored.
            if (ArBridge.ActualArCamera)
            {
                Ray ray = ArBridge.ActualArCamera.ScreenPointToRay(old0);
                float minDistance = float.PositiveInfinity;
                Vector3 teleportPoint = Vector3.zero;
                bool hasHitted = false;

                // Keeps the nearest hit within 50 units: with hits at 4 and 2.5, the point at 2.5
                // is chosen.
                for (int i = 0; i < planeTerrainColliders.Length; i++)
                {

                    if (planeTerrainColliders[i].collider.Raycast(ray, out var planeHit, 50) && planeHit.distance < minDistance)
                    {
                        minDistance = planeHit.distance;
                        teleportPoint = planeHit.point;
                        hasHitted = true;
                    }
                }

                if (hasHitted)
                {
                    liveTeleport.TryTeleportToPoint(teleportPoint);
                }
            }
        }
        else if (useNavMesh)
        {
            // With the default radius of 0.1, a tap 0.05 from the NavMesh teleports to the snapped
            // point, while a tap 0.2 away does nothing.
            if (NavMesh.SamplePosition(raycastHit.point, out var navMeshHit, hitRadius, NavMesh.AllAreas))
            {
                liveTeleport.TryTeleportToPoint(navMeshHit.position);
            }
        }
        else
        {
            // A dot product of at least 0.9 with up means the normal is within about 25.8 degrees
            // of vertical, so walls and steep slopes are rejected.
            if (raycastHit.collider != null && Vector3.Dot(raycastHit.normal, Vector3.up) >= 0.9f)
            {
                bool canTeleport = true;
                // Four probes sit 0.15 right, left, front and back of the hit. Each starts 0.1
                // above it and casts 0.2 down, so it only finds ground within 0.1 of the hit's
                // height. Any miss or steep normal cancels the teleport.
                float zOffset = 0.1f;
                float radius = 0.15f;
                float rayLength = zOffset * 2;
                // Only layers the touch camera renders count as ground.
                int layerMask = TouchManager.main.Camera.cullingMask;

                Vector3[] directions = new Vector3[4]
                {
                    Vector3.right,
                    Vector3.left,
                    Vector3.forward,
                    Vector3.back
                };

                for (int i = 0; i < directions.Length; i++)
                {
                    if (Physics.Raycast(raycastHit.point + Vector3.up * zOffset + directions[i] * radius, Vector3.down, out var edgeHit, rayLength, layerMask) && Vector3.Dot(edgeHit.normal, Vector3.up) >= 0.9f)
                    {
                        continue;
                    }

                    canTeleport = false;
                    break;
                }

                if (canTeleport)
                {
                    liveTeleport.TryTeleportToPoint(raycastHit.point);
                }
            }
        }
    }

    /// <summary>
    /// Includes inactive children. When no environment is loaded, the previous array is left
    /// unchanged.
    /// </summary>
    protected void UpdateColliders()
    {
        if (EnvironmentManager.main.OverEnvironment != null)
        {
            planeTerrainColliders = EnvironmentManager.main.OverEnvironment.GetComponentsInChildren<TouchTeleportCollider>(true);
        }
    }


}
