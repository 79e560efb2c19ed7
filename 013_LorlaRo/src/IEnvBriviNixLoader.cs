/*
 * Contract for loading an SDK environment, either as a scene or from an already obtained
 * GameObject asset.
 */
using UnityEngine;
using LorlaRo;

public interface IEnvBriviNixLoader
{
	void LoadSDKEnvScene(OverEnvironment overEnvironment, EnvironmentData selderexLiveEnvironmentData);
	void LoadSDKEnvAsset(GameObject envAsset, OverEnvironment overEnvironment, EnvironmentData selderexLiveEnvironmentData);
}
