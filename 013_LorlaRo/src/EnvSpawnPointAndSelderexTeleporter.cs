/*
 * Chooses where the player should appear and teleports them there, building on SelderexTeleporter.
 * Whenever EnvironmentManager.OverEnvironmentChanged announces a non-null environment,
 * SelectDefaltSpawnPointAndTeleport runs. On the live-broadcaster build it looks for the console
 * spawn point whose consoleUserId matches the current user, falling back to the first console
 * point. Otherwise, or when no console point exists, it picks a random entry of spawnPoints; if
 * that fails too, it goes to the environment's root position. Arbitrary positions, such as touched
 * points, are wrapped in throwaway SelderexTeleportPoint objects by CreateNewCleanTeleportPoint
 * before being passed to TeleportTo.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using LorlaRo.Common;
using LorlaRo;

public class EnvSpawnPointAndSelderexTeleporter : SelderexTeleporter
{
    /// <summary>
    /// Set to the most recently awakened instance. OnDestroy clears it only if it still points to
    /// this instance, so an older instance being destroyed cannot unset a newer one.
    /// </summary>
    public static EnvSpawnPointAndSelderexTeleporter mainEnvSpawnPointAndSelderexTeleporter;

    [HeaderAttribute("EnvSpawnPointAndSelderexTeleporter")]
    [SerializeField]
    protected GameObject particlesPrefab;

    [HeaderAttribute("EnvSpawnPointManager")]
    [SerializeField]
    protected static string defaultSpawnPointCode = "0";
    public static string DefaultSpawnPointCode
    {
        get
        {
            return defaultSpawnPointCode;
        }
    }

    public bool defaultIsRandom;
    public bool specialIsRandom;

    private Coroutine initCoroutine;


    protected void Awake()
    {
        base.Awake();

        mainEnvSpawnPointAndSelderexTeleporter = this;

        // Every environment swap triggers a spawn teleport through this subscription. The matching
        // unsubscribe in OnDestroy stops the static event from calling a destroyed object.
        EnvironmentManager.OverEnvironmentChanged += OnOverEnvironmentChanged;
    }

    protected void OnDestroy()
    {
        base.OnDestroy();

        if (mainEnvSpawnPointAndSelderexTeleporter == this)
        {
            mainEnvSpawnPointAndSelderexTeleporter = null;
        }
        EnvironmentManager.OverEnvironmentChanged -= OnOverEnvironmentChanged;
    }

    protected void Start()
    {
        base.Start();
    }



    public void OnOverEnvironmentChanged(OverEnvironment overEnvironment)
    {
        // A null environment is ignored, since there is nothing to spawn into.
        if (overEnvironment != null)
        {
            SelectDefaltSpawnPointAndTeleport();
        }
    }


    public void TeleportToOneSpawnPoint()
    {
        SelectDefaltSpawnPointAndTeleport();
    }

    /// <summary>
    /// Teleport particular feature in all the builders
    /// </summary>
    protected virtual void SelectDefaltSpawnPointAndTeleport()
    {
        // The whole selection is skipped while teleporting is disallowed. Example on the
        // broadcaster build: with console points [A for user x, B for user y] and current user y,
        // B is chosen and the random path below is never reached.
        if (OverInputAndControllerManager.main.CanTeleport)
        {
            if (AppSettingManager.Main.PlatformBuild == PlatformBuild.SelderexLiveBroadcaster)
            {
                EnvSpawnPoint founded = null;

                if (EnvironmentManager.main != null && EnvironmentManager.main.OverEnvironment != null)
                {
                    // The break makes the first match in list order win; null entries are skipped.
                    foreach (EnvSpawnPoint spawnPoint in EnvironmentManager.main.OverEnvironment.consoleSpawnPoints)
                    {
                        if (spawnPoint != null)
                        {
                            if (spawnPoint.consoleUserId == UserManager.main.UserData.Uuid)
                            {
                                founded = spawnPoint;
                                break;
                            }
                        }
                    }
                }

                if (founded == null && EnvironmentManager.main != null && EnvironmentManager.main.OverEnvironment != null && EnvironmentManager.main.OverEnvironment.consoleSpawnPoints.Count > 0)
                {
                    //Spawn di sicurezza posto a console
                    founded = EnvironmentManager.main.OverEnvironment.consoleSpawnPoints[0];
                }

                if (founded != null)
                {
                    // Sudden teleport with setRot. The return keeps the random spawn below from
                    // also running.
                    TeleportToSpawnPoint(founded.selderexTeleportPoint, true, true);
                    return;
                }

            }


            // This returns false when no environment is loaded, the spawn list is empty, or the
            // picked entry is null. In that case the player goes to the environment root,
            // suddenly, so no particles are shown.
            if (TeleportRandomToSpawnPoint(true, true) == false)
            {
                if (EnvironmentManager.main.OverEnvironment != null)
                    TryTeleportToPoint(EnvironmentManager.main.OverEnvironment.transform.position, true);
            }
        }
    }


    /// <summary>
    /// Wraps an arbitrary pose in a temporary point flagged destroyAfterTeleport and passes setRot
    /// true, whereas the position-only overload passes false. It returns false only when
    /// teleporting is disallowed; otherwise it returns true.
    /// </summary>
    public bool TryTeleportToPoint(Vector3 pos, Quaternion rot, bool suddenly = false)
    {
        if (OverInputAndControllerManager.main.CanTeleport == false) return false;

        SelderexTeleportPoint selderexTeleportPoint = CreateNewCleanTeleportPoint(pos, rot, true);

        // The particles are offset by 0.01 on every axis: a target of (2, 0, 5) spawns them at
        // (2.01, 0.01, 5.01).
        if (!suddenly)
            Instantiate(particlesPrefab, pos + Vector3.one * 0.01f, Quaternion.identity);

        TeleportTo(selderexTeleportPoint, suddenly, true);
        return true;
    }

    public bool TryTeleportToPoint(Vector3 pos, bool suddenly = false)
    {
        if (OverInputAndControllerManager.main.CanTeleport == false) return false;

        SelderexTeleportPoint selderexTeleportPoint = CreateNewCleanTeleportPoint(pos, Quaternion.identity, true);

        if (!suddenly)
            Instantiate(particlesPrefab, pos + Vector3.one * 0.01f, Quaternion.identity);

        TeleportTo(selderexTeleportPoint, suddenly, false);
        return true;
    }


    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so with 3 spawn points rnd is 0, 1 or 2,
    /// each equally likely.
    /// </summary>
    public bool TeleportRandomToSpawnPoint(bool suddenly = true, bool setRot = false)
    {
        if (OverInputAndControllerManager.main.CanTeleport == false) return false;

        EnvSpawnPoint founded = null;

        if (EnvironmentManager.main != null && EnvironmentManager.main.OverEnvironment != null)
        {
            if (EnvironmentManager.main.OverEnvironment.spawnPoints.Count > 0)
            {
                int rnd = UnityEngine.Random.Range(0, EnvironmentManager.main.OverEnvironment.spawnPoints.Count);
                founded = EnvironmentManager.main.OverEnvironment.spawnPoints[rnd];
            }
        }


        if (founded != null)
        {
            TeleportTo(founded.selderexTeleportPoint, suddenly, setRot);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Does nothing when teleporting is disallowed or the point is null.
    /// </summary>
    public void TeleportToSpawnPoint(SelderexTeleportPoint selderexTeleportPoint, bool suddenly, bool setRot)
    {
        if (OverInputAndControllerManager.main.CanTeleport == false) return;

        if (selderexTeleportPoint != null)
        {
            TeleportTo(selderexTeleportPoint, suddenly, setRot);
        }
    }


    public void TeleportToSpawnPoint_Old(string spawnPointId, bool randomAroundPoint = true, bool suddenly = true, bool setRot = false)
    {
    }


    /// <summary>
    /// Searches this object's children, inactive ones included. Because the loop never stops early,
    /// the last spawn point with a matching id wins. With randomAroundPoint, a new point is created
    /// at the spawn's pose and moved by MoveToRandomNavMeshPosition, so the original spawn point's
    /// transform is left untouched.
    /// </summary>
    public SelderexTeleportPoint GetTeleportSpawnPoint_Old(string spawnPointId, bool randomAroundPoint = true)
    {
        Debug.LogError("ZENO REMORE CONTROLLO - GetTeleportSpawnPoint ");

        EnvSpawnPoint[] selderexSpawnPoints = GetComponentsInChildren<EnvSpawnPoint>(true);
        if (selderexSpawnPoints.Length > 0)
        {
            EnvSpawnPoint searchedSpawnPoint = null;
            for (int i = 0; i < selderexSpawnPoints.Length; i++)
            {
                EnvSpawnPoint spawnPoint = selderexSpawnPoints[i];

                if (spawnPoint.id == spawnPointId)
                {
                    searchedSpawnPoint = spawnPoint;
                }
            }

            if (searchedSpawnPoint != null)
            {
                SelderexTeleportPoint teleportPoint = searchedSpawnPoint.selderexTeleportPoint;

                if (randomAroundPoint)
                {
                    teleportPoint = CreateNewCleanTeleportPoint(searchedSpawnPoint.selderexTeleportPoint.transform.position, searchedSpawnPoint.selderexTeleportPoint.transform.rotation, true);

                    teleportPoint.MoveToRandomNavMeshPosition();
                }

                return teleportPoint;
            }

            Debug.LogWarning("Spawn point not found with name " + spawnPointId);
            return null;
        }

        Debug.LogWarning("No spawn point in scene");
        return null;
    }

    /// <summary>
    /// Looks up a console spawn point by id in the current environment. Later matches overwrite
    /// earlier ones, so the last entry with that id is returned. It logs a warning and returns null
    /// when no id matches or no environment is loaded.
    /// </summary>
    public SelderexTeleportPoint GetSpecialTeleportSpawnPoint_Id(string spawnPointId)
    {
        Debug.LogError("ZENO REMORE CONTROLLO - GetTeleportSpawnPoint ");

        if (EnvironmentManager.main != null && EnvironmentManager.main.OverEnvironment != null)
        {
            EnvSpawnPoint searchedSpawnPoint = null;
            for (int i = 0; i < EnvironmentManager.main.OverEnvironment.consoleSpawnPoints.Count; i++)
            {
                EnvSpawnPoint spawnPoint = EnvironmentManager.main.OverEnvironment.consoleSpawnPoints[i];

                if (spawnPoint.id == spawnPointId)
                {
                    searchedSpawnPoint = spawnPoint;
                }
            }

            if (searchedSpawnPoint != null)
            {
                return searchedSpawnPoint.selderexTeleportPoint;
            }

            Debug.LogWarning("Spawn point not found with name " + spawnPointId);
            return null;
        }

        Debug.LogWarning("No spawn point in scene");
        return null;
    }



    /// <summary>
    /// Creates a GameObject whose SelderexTeleportPoint refers back to this teleporter at the given
    /// pose. destroyAfterTeleport is stored on the point for its own handling after use.
    /// </summary>
    protected SelderexTeleportPoint CreateNewCleanTeleportPoint(Vector3 pos, Quaternion rot, bool destroyAfterTeleport = true)
    {
        // A null parent places the point at the scene root, so its pose is in world space and
        // independent of this object.
        SelderexTeleportPoint selderexTeleportPoint = new GameObject
        {
            transform =
            {
                parent = null
            }
        }.AddComponent<SelderexTeleportPoint>();
        selderexTeleportPoint.SelderexTeleporter = this;
        selderexTeleportPoint.destroyAfterTeleport = destroyAfterTeleport;
        selderexTeleportPoint.transform.position = pos;
        selderexTeleportPoint.transform.rotation = rot;
        return selderexTeleportPoint;
    }
}
