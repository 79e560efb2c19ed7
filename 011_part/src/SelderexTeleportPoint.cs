/*
 * A pressable teleport destination. Pressing it passes this point to a SelderexTeleporter, falling
 * back to the static main instance, and the teleporter reads TargetPos and TargetRot to move the
 * player. Through the SelderexTeleporter property the point listens to the teleporter's
 * TeleportEnded event. When this point is the destination that just finished and
 * destroyAfterTeleport is set, it destroys its own GameObject. OnDestroy clears the property to
 * drop that subscription, and MoveToRandomNavMeshPosition can separately move the point to a
 * random nearby NavMesh spot.
 */
using LorlaRo.Common;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// This component is to be put behind an originating position collider.
/// When clicked, the SelderexTeleporter script handles the actual teleport
/// </summary>
public class SelderexTeleportPoint : TouchListener
{
    [Header("SelderexTeleporter")]
    [SerializeField]
    protected SelderexTeleporter _selderexTeleporter;
    /// <summary>
    /// When going to do that tp, once ended will destroy the gameobject
    /// </summary>
    public bool destroyAfterTeleport;

    /// <summary>
    /// Setting this moves the TeleportEnded subscription from the old teleporter to the new one;
    /// assigning null only unsubscribes.
    /// </summary>
    public SelderexTeleporter SelderexTeleporter
    {
        // Suscribe to SelderexTeleporter to destroy this passage after use if destroyAfterTeleport = true
        get
        {
            return _selderexTeleporter;
        }
        set
        {
            if (_selderexTeleporter != null)
            {
                _selderexTeleporter.TeleportEnded -= OnTeleportEnded;

            }

            _selderexTeleporter = value;
            if (_selderexTeleporter != null)
            {
                _selderexTeleporter.TeleportEnded += OnTeleportEnded;

            }
        }
    }
    /// <summary>
    /// A negative randomMaxRadius falls back to the teleporter's randomDefaultRadius. randomTimes
    /// counts consecutive failed samples and goes back to 0 after a success or after randomMaxTimes
    /// failures.
    /// </summary>
    [Header("Random")]
    public float randomMaxRadius = -1f;
    public float samplePositionMaxRadius = 3f;
    public int randomTimes = 0;
    public int randomMaxTimes = 10;
    public bool forceSameHeight = true;

    /// <summary>
    /// The position the teleporter moves to; it is virtual so a subclass can aim somewhere other
    /// than this transform.
    /// </summary>
    public virtual Vector3 TargetPos
    {
        get { return transform.position; }
    }

    public virtual Quaternion TargetRot
    {
        get { return transform.rotation; }
    }

    /// <summary>
    /// A teleporter assigned in the inspector fills the field directly and bypasses the setter, so
    /// the event is subscribed here instead.
    /// </summary>
    protected void Awake()
    {
        if (_selderexTeleporter != null)
        {
            _selderexTeleporter.TeleportEnded += OnTeleportEnded;
        }
    }

    /// <summary>
    /// Going through the setter unsubscribes, so a destroyed point no longer receives
    /// TeleportEnded.
    /// </summary>
    protected void OnDestroy()
    {
        SelderexTeleporter = null;
    }

    protected override void DoubleClick(RaycastHit raycastHit)
    {
    }

    protected override void LongPress(RaycastHit raycastHit)
    {
    }

    protected override void OneClick(RaycastHit raycastHit)
    {
    }

    /// <summary>
    /// On the first press this binds to SelderexTeleporter.main, and the setter also subscribes to
    /// that teleporter's TeleportEnded.
    /// </summary>
    protected override void Press(RaycastHit raycastHit)
    {
        if (this.SelderexTeleporter == null)
        {
            this.SelderexTeleporter = SelderexTeleporter.main;
        }
        this.SelderexTeleporter.TeleportTo(this);
    }

    public void PressFromOut(RaycastHit raycastHit)
    {
        this.Press(raycastHit);
    }

    /// <summary>
    /// TeleportEnded is raised for every destination, so the identity check makes only the point
    /// just reached destroy itself.
    /// </summary>
    protected void OnTeleportEnded(SelderexTeleportPoint selderexTeleportPoint)
    {
        if (selderexTeleportPoint == this && destroyAfterTeleport)
        {
            Destroy(gameObject);
        }
    }

    public void MoveToRandomNavMeshPosition()
    {
        float radious = randomMaxRadius;
        if (radious < 0f)
        {
            // Needs an assigned SelderexTeleporter when randomMaxRadius is negative.
            radious = SelderexTeleporter.randomDefaultRadius;
        }
        // The offset lies in the XZ plane, with the circle's y used as z, and sampling starts 1
        // unit above the point. For example, radius 3 around (0,0,0) could give an origin of (1.2,
        // 1, -2.0).
        Vector2 randomPoint = UnityEngine.Random.insideUnitCircle * radious;
        Vector3 origin = new Vector3(transform.position.x + randomPoint.x, transform.position.y + 1f, transform.position.z + randomPoint.y);

        NavMeshHit hit;
        int areaMask = NavMesh.AllAreas;
        if (NavMesh.SamplePosition(origin, out hit, this.samplePositionMaxRadius, areaMask))
        {
            Vector3 finalPos = hit.position;
            // Keeps the point's current height and discards the y of the NavMesh surface.
            if (forceSameHeight)
            {
                finalPos = new Vector3(finalPos.x, transform.position.y, finalPos.z);
            }
            transform.position = finalPos;
            randomTimes = 0;
        }
        else
        {
            // A failed sample retries recursively, for at most randomMaxTimes attempts in total
            // (10 by default). If every attempt fails, the point stays where it was.
            randomTimes++;
            if(randomTimes< randomMaxTimes)
            {
                MoveToRandomNavMeshPosition();
            }
            else
            {
                randomTimes = 0;
            }
        }
    }
}
