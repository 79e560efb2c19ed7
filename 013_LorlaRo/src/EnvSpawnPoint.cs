/*
 * Data component for one spawn location, with an optional console owner id.
 */
using UnityEngine;

public class EnvSpawnPoint : MonoBehaviour
{
    public string id;
    public bool hidden;
    public SelderexTeleportPoint selderexTeleportPoint;

    public bool isConsole;
    public string consoleUserId;
}
