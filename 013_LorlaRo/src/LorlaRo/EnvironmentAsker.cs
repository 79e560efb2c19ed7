/*
 * Holds the data for one environment request and whether that request should run without the
 * overlay loader.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace LorlaRo
{
    public class EnvironmentAsker : MonoBehaviour
    {
        public EnvironmentData selderexLiveEnvironmentData;
        public bool disableLoader;
    }
}
