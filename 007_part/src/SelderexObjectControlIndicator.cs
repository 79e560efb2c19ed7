/*
 * Drives the marker on a controllable object, which is made of a cone renderer, a text label and
 * an outline. RegisterToManager links the marker to one object and subscribes to the manager's
 * assignment event, so each assignment switches the marker between selected and unselected. While
 * unselected, Update pulses the label colour and the outline width. While selected, Update raises
 * and spins the cone and a coroutine fades the outline, both paced by the shared animationTime.
 */
using LorlaRo.Common;
using System.Collections;
using UnityEngine;

public class SelderexObjectControlIndicator : MonoBehaviour
{
    [Header("Text")]
    [SerializeField] TMPro.TextMeshProUGUI tagText;
    [SerializeField] Color normalColor;
    [SerializeField] Color fadedColor;
    [Header("Cone")]
    [SerializeField] MeshRenderer cone;
    [SerializeField] AnimationCurve animationCurve;
    /// <summary>
    /// Seconds since selection. Update advances it while selected and a deselect resets it to zero;
    /// OutlineFade also uses it as its fade progress.
    /// </summary>
    float animationTime = 0;
    /// <summary>
    /// Total max distance that the cone can go
    /// </summary>
    float dist = .1f;
    [SerializeField] float rotationSpeed = 10f;
    Vector3 startPos;
    [SerializeField] Color unselectedColor;
    [SerializeField] Color selectedColor;
    bool selectedAnimation = false;

    SelderexControllableObject controllableObject;

    [HideInInspector] public Outline outline;
    float outlineStartWidth = 6;
    float outlineEndWidth = 2;

    
    private void Start()
    {
        // The cone's rise in Update is measured from this captured resting position.
        startPos = cone.transform.localPosition;
    }

    private void Update()
    {
        if (selectedAnimation)
        {
            animationTime += Time.deltaTime;
            // The curve value picks a point between rest and dist above it; for example, a curve
            // value of 0.5 puts the cone 0.05 above startPos.
            cone.transform.localPosition = Vector3.Lerp(startPos, startPos + (Vector3.up * dist), animationCurve.Evaluate(animationTime));
            cone.transform.Rotate(Vector3.up, rotationSpeed * Time.deltaTime, Space.World);
        }
        else
        {
            // PingPong moves t from 0 to 1 and back every two seconds; at Time.time 1.5, t is 0.5
            // and the outline width is 4.
            float t = Mathf.PingPong(Time.time, 1);
            tagText.color = Color.Lerp(normalColor, fadedColor, t);
            outline.OutlineWidth = Mathf.Lerp(outlineStartWidth, outlineEndWidth, t);
        }
    }

    [SerializeField] TouchTrigger touchTrigger;
    public void SetActive(bool toggle)
    {
        gameObject.SetActive(toggle);
    }
    public void ToggleSelection(bool selected)
    {
        // Stops any running OutlineFade so that an old fade cannot keep writing the outline after
        // the state changes.
        StopAllCoroutines();
        if (selected)
        {
            selectedAnimation = true;
            tagText.enabled = false;
            StartCoroutine(OutlineFade());
            cone.material.color = selectedColor;
        }
        else
        {
            selectedAnimation = false;
            animationTime = 0;
            tagText.enabled = true;
            outline.enabled = true;
            outline.OutlineColor = normalColor;
            cone.material.color = unselectedColor;
            cone.transform.localPosition = new Vector3(cone.transform.localPosition.x, 0, cone.transform.localPosition.z);
        }
    }
    IEnumerator OutlineFade()
    {
        outline.OutlineWidth = outlineStartWidth;
        // Color.Lerp clamps its factor, so once animationTime reaches 1 the colour equals
        // fadedColor exactly, the loop ends and the outline is hidden.
        while(outline.OutlineColor != fadedColor)
        {
            outline.OutlineColor = Color.Lerp(selectedColor, fadedColor, animationTime);
            yield return null;
        }
        outline.enabled = false;
    }

    public void RegisterToManager(SelderexControllableObject newSelectedObject)
    {
        controllableObject = newSelectedObject;
        SelderexControllableObjectControllerManager.main.OnNewObjectReferenceAssigned += SelderexControllableObjectControllerManager_OnNewObjectReferenceAssigned;
        if (touchTrigger != null && controllableObject != null)
        {
            touchTrigger.OneClickEvent += controllableObject.OnOneClickEventTriggered;
        }
    }

    private void SelderexControllableObjectControllerManager_OnNewObjectReferenceAssigned(SelderexControllableObject newSelectedObject)
    {
        // Every registered indicator receives each assignment and checks whether its own object is
        // the one just selected.
        ToggleSelection(controllableObject == newSelectedObject);
    }

    private void OnDestroy()
    {
        SelderexControllableObjectControllerManager.main.OnNewObjectReferenceAssigned -= SelderexControllableObjectControllerManager_OnNewObjectReferenceAssigned;
        if (touchTrigger != null && controllableObject != null)
        {
            touchTrigger.OneClickEvent -= controllableObject.OnOneClickEventTriggered;
        }
    }


}
