/*
 * Shows a control label whose text and background colour depend on whether its linked object is
 * the one the manager has just assigned. RegisterToManager stores the object and subscribes to the
 * manager's event, each event calls ToggleSelection with the match result, and OnDestroy
 * unsubscribes.
 */
using UnityEngine;
using TMPro;

public class SelderexObjectControlTag : MonoBehaviour
{
    [SerializeField] Transform tagReference;
    [SerializeField] UnityEngine.UI.Image backgroundImage;
    [SerializeField] Color normalColor;
    [SerializeField] Color selectedColor;
    [SerializeField] TextMeshProUGUI tagText;

    SelderexControllableObject controllableObject;
    const string SELECTED_TEXT = "Controlling...";
    const string UNSELECTED_TEXT = "Tap to control";

    private void OnDestroy()
    {
        SelderexControllableObjectControllerManager.main.OnNewObjectReferenceAssigned -= SelderexControllableObjectControllerManager_OnNewObjectReferenceAssigned;
    }
    public void ResizeControlTag(float newSize)
    {
        // The scale is uniform, so a size of 2 doubles the tag on all three axes.
        tagReference.localScale = Vector3.one * newSize;
    }
    public void SetActive(bool toggle)
    {
        gameObject.SetActive(toggle);
    }
    public void ToggleSelection(bool selected)
    {
        if (selected)
        {
            backgroundImage.color = selectedColor;
            tagText.text = SELECTED_TEXT;
        }
        else
        {
            backgroundImage.color = normalColor;
            tagText.text = UNSELECTED_TEXT;
        }
    }

    public void RegisterToManager(SelderexControllableObject newSelectedObject)
    {
        controllableObject = newSelectedObject;
        SelderexControllableObjectControllerManager.main.OnNewObjectReferenceAssigned += SelderexControllableObjectControllerManager_OnNewObjectReferenceAssigned;
    }

    private void SelderexControllableObjectControllerManager_OnNewObjectReferenceAssigned(SelderexControllableObject newSelectedObject)
    {
        // Only the exact registered object counts as selected; every other assignment shows the
        // unselected text.
        ToggleSelection(controllableObject == newSelectedObject);
    }
}
