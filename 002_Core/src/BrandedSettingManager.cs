/*
 * Keeps the selected brand build as a SingletonOver component and edits brand defines in the
 * compiler define list owned by AppSettingManager. WriteDefines swaps BRAND_ entries in that
 * shared list and rewrites a response file the same way AppSettingManager does, so platform and
 * plugin defines already in the list are kept. As a platform listener it calls UpdateBrand after
 * platform changes. It has its own quitting flag, reset in Awake and set by CloseApplication.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using LorlaRo.Common;
using UnityEngine;

public struct BrandPrefix {
	public static string Prefix {
		get {
			return null;
		}
	}
	public static string PrefixServerSide {
		get {
			return null;
		}
	}
}

public class BrandedSettingManager : SingletonOver<BrandedSettingManager>, IPlatformChangedDependenceListener {
    #region VARIABLES

    #region Enums

	[Header("BrandBuild")]
	[SerializeField] protected BrandBuild brand;
	/// <summary>
	/// Updated only through the Brand setter, so a value written straight into brand by
	/// serialization is not mirrored here.
	/// </summary>
	public static BrandBuild staticBrandForEditor;
	public BrandBuild Brand {
		get => brand;
		protected set {
			brand = value;
			staticBrandForEditor = value;
		}
	}

	#endregion

	public List<IBrandDependence> brandDependenceObjects = new List<IBrandDependence>();

	[Space(5)]
	public bool writeDefines = true;
	/// <summary>
	/// GetDefine turns a BrandBuild value X into BRAND_X, and WriteDefines matches the same format
	/// when it removes entries.
	/// </summary>
	string definePrePath = "BRAND_";

	/// <summary>
	/// Public and serialized, so an inspector value replaces this default. WriteDefines takes its
	/// path as a parameter instead of reading this field.
	/// </summary>
	public string CSHARP_PATH = "Assets/csc.rsp";

	[Header("Platform")]
	public bool automaticUpdateAfterPlatform = true;

	[Header("XML")]
	public string basePathXmlConfiguration = "Assets/StreamingAssets/Langs/";
	public List<BrandsLanguageData> xmlBrandFiles = new List<BrandsLanguageData>();

	[Header("Bundles")]
	public bool changeBundle = true;
	public List<BrandPlayerSettingData> bundlesIds = new List<BrandPlayerSettingData>();

	[Header("BuildData")]
	public string androidManifestPath = "Assets/Plugins/Android/AndroidManifest.xml";
	public List<BrandDependencePathData> manifests = new List<BrandDependencePathData>();

	[Header("Debug")]
	public bool blockForceEditorUpdate;

	// Thanks to SingletonOver we can use this variable to determine if the app is going to close or not, in this way we can know if we need to save some parameters
	public static bool closingApp = false;

	#endregion

	#region CALLBACKS
	
	/// <summary>
	/// Resets closingApp here because the static flag outlives any one instance.
	/// </summary>
	private void Awake() {
		base.Awake();
		if (dying) return;
		closingApp = false;
	}

	#endregion

	#region METHODS

	/// <summary>
	/// Unlike AppSettingManager.CloseApplication, this raises no AppIsGoingToQuit event and sets
	/// only this class's flag.
	/// </summary>
	public static void CloseApplication() {
		closingApp = true;
		Application.Quit();
	}

	public void UpdateBrand() {
	
	}

	/// <summary>
	/// Parses the same way as AppSettingManager.ParseRspFile: it reads defines from every -define:
	/// line and returns an empty list for a missing file.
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
	/// Edits AppSettingManager.Main.actualDefines in place: each BRAND_ define missing from newDefs
	/// is removed and each new define is appended once. The whole list is then written to path as
	/// one -define line, followed by the file's other non-empty lines. APP_MAIN is not added here.
	/// Example: {APP_MAIN, BRAND_X} with newDefs {BRAND_Y} becomes {APP_MAIN, BRAND_Y}.
	/// </summary>
	protected void WriteDefines(string path, List<string> newDefs) {
		List<string> list = AppSettingManager.Main.actualDefines;

		foreach (BrandBuild item in (BrandBuild[])System.Enum.GetValues(typeof(BrandBuild))) {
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

		var b = new StringBuilder();
		b.Append("-define:");
		for (int i = 0; i < list.Count; i++) {
			b.Append(list[i]);
			if (i < list.Count - 1) {
				b.Append(";");
			}
		}

		// Read before the truncating write below; throws if path does not exist.
		string[] originalLines = File.ReadAllLines(path);

		using (var writer = new StreamWriter(path, false)) {
			writer.Write(b.ToString());
			writer.Flush();
			writer.Close();
			writer.Dispose();
		}


		foreach (var line in originalLines) {
			if (!string.IsNullOrEmpty(line) && !line.StartsWith("-define:")) {
				using (var writer = new StreamWriter(path, true)) {
					writer.WriteLine("\n" + line);
					writer.Flush();
					writer.Close();
					writer.Dispose();
				}
			}
		}

		AppSettingManager.Main.actualDefines = list;
	}

	protected string GetDefine(BrandBuild brandBuild) => definePrePath + brandBuild.ToString().ToUpper();

	protected void ForceEditorUpdate() {

	}
	#endregion


	#region DEPENDENCE LISTENER

	/// <summary>
	/// Calls UpdateBrand only when GameObjects.IsAPrefabNotInScene returns false for this object
	/// and automaticUpdateAfterPlatform is set. The platformBuild argument is not read.
	/// </summary>
	public void PlatformConfigurationUpdated(PlatformBuild platformBuild) {
		if (!GameObjects.IsAPrefabNotInScene(gameObject) && automaticUpdateAfterPlatform) {
			UpdateBrand();
		}
	}
	#endregion
}
