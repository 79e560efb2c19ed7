/*
 * Deletes every Collider on this object and its children, inactive ones included.
 */
using UnityEngine;

public class RemoveComponent : MonoBehaviour
{
    public bool doItOnAwake;

    public void RemoveComponents()
    {
        Collider[] childrens = GetComponentsInChildren<Collider>(true);
        foreach (Collider collider in childrens)
        {
            // DestroyImmediate removes components at once and also works in edit mode. Awake uses
            // Destroy instead, which takes effect at the end of the frame.
            DestroyImmediate(collider);
        }
    }

    void Awake(){
        if(doItOnAwake){
            Collider[] childrens = GetComponentsInChildren<Collider>(true);
            foreach (Collider collider in childrens)
            {
                Destroy(collider);
            }
        }
    }
}
