/*
 * Renders a 300-frame camera fly-through along a spline and saves it as numbered JPEG files.
 * Settings come from command-line arguments outside the editor and from inspector fields inside
 * it. The Start coroutine runs the whole job once, in a fixed order: read settings, empty the
 * output folder, wait for scene loading to settle, download land info and then experience data
 * with retries, load the environment, and add either a Gaussian splat map or a skybox sphere. It
 * then captures frames through CaptureScreenshot into the shared renderTexture, writes them to
 * disk, prints Success or Failed to the console and quits. Each failure path deletes the output
 * folder.
 */
using LorlaRo.Experiences;
using UnityEngine;
using System.Collections.Generic;
using Battlehub.SplineEditor;
using GaussianSplatting.Runtime;
using Unity.SharpZipLib.Utils;
using System.IO;
using LorlaRo;
using LorlaRo.Common;

public class VideoMaker_MainBehaviour : MonoBehaviour
{

	/// <summary>
	/// Activated just before each camera move so the capture rig is visible from the first captured
	/// frame on.
	/// </summary>
	public GameObject videoCameraSpace;
	public Camera cameraObj;
	public Spline spline;
	public GaussianSplatRenderer splatRendererPrefab;
	public Material skyboxMaterial;
	/// <summary>
	/// Instantiated only when no splat map is loaded, with the camera then clearing to transparent.
	/// </summary>
	public GameObject skyboxShparePrefab;

	/// <summary>
	/// Id passed to both asker components' Download calls; in the editor, a non-empty value skips
	/// argument parsing.
	/// </summary>
	public string hexId;
	public string inputMapPath = "";
	public string outputFolderPath = "";
	/// <summary>
	/// Also becomes Time.timeScale; values of 0 or below are reset to 1 before capture.
	/// </summary>
	public float renderSpeed = 1.0f;
	public int width = 1920;
	public int height = 1080;
	public int fov = 90;
	/// <summary>
	/// Number of extra attempts per download, so 1 means up to two tries with a 2 s wait between
	/// them.
	/// </summary>
	public int retryMaxTimes = 1;
	public ExperienceType experienceType = ExperienceType.Geo;



	/// <summary>
	/// Temporary target shared by Start, which allocates and releases it, and CaptureScreenshot,
	/// which reads from it in between.
	/// </summary>
	private RenderTexture renderTexture;




