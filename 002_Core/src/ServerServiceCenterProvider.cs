/*
 * Singleton registry of ServerServiceCenterManager instances keyed by their ServerService.
 * Managers add and remove themselves through Register and Deregister. MainServerService looks up
 * the manager whose service matches the brand reported by BrandedSettingManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using LorlaRo.Common;

[DefaultExecutionOrder(AppInitializationManager.EXTREME_PRIORITY_EXECUTION_ORDER)]
public class ServerServiceCenterProvider : SingletonOver<ServerServiceCenterProvider>
{
    // Server services
    #region Server Services
    public static ServerServiceCenterManager MainServerService => Main == null ? null : Main.GetServerService(Main.GetMainServerServiceType());
    /// <summary>
    /// Serialized so the registered managers show in the inspector; Register fills it at runtime.
    /// </summary>
    [Header("ServerServiceCenterProvider")]
    [SerializeField] private List<ServerServiceCenterManager> managersList = new List<ServerServiceCenterManager>();
    #endregion API and URLs

    #region MonoBehaviour Methods
    protected override void Awake()
    {
        base.Awake();
        if (dying) return;
    }

    #endregion MonoBehaviour Methods

    #region Other Methods
    /// <summary>
    /// A linear search returns the first manager with the requested service; an absent service
    /// raises an Exception naming it instead of returning null.
    /// </summary>
    public ServerServiceCenterManager GetServerService(ServerService brandedBuild)
    {
        ServerServiceCenterManager outManager = null;
        for (int i = 0; i < managersList.Count; i++)
        {
            if (managersList[i].ServerService == brandedBuild)
            {
                outManager = managersList[i];
                break;
            }
        }
        if (outManager == null)
            throw new Exception("No Server Service Registered for brand " + brandedBuild.ToString());

        return outManager;
    }
    public void Register(ServerServiceCenterManager manager)
    {
        // Only the first manager for each service type is kept; later ones with the same type are
        // ignored without any message.
        if (!ManagersListContains(manager.ServerService))
            managersList.Add(manager);
    }
    public void Deregister(ServerServiceCenterManager manager)
    {
        // Removes by reference, so a manager that was ignored at registration leaves the
        // registered manager of its type in place.
        managersList.Remove(manager);
    }
    public void Deregister(ServerService brandedBuild)
    {
        // Checks for presence first, because GetServerService would throw for an unregistered
        // service.
        if (ManagersListContains(brandedBuild))
            managersList.Remove(GetServerService(brandedBuild));
    }
    public bool ManagersListContains(ServerService brandedBuild)
    {
        for (int i = 0; i < managersList.Count; i++)
        {
            if (managersList[i].ServerService == brandedBuild)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Static mapping with the same table as GetMainServerServiceType; unlisted brands map to
    /// SELDEREX.
    /// </summary>
    public static ServerService BrandBuildToMainServerService(BrandBuild brandBuild)
    {
        switch (brandBuild)
        {
            case BrandBuild.SELDEREX:
                return ServerService.SELDEREX;
            case BrandBuild.SYTEMEX:
                return ServerService.SYTEMEX;
            case BrandBuild.BRIVITEC:
                return ServerService.BRIVITEC;
            default:
                return ServerService.SELDEREX;
        }
    }
    /// <summary>
    /// Falls back to SELDEREX, logging an error, when no brand settings exist; unknown brands also
    /// map to SELDEREX.
    /// </summary>
    public ServerService GetMainServerServiceType()
    {
        if (SingletonOver<BrandedSettingManager>.Main != null)
        {
            switch (SingletonOver<BrandedSettingManager>.Main.Brand)
            {
                case BrandBuild.SELDEREX:
                    return ServerService.SELDEREX;
                case BrandBuild.SYTEMEX:
                    return ServerService.SYTEMEX;
                case BrandBuild.BRIVITEC:
                    return ServerService.BRIVITEC;
                default:
                    return ServerService.SELDEREX;
            }
        }
        else
        {
            Debug.LogError("GetMainServerServiceType Error");
        }
        return ServerService.SELDEREX;
    }
    #endregion Other Methods
}
