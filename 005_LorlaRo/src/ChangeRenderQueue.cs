/*
 * Sets the render queue on the materials of this object, or of it and its children, using UI
 * Graphics or Renderers as isUI selects. With useShared it edits the materials already in use, so
 * every user of the same material changes too. Without it, each component is given its own
 * material first. The work runs once in Start, and again from the inspector whenever doit is
 * ticked.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class ChangeRenderQueue : MonoBehaviour
{
    /// <summary>
    /// When false, each Graphic gets a fresh material copy and each Renderer is read through
    /// materials, so only these components change.
    /// </summary>
    public bool useShared=true;
    public int renderQueue;
    /// <summary>
    /// Works as an inspector button: OnValidate applies the queue once and sets it back to false.
    /// </summary>
    public bool doit;
    public bool isUI;
    /// <summary>
    /// GetComponentsInChildren also returns this object's own components, so the root is always
    /// included.
    /// </summary>
    public bool allChildren;

    void OnValidate(){
        if(doit){
            SetRenderQueue();
            doit=false;
        }
    }

    void Start(){
        SetRenderQueue();
    }

    public void SetRenderQueue(){
        if(allChildren){
            if(useShared){
                if(isUI){
                    // The default overload skips inactive children, unlike the Renderer branch,
                    // which passes true.
                    Graphic[] childrens = GetComponentsInChildren<Graphic>();
                    foreach(Graphic g in childrens){
                        // Writes to the Graphic's default material rather than its assigned one,
                        // so every Graphic using that default shares the change.
                        g.defaultMaterial.renderQueue = renderQueue;
                    }
                }else{
                    Renderer[] childrens = GetComponentsInChildren<Renderer>(true);
                    foreach (Renderer r in childrens)
                    {
                        // Every material slot on the renderer gets the same queue.
                        Material[] mats = r.sharedMaterials;
                        foreach (Material m in mats)
                        {
                            m.renderQueue = renderQueue;
                        }
                    }
                }
            }else{
                if(isUI){
                    Graphic[] childrens = GetComponentsInChildren<Graphic>();
                    foreach(Graphic g in childrens){
                        // Makes a new copy on every call, so calling SetRenderQueue repeatedly
                        // keeps creating materials.
                        g.material = new Material(g.material);
                        g.material.renderQueue = renderQueue;
                    }
                }else{
                    Renderer[] childrens = GetComponentsInChildren<Renderer>(true);
                    foreach (Renderer r in childrens)
                    {
                        // Renderer.materials hands back per-renderer instances, so the queue
                        // change stays on this renderer.
                        Material[] mats = r.materials;
                        foreach (Material m in mats)
                        {
                            m.renderQueue = renderQueue;
                        }
                    }
                }
            }
        }else{
            if(useShared){
                if(isUI){
                    // Without allChildren only components on this GameObject are touched.
                    Graphic[] childrens = GetComponents<Graphic>();
                    foreach(Graphic g in childrens){
                        g.defaultMaterial.renderQueue = renderQueue;
                    }
                }else{
                    // Only the first Renderer on this object is used.
                    Material[] mats = GetComponent<Renderer>().sharedMaterials;
                    foreach(Material m in mats){
                        m.renderQueue=renderQueue;
                    }
                }
            }else{
                if(isUI){
                    Graphic[] childrens = GetComponents<Graphic>();
                    foreach(Graphic g in childrens){
                        g.material = new Material(g.material);
                        g.material.renderQueue = renderQueue;
                    }
                }else{
                    Material[] mats = GetComponent<Renderer>().materials;
                    foreach(Material m in mats){
                        m.renderQueue=renderQueue;
                    }
                }
            }
        }
            
        

    }
}
