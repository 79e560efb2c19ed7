/*
 * Holds build-wide settings as a SingletonOver component: the serialized platform, build mode,
 * web-service and avatar-movement choices, a cache flag, and a shared list of compiler defines. On
 * Awake, unless the base class reports dying, it pins the thread culture and copies the cache flag
 * into PlayerPrefs. WriteDefines rebuilds actualDefines and rewrites Assets/csc.rsp.
 * BrandedSettingManager and PluginPlatformBrandManager edit the same list through
 * AppSettingManager.Main, so each writer starts from what the others left there. CloseApplication
 * marks the app as quitting and raises AppIsGoingToQuit before asking Unity to quit, and
 * ChangeSleepTimeout controls screen dimming with an optional delayed reapply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using LorlaRo.Common;
using UnityEngine;

/// <summary>
/// Manager of software configuration
/// </summary>
public class AppSettingManager : SingletonOver<AppSettingManager> {

	#region VARIABLES

	#region Enums

	[Header("PlatformBuild")]

	[SerializeField] protected PlatformBuild _platformBuild;

	/// <summary>
	/// Mirrors the last value set through the PlatformBuild setter and can be read without an
	/// instance. Writing _platformBuild directly, as inspector serialization does, leaves it
	/// unchanged.
	/// </summary>
	public static PlatformBuild staticPlatformBuildForEditor;
	public PlatformBuild PlatformBuild {
		get => _platformBuild;
		protected set {
			_platformBuild = value;
			staticPlatformBuildForEditor = value;
		}
	}
	/// <summary>
	/// Branded Build actually in use
	/// </summary>
	public BrandBuild Brand { get => SingletonOver<BrandedSettingManager>.Main.Brand; }


	[Header("Mode")]

	[SerializeField] protected BuildMode _buildMode;

	public BuildMode BuildMode {
		get => _buildMode;
		set => _buildMode = value;
	}


	[Header("WebServiceType")]

	[SerializeField] protected WebServiceVersion _webServiceVersion;

	public WebServiceVersion WebServiceVersion {
		get => _webServiceVersion;
		set => _webServiceVersion = value;
	}

	[Header("WebServiceType")]

	[SerializeField] protected AvatarMovementVersion _avatarMovementVersion;

	public AvatarMovementVersion AvatarMovementVersion {
		get => _avatarMovementVersion;
		set => _avatarMovementVersion = value;
	}

	/// <summary>
	/// Inspector flag; Awake stores it in PlayerPrefs under PrefKeys.UseCache as 1 for true or 0
	/// for false.
	/// </summary>
	[SerializeField] protected bool useCache;
	public bool UseCache { get => useCache; }

	#endregion

	public List<IPlatformDependence> platformDependenceObjects = new List<IPlatformDependence>();

	/// <summary>
	/// Starts with a no-op handler, so the event is never null and CloseApplication can invoke it
	/// without a check.
	/// </summary>
	public static event Action AppIsGoingToQuit = () => { };

	[Header("Debug")]

	public bool blockForceEditorUpdate;

	/// <summary>
	/// Unity reads extra compiler arguments from Assets/csc.rsp. The path is relative to the
	/// working directory, which in the editor is the project root.
	/// </summary>
	public static readonly string CSHARP_PATH = "Assets/csc.rsp";

	[Space(5)]
	public bool writeDefines = true;
	/// <summary>
	/// Shared, ordered define list. The brand and plugin managers add and remove entries here too,
	/// and both WriteDefines methods serialize the whole list, so it holds platform, brand and
	/// plugin defines together.
	/// </summary>
	public List<string> actualDefines = new List<string>();

	/// <summary>
	/// WriteDefines re-adds this even when newDefs lacks it.
	/// </summary>
	protected string mainAppDefine = "APP_MAIN";

	private static bool closingApp = false;

	public static bool AppIsQuitting => closingApp || m_ShuttingDown; // Thanks to SingletonOver we can use this variable to determine if the app is going to close or not, in this way we can know if we need to save some parameters

	#endregion

	#region CALLBACKS

	protected void Awake() {
		base.Awake();

		// When the base class reports dying, the culture and PlayerPrefs setup below is skipped.
		if (dying)
			return;

		// Fixes number and date formatting for this thread, so 1.5 parses and prints with a dot
		// rather than a locale comma; other threads keep their own culture.
		Thread.CurrentThread.CurrentCulture = new CultureInfo("en-us");

		PlayerPrefs.SetInt(PrefKeys.UseCache, Convert.ToInt32(useCache));
		// Writes the preference to disk now rather than waiting for a normal exit.
		PlayerPrefs.Save();
	}

	#endregion

	#region METHODS

	public static void CloseApplication() {
		// Set before the event fires so handlers already see AppIsQuitting as true.
		closingApp = true;
		AppIsGoingToQuit();
		Debug.LogError("Quitting...");
		Application.Quit();
	}

	public void UpdatePlatform() {

	}

	public static void UpdateGradle() { }

	/// <summary>
	/// Each platform define missing from newDefs is removed, APP_MAIN is ensured, and then each new
	/// define is appended once; defines of other kinds stay. Example: {APP_MAIN,
	/// SELDEREX_PLATFORM_ANDROID, BRAND_X} with an empty newDefs becomes {APP_MAIN, BRAND_X}.
	/// </summary>
	protected void WriteDefines(List<string> newDefs) {
		foreach (PlatformBuild item in (PlatformBuild[])Enum.GetValues(typeof(PlatformBuild))) {
			string define = GetDefine(item);
			if (!newDefs.Contains(define)) {
				int index = actualDefines.IndexOf(define);
				if (index != -1) {
					actualDefines.RemoveAt(index);
				}
			}
		}

		if (!actualDefines.Contains(mainAppDefine)) {
			actualDefines.Add(mainAppDefine);
		}

		foreach (string newDef in newDefs) {
			if (!actualDefines.Contains(newDef)) {
				actualDefines.Add(newDef);
			}
		}

		// Joins the list into one line. For example, {APP_MAIN, SELDEREX_PLATFORM_ANDROID} gives
		// "-define:APP_MAIN;SELDEREX_PLATFORM_ANDROID".
		var b = new StringBuilder();
		b.Append("-define:");
		for (int i = 0; i < actualDefines.Count; i++) {
			b.Append(actualDefines[i]);
			if (i < actualDefines.Count - 1) {
				b.Append(";");
			}
		}

		// Read before the truncating write below, which would otherwise erase these lines.
		// ReadAllLines throws if the file is missing, unlike ParseRspFile.
		string[] originalLines = File.ReadAllLines(CSHARP_PATH);

		using (var writer = new StreamWriter(CSHARP_PATH, false)) {
			writer.AutoFlush = true;
			writer.Write(b.ToString());
			writer.Flush();
			writer.Close();
			writer.Dispose();
		}

		// Puts back every non-empty line that is not a -define line, each after a newline. Other
		// compiler options survive, and old define lines give way to the single new one.
		foreach (var line in originalLines) {
			if (!string.IsNullOrEmpty(line) && !line.StartsWith("-define:")) {
				using (var writer = new StreamWriter(CSHARP_PATH, true)) {
					writer.AutoFlush = true;
					writer.WriteLine("\n" + line);
					writer.Flush();
					writer.Close();
					writer.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Collects defines from every line starting with -define:, splitting on ';'; a missing file
	/// gives an empty list. Example: "-define:A;B" gives [A, B], and "-define:A;" also adds an
	/// empty entry.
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
	/// For example, PlatformBuild value Android gives "SELDEREX_PLATFORM_ANDROID".
	/// </summary>
	protected string GetDefine(PlatformBuild platformBuild) => "SELDEREX_PLATFORM_" + platformBuild.ToString().ToUpper();

	protected void ForceEditorUpdate() {

	}




	Coroutine changeSleepTimeoutCoroutine;
	/// <summary>
	/// Sets the sleep mode now and, if repeatAfter is true, once more after delay seconds. A
	/// pending reapply is stopped first, so only the latest call is reapplied. Example: (true,
	/// true, 2f) sets NeverSleep now and again 2 seconds later.
	/// </summary>
	public void ChangeSleepTimeout(bool neverSleep, bool repeatAfter = false, float delay = 1f) {
		if (changeSleepTimeoutCoroutine != null) StopCoroutine(changeSleepTimeoutCoroutine);

		if (neverSleep) {
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		} else {
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}

		if (repeatAfter) {
			changeSleepTimeoutCoroutine = StartCoroutine(ChangeSleepTimeoutCoroutine(neverSleep, delay));
		}
	}

	/// <summary>
	/// Calls back with repeatAfter left false, so it reapplies once without scheduling another.
	/// WaitForSeconds follows Time.timeScale, so at timeScale 0 the reapply waits.
	/// </summary>
	IEnumerator ChangeSleepTimeoutCoroutine(bool neverSleep, float delay) {
		yield return new WaitForSeconds(delay);
		ChangeSleepTimeout(neverSleep);
	}

	#endregion
}
