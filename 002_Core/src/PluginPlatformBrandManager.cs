/*
 * Maps imported plugins to the brand and platform pairs that need them, and keeps plugin defines
 * in the shared list owned by AppSettingManager. Brand and platform change callbacks both lead to
 * UpdatePlugins when updatePlugins is set, and ResetPlugins is the forced variant. WriteDefines
 * changes only the in-memory list; csc.rsp changes only when AppSettingManager or
 * BrandedSettingManager serializes that list.
 */
using System.Collections.Generic;
using System.IO;
using LorlaRo.Common;
using UnityEngine;

[System.Serializable]
public struct BrandPluginList {
    [HideInInspector]
    public string editorName;
    public ImportedPlugins importedPlugin;
    public List<BrandPlatformsList> brandedPlatform;


    /// <summary>
    /// Matches on brand alone and ignores platforms; IsPluginNeeded checks the platform as well. A
    /// null brandedPlatform throws when iterated.
    /// </summary>
    public bool Contains(BrandBuild brandedBuild) {
        foreach (var item in brandedPlatform) {
            if (item.brand == brandedBuild) {
                return true;
            }
        }
        return false;
    }
}

public class PluginPlatformBrandManager : MonoBehaviour, IBrandDependence, IPlatformDependence {
    [Header("Plugins")]
    [SerializeField] protected bool updatePlugins = false;

    [Header("Defines")]
    public bool writeDefines;

    [Header("BrandedPluginList")]
    public List<BrandPluginList> brandedPlugins;

    /// <summary>
    /// Both change callbacks ignore their argument and depend only on updatePlugins.
    /// </summary>
    public void UpdateBrandConfiguration(BrandBuild brandedBuild) {
        if (updatePlugins)
            UpdatePlugins();
    }

    public void UpdatePlatformConfiguration(PlatformBuild platformBuild) {
        if (updatePlugins)
            UpdatePlugins();
    }

    /// <summary>
    /// UpdatePlugins() and ResetPlugins() differ only in the forceReset value they pass: false and
    /// true.
    /// </summary>
    protected void UpdatePlugins() {
        UpdatePlugins(false);
    }
    protected void ResetPlugins() {
        UpdatePlugins(true);
    }
    protected void UpdatePlugins(bool forceReset) {

    }

    /// <summary>
    /// True only when some entry has actualBrand and lists actualPlatform, and every entry for a
    /// brand is checked. Example: [{brand A, platforms [P1, P2]}] gives true for (A, P2) and false
    /// for (A, P3) or (B, P1).
    /// </summary>
    protected bool IsPluginNeeded(BrandPluginList brandedPlugin, BrandBuild actualBrand, PlatformBuild actualPlatform) {
        foreach (var item in brandedPlugin.brandedPlatform) {
            if (item.brand == actualBrand) {
                foreach (var item2 in item.platform) {
                    if (item2 == actualPlatform) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Each SELDEREX_PLUGIN_ define for an ImportedPlugins value missing from newDefs is removed,
    /// and each new define is appended once; other defines stay. No file is written here. Example:
    /// {APP_MAIN, SELDEREX_PLUGIN_MAPS} with an empty newDefs becomes {APP_MAIN}.
    /// </summary>
    protected void WriteDefines(List<string> newDefs) {
        List<string> list = AppSettingManager.Main.actualDefines;

        foreach (ImportedPlugins item in (ImportedPlugins[])System.Enum.GetValues(typeof(ImportedPlugins))) {
            string define = GetDefine(item);
            if (!newDefs.Contains(define)) {
                int index = list.IndexOf(define);
                if (index != -1) {
                    list.RemoveAt(index);
                }
            }
        }

        foreach (string newDef in newDefs) {
            if (!list.Contains(newDef)) {
                list.Add(newDef);
            }
        }
        AppSettingManager.Main.actualDefines = list;
    }

    /// <summary>
    /// Uses the same -define: parsing as the two managers; a missing file gives an empty list.
    /// </summary>
    protected List<string> ParseRspFile(string path) {
        if (!File.Exists(path)) {
            return new List<string>();
        }

        var lines = File.ReadAllLines(path);
        var result = new List<string>();
        foreach (var line in lines) {
            if (line.StartsWith("-define:")) {
                result.AddRange(line.Replace("-define:", "").Split(';'));
            }
        }
        return result;
    }

    /// <summary>
    /// For example, plugin value Maps gives "SELDEREX_PLUGIN_MAPS", the same format GetDefine uses, so
    /// removal matches what was added.
    /// </summary>
    protected List<string> GetDefines(List<ImportedPlugins> importedPlugins) {
        var result = new List<string>();
        foreach (var platform in importedPlugins) {
            result.Add("SELDEREX_PLUGIN_" + platform.ToString().ToUpper());
        }
        return result;
    }

    protected string GetDefine(ImportedPlugins importedPlugins) => "SELDEREX_PLUGIN_" + importedPlugins.ToString().ToUpper();
}
