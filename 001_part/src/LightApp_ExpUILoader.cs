/*
 * Shows a loading bar whose x scale follows `EnvironmentManager.main.Progress` each frame. It
 * hides its own object once an environment arrives and shows itself again with "loading..." when
 * the environment becomes null. The handler stays subscribed while the object is inactive, so the
 * event can reactivate it.
 */
using LorlaRo;
using TMPro;

using UnityEngine;

public class LightApp_ExpUILoader : MonoBehaviour
{
    public Transform loaderBar;
    public TMP_Text loaderText;

    void Awake()
    {
        EnvironmentManager.OverEnvironmentChanged += OnOverEnvironmentChanged;
    }

    private void OnDestroy()
    {
        EnvironmentManager.OverEnvironmentChanged -= OnOverEnvironmentChanged;
    }

    void Start()
    {
        // The bar starts at zero width, before Update first reads the manager's progress.
        loaderBar.localScale = new Vector3(0, 1, 1);
    }

    private void Update()
    {
        // Progress maps straight onto width, so a value of 0.5 draws the bar at half its full
        // scale.
        loaderBar.localScale = new Vector3(EnvironmentManager.main.Progress, 1, 1);
    }

    protected void OnOverEnvironmentChanged(OverEnvironment overEnvironment)
    {
        if (overEnvironment != null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            loaderText.text = "loading...";
        }
    }
}
