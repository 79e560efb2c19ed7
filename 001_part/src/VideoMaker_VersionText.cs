/*
 * Shows the app version and build GUID in this GameObject's TMP_Text at start.
 */
using TMPro;
using UnityEngine;

public class VideoMaker_VersionText : MonoBehaviour
{
	TMP_Text text;

    void Start()
    {
        text = GetComponent<TMP_Text>();
		text.text = "Version: " + Application.version + " Build: " + Application.buildGUID;
    }
}