	System.Collections.IEnumerator Start()
	{
		// Immutable anonymous value used as a reset template; the download callbacks replace the
		// captured answer with a new instance rather than mutating it.
		var pendingAnswer = new { done = false, well = false };

		// Editor runs with an id set keep the inspector values and only redirect output under
		// persistentDataPath.
		if (Application.isEditor && !string.IsNullOrEmpty(hexId))
		{
			outputFolderPath = Application.persistentDataPath + "/VideoMaker";
		}
		else
		{
			// Each flag takes the following argument as its value; unrecognised arguments are
			// ignored.
			string[] args = System.Environment.GetCommandLineArgs();


			string __hexId = "";
			string __inputMapPath = "";
			string __outputFolderPath = "";
			float __renderSpeed = renderSpeed;
			int __width = width;
			int __height = height;
			int __fov = fov;
			int __retryMaxTimes = retryMaxTimes;
			int __expType = 0;

			for (int i = 0; i < args.Length; i++)
			{

				if (args[i] == "--hexId")
				{
					__hexId = args[i + 1];
				}

				if (args[i] == "--inputMapPath")
				{
					__inputMapPath = args[i + 1];
				}

				if (args[i] == "--outputFolderPath")
				{
					__outputFolderPath = args[i + 1];
				}

				if (args[i] == "--renderSpeed")
				{
					// TryParse writes 0 on failure, so an unparsable value replaces the default
					// rather than keeping it.
					float.TryParse(args[i + 1], out __renderSpeed);
				}

				if (args[i] == "--width")
				{
					int.TryParse(args[i + 1], out __width);
				}

				if (args[i] == "--height")
				{
					int.TryParse(args[i + 1], out __height);
				}

				if (args[i] == "--fov")
				{
					int.TryParse(args[i + 1], out __fov);
				}

				if (args[i] == "--retryMaxTimes")
				{
					int.TryParse(args[i + 1], out __retryMaxTimes);
				}

				if(args[i] == "--expType")
				{
					int.TryParse(args[i + 1], out __expType);
				}
				
			}

			
			System.Console.WriteLine("id: " + __hexId);
			System.Console.WriteLine("outputFolderPath: " + outputFolderPath);
			
			

			// Parsed values are applied only when both the id and the output folder were given;
			// otherwise the run ends as Failed.
			if (!string.IsNullOrEmpty(__hexId) && !string.IsNullOrEmpty(__outputFolderPath))
			{
				hexId = __hexId;
				inputMapPath = __inputMapPath;
				outputFolderPath = __outputFolderPath;
				renderSpeed = __renderSpeed;
				width = __width;
				height = __height;
				fov = __fov;
				retryMaxTimes = __retryMaxTimes;
				// The command-line index is shifted by one, so --expType 0 yields
				// (ExperienceType)1.
				experienceType = (ExperienceType)(__expType + 1);
			}
			else
			{
				try
				{
					// This deletes the folder in the field's current value, since the parsed path
					// was not applied.
					if(Directory.Exists(outputFolderPath))
					{
						Directory.Delete(outputFolderPath, true);
					}
				}
				finally
				{
					System.Console.WriteLine("Failed");
					Application.Quit();
				}

				yield break;
			}

		}


		if (!string.IsNullOrEmpty(inputMapPath))
		{
			// Separators are normalised to forward slashes so the "/map" and "/frame"
			// concatenations below build consistent paths.
			inputMapPath = inputMapPath.Replace("\\", "/");
		}

		outputFolderPath = outputFolderPath.Replace("\\", "/");

		// The output folder is wiped and recreated, so frames from a previous run never mix with
		// this one.
		try
		{
			if (Directory.Exists(outputFolderPath))
			{
				Directory.Delete(outputFolderPath, true);
			}
			Directory.CreateDirectory(outputFolderPath);
		}
		catch (System.Exception ex)
		{
			Debug.LogError("Error Create Directory: " + ex.Message);
			System.Console.WriteLine("Error Create Directory: " + ex.Message);


			try
			{
				if (Directory.Exists(outputFolderPath))
				{
					Directory.Delete(outputFolderPath, true);
				}
			}
			finally
			{
				System.Console.WriteLine("Failed");
				Application.Quit();
			}

			yield break;
		}


		


		// DateTime Debug
		System.DateTime date1 = System.DateTime.Now;

		// Several frames pass before the scene-manager singletons are polled.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		// Polls every frame until the lobby is left and no main or additive scene switch is in
		// progress.
		while (LorlaRo.Core.ChangeSceneManager.main.ActualScene == LorlaRo.Core.SceneName.Lobby || LorlaRo.Core.ChangeSceneManager.main.ChangeSceneStatus == LorlaRo.Core.ChangeSceneStatus.Changing || AdditiveSceneSwitcher.main.IsSwitchingAdditiveScene)
		{
			yield return null;
		}



		bool succeeded = true;


		var answer = pendingAnswer;

		int retryCount = 0;
		succeeded = false;
		answer = pendingAnswer;

		// "succeeded" becomes true only once data has arrived, and later code reads it as the
		// overall ok flag.
		while (!succeeded)
		{
			answer = pendingAnswer;

			// Each attempt adds a fresh asker component to this GameObject.
			var landInfoAsker = gameObject.AddComponent<LandInfoAsker>();

			landInfoAsker.SetSelderexDefautUrlsMWS();

			
			
			// Declared as null first so the lambda can refer to itself and unsubscribe after the
			// first callback.
			System.Action<bool> onLandInfoReceived = null;
			onLandInfoReceived = (value) =>
			{
				answer = new { done = true, well = value };
				landInfoAsker.LastDataRecivedChanged -= onLandInfoReceived;
			};
			landInfoAsker.LastDataRecivedChanged += onLandInfoReceived;

			landInfoAsker.Download(hexId);


			// Polls once per frame until the callback fires; there is no timeout.
			while (!answer.done)
			{
				yield return null;
			}

			// Both the callback flag and the result stored on the asker must be true to count as
			// success.
			if (!answer.well || !landInfoAsker.lastDataRecived.result)
			{
				Debug.LogError("Get Info Error");
				succeeded = false;
				// With retryMaxTimes 1, the first failure waits 2 s and retries, and a second
				// failure reaches the cleanup below.
				if (retryCount < retryMaxTimes)
				{
					retryCount++;
					yield return new WaitForSeconds(2f);
					continue;
				}

				try
				{
					if (Directory.Exists(outputFolderPath))
					{
						Directory.Delete(outputFolderPath, true);
					}
				}
				finally
				{
					System.Console.WriteLine("Failed");
					Application.Quit();
				}

				yield break;
			}

			var landInfo = landInfoAsker.lastDataRecived;

			succeeded = true;

		}

		Debug.Log("Before Exp data");



		retryCount = 0;
		// Remains default unless the Geo case assigns it, so the environment request below then
		// receives default environment data.
		ExperienceData expData = default;


		succeeded = false;
		answer = pendingAnswer;


		while (!succeeded)
		{
			answer = pendingAnswer;
			
			var selderexAssetInLandInfoAsker = gameObject.AddComponent<ExperieceInLandInfoAsker>();

			selderexAssetInLandInfoAsker.SetSelderexDefautUrlsMWS();

			System.Action<bool> onExperienceInfoReceived = null;
			onExperienceInfoReceived = (value) =>
			{
				answer = new { done = true, well = value };
				selderexAssetInLandInfoAsker.LastDataRecivedChanged -= onExperienceInfoReceived;
			};
			selderexAssetInLandInfoAsker.LastDataRecivedChanged += onExperienceInfoReceived;



			selderexAssetInLandInfoAsker.Download(hexId);


			while (!answer.done)
			{
				yield return null;
			}

			if (!answer.well || !selderexAssetInLandInfoAsker.lastDataRecived.result)
			{
				Debug.LogError("Get Environment Info Error");

				if (retryCount < retryMaxTimes)
				{
					retryCount++;
					yield return new WaitForSeconds(2f);
					continue;
				}

				try
				{
					if (Directory.Exists(outputFolderPath))
					{
						Directory.Delete(outputFolderPath, true);
					}
				}
				finally
				{
					System.Console.WriteLine("Failed");
					Application.Quit();
				}

				yield break;
			}

			
			var experieceInLand = selderexAssetInLandInfoAsker.lastDataRecived;

			// Virtual and None leave expData unset yet still count as success, and the pipeline
			// continues.
			switch (experienceType)
			{
				case ExperienceType.Geo:
					expData = experieceInLand.experienceData.geolocalizedExperience;
					break;
				case ExperienceType.Virtual:
					Debug.LogError("Not Implemented");
					System.Console.WriteLine("Not Implemented");
					break;
				case ExperienceType.None:
				default:
					break;
			}

			succeeded = true;

		}



		if (succeeded)
		{

			// Configures the shared AR, plane-detection and input singletons before the
			// environment is requested.
			ArSystemManager.main.EnableSecondaryArSystem(true, false, false);


			MainPlaneManager.main.PrepareAndStartDetection();

			OverInputAndControllerManager.main.ControllerMode = OverLiveControllerMode.ControllerFollowDirectlyInputs_ButDontUpdateCameraPose;
			OverInputAndControllerManager.main.OverLiveCollisionMode = OverLiveCollisionMode.NoCollision;

			OverInputAndControllerManager.main.ControllArFoundationCameraHeight = false;
			OverInputAndControllerManager.main.CanTeleport = false;
			OverInputAndControllerManager.main.UseFollowHybridMode = false;

			OverInputAndControllerControlCenter.main.DeactivateEnvironmentPlacement();
			OverInputAndControllerControlCenter.main.DeactivateEnvironmentPlacement();



			// Reuses an existing EnvironmentAsker if present, resets its data, then fills it from
			// the experience.
			var envAsker = gameObject.GetOrAddComponent<EnvironmentAsker>();
			envAsker.selderexLiveEnvironmentData = default;
			envAsker.disableLoader = true;
			envAsker.selderexLiveEnvironmentData = expData.environmentData;
				
			EnvironmentManager.main.AskForEnvironment(envAsker);


			// Waits each frame while the manager reports Loading; any final status other than
			// Loaded marks the run failed.
			while(EnvironmentManager.main.Status == EventEnvironmentManagerStatus.Loading)
			{
				yield return null;
			}


			if(EnvironmentManager.main.Status != EventEnvironmentManagerStatus.Loaded)
			{
				succeeded = false;
			}

			// A splat map needs a map flagged with Gaussian splatting and a zip path; otherwise
			// the skybox branch runs.
			if(succeeded && expData.ThereIsAnSELDEREXMap && expData.landMap.hasGaussianSplatting && !string.IsNullOrEmpty(inputMapPath))
			{
				try
				{
					EnvironmentManager.main.OverEnvironment.DisableMainPlaneRendering();


					Vector3 pos = Vector3.zero;
					Quaternion rot = Quaternion.identity;
					Vector3 scale = Vector3.one;

					var reposData = expData.landMap.reposition_data;

					if (reposData.hasData)
					{
						pos = reposData.position;
						rot = reposData.rotation;
						scale = reposData.scale;
					}

					// The zip is extracted inside the output folder, so a map subfolder sits next
					// to the frame files.
					var splatFolderMap = outputFolderPath + "/map";
					Directory.CreateDirectory(splatFolderMap);


					ZipUtility.UncompressFromZip(inputMapPath, null, splatFolderMap);


					var _gaussianSplatAssetLoader = new RuntimeGaussianSplatAssetLoader();

					var datasFilePath = splatFolderMap + "/data_OverSplat.txt";
					var asset = _gaussianSplatAssetLoader.LoadGaussianSplatAsset(datasFilePath);

					var splatRenderer = Instantiate(splatRendererPrefab, EnvironmentManager.main.environmentSpace.transform);
					splatRenderer.gameObject.layer = splatRendererPrefab.gameObject.layer;
					splatRenderer.transform.localPosition = pos;
					splatRenderer.transform.localRotation = rot;
					// Forces y negative and x, z positive regardless of the stored signs, e.g.
					// (−2, 3, 1) becomes (2, −3, 1).
					scale = new Vector3(Mathf.Abs(scale.x), -Mathf.Abs(scale.y), Mathf.Abs(scale.z));
					splatRenderer.transform.localScale = scale;
					splatRenderer.m_Asset = asset;
					splatRenderer.enabled = true;
					splatRenderer.gameObject.SetActive(true);
				}
				catch (System.Exception ex)
				{

					succeeded = false;

					Debug.LogError("Error Load Map: " + ex.Message);
					System.Console.WriteLine("Error Load Map: " + ex.Message);
				}

			}
			else if (succeeded)
			{
				cameraObj.clearFlags = CameraClearFlags.SolidColor;
				cameraObj.backgroundColor = Color.clear;
				var skybox = Instantiate(skyboxShparePrefab, EnvironmentManager.main.environmentSpace.transform);
				skybox.transform.localPosition = Vector3.zero;
				skybox.transform.localRotation = Quaternion.identity;
				
			}
		}

		if (succeeded)
		{

			renderTexture = RenderTexture.GetTemporary(width, height, 24);
			cameraObj.targetTexture = renderTexture;
			cameraObj.fieldOfView = fov;


			// Examples: 0.5 caps the frame rate at (int)(30 × 0.5) = 15 fps; 1 or more gives -1,
			// the platform default rate.
			if (renderSpeed <= 0)
			{
				renderSpeed = 1.0f;
			}
			if (renderSpeed <= 0 || renderSpeed >= 1)
			{
				Application.targetFrameRate = -1;
			}
			else
			{
				Application.targetFrameRate = (int)(30 * renderSpeed);
			}
			Time.timeScale = renderSpeed;



			// WaitForSeconds uses scaled time, so with renderSpeed 0.5 this lasts about 3 real
			// seconds.
			yield return new WaitForSeconds(1.5f);


			List<Texture2D> capturedFrames = new List<Texture2D>();

			System.DateTime date2 = System.DateTime.Now;

			// Seconds per output frame at 30 fps, scaled by renderSpeed in the pacing check below.
			double ss = 1.0f / 30.0f;

			bool isInterpolating = true;

			double temp = Time.realtimeSinceStartupAsDouble;

			videoCameraSpace.SetActive(true);
			// InverseLerp(0, 300, i) gives i/300, so frame i is shot at spline parameter i/300,
			// from 0 up to 299/300 for the last frame.
			cameraObj.transform.position = spline.GetPoint(Mathf.InverseLerp(0, 300, 0));

			int frameIndex = 0;
			// All 300 frames are kept in memory as RGB24 textures until saving; at 1920×1080 each
			// holds 6,220,800 bytes.
			while (frameIndex < 300)
			{
				if (isInterpolating)
				{
					yield return new WaitForEndOfFrame();
					capturedFrames.Add(CaptureScreenshot());
					frameIndex++;
				}

				// A frame is captured only after real time passes frameIndex × (1/30) ×
				// renderSpeed; at 0.5, frame 10 waits until about 0.167 s.
				yield return null;

				if (Time.realtimeSinceStartupAsDouble - temp > ss * frameIndex * renderSpeed)
				{
					isInterpolating = true;
					videoCameraSpace.SetActive(true);
					cameraObj.transform.position = spline.GetPoint(Mathf.InverseLerp(0, 300, frameIndex));
				}
				else
				{
					isInterpolating = false;
				}
			}

			// The camera is detached before the temporary texture is released so it no longer
			// renders into it.
			cameraObj.targetTexture = null;
			RenderTexture.ReleaseTemporary(renderTexture);



			Debug.Log("Tempo di durata del processo screenshot: " + (System.DateTime.Now - date2).TotalMilliseconds.ToString() + " ms");
			System.Console.WriteLine("Tempo di durata del processo screenshot: " + (System.DateTime.Now - date2).TotalMilliseconds.ToString() + " ms");



			// DateTime Debug
			System.DateTime date3 = System.DateTime.Now;



			try
			{
				for (int i = 0; i < capturedFrames.Count; i++)
				{
					// Zero-padded names frame000.jpg to frame299.jpg keep the files sorted in
					// capture order; 100 is maximum JPEG quality.
					File.WriteAllBytes(outputFolderPath + "/frame" + i.ToString("000") + ".jpg", capturedFrames[i].EncodeToJPG(100));
				}
			}
			catch (System.Exception ex)
			{
				succeeded = false;

				Debug.LogError("Error Save Frame: " + ex.Message);
				System.Console.WriteLine("Error Save Frame: " + ex.Message);
			}



			Debug.Log("Tempo di durata del processo save: " + (System.DateTime.Now - date3).TotalMilliseconds.ToString() + " ms");
			System.Console.WriteLine("Tempo di durata del processo save: " + (System.DateTime.Now - date3).TotalMilliseconds.ToString() + " ms");

			capturedFrames = null;
		}






		Debug.Log("Tempo di durata del processo Totale: " + (System.DateTime.Now - date1).TotalMilliseconds.ToString() + " ms");
		System.Console.WriteLine("Tempo di durata del processo Totale: " + (System.DateTime.Now - date1).TotalMilliseconds.ToString() + " ms");




		// Prints Failed or Success as the final console line before quitting.
		if (!succeeded)
		{
			try
			{
				if (Directory.Exists(outputFolderPath))
				{
					Directory.Delete(outputFolderPath, true);
				}
			}
			finally
			{
				System.Console.WriteLine("Failed");
				Application.Quit();
			}
			yield break;
		}

		System.Console.WriteLine("Success");
		Application.Quit();
	}


	/// <summary>
	/// Must run while renderTexture is allocated: it renders the camera into that texture, copies
	/// it into a new RGB24 texture of width × height, and restores the active target to null.
	/// </summary>
	private Texture2D CaptureScreenshot()
	{
		RenderTexture.active = renderTexture;
		cameraObj.Render();


		Texture2D screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
		// ReadPixels copies from RenderTexture.active, which is why it is set before rendering.
		screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		screenshot.Apply();


		RenderTexture.active = null;

		return screenshot;
	}




}
