/*
 * Creates a child under this object. It is either a copy of buttonPrefab or, with no prefab, a
 * bare object with RectTransform, Image, Button and LayoutElement. The newest child is kept in
 * newButton and newButtonTrans, and InstantiateButtonsPrefabs is an empty hook for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

public class InstantiatePrefabInLayoutGroup : MonoBehaviour
{
    public GameObject buttonPrefab;
    protected GameObject newButton;
    protected RectTransform newButtonTrans;

    public void InstantiateButtonPrefab()
    {
        if(buttonPrefab != null)
        {
            newButton = GameObject.Instantiate(buttonPrefab, Vector3.zero, Quaternion.identity);
            newButtonTrans = newButton.GetComponent<RectTransform>();
            newButtonTrans.SetParent(gameObject.transform);
            // SetParent keeps world scale by default, so the scale is reset to one to undo any
            // scaling taken from the parent canvas.
            newButtonTrans.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            newButton = new GameObject();
            newButton.AddComponent<RectTransform>();
            newButton.AddComponent<Image>();
            newButton.AddComponent<Button>();
            newButton.AddComponent<LayoutElement>();
            newButtonTrans = newButton.GetComponent<RectTransform>();
            newButtonTrans.SetParent(gameObject.transform);
            newButtonTrans.localScale = new Vector3(1, 1, 1);
        }
    }

    public virtual void InstantiateButtonsPrefabs()
    {
    }
}
