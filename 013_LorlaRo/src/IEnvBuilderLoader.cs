/*
 * Contract for a coroutine that loads a builder environment from a GLB URL and local path;
 * progress reporting is optional.
 */
using System;
using System.Collections;
using LorlaRo.Common;
using LorlaRo;

public interface IEnvBuilderLoader
{
	IEnumerator LoadBuilderEnv(string glbUrl, string fileSelderexLocalPath, OverEnvironment overEnvironment, EnvironmentData environmentData, NestableCoroutine nestableCoroutine, Action<float> progressCallback = null);
}
