/*
 * Raises the enter, stay and exit UnityEvents when another collider moves through this object's
 * trigger, but only for colliders that pass the tag filter.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Events;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class ColliderTriggerEvent : MonoBehaviour
{
    public UnityEvent onTriggerEnter;
    public UnityEvent onTriggerStay;
    public UnityEvent onTriggerExit;

    /// <summary>
    /// An empty list lets every collider through; otherwise the other collider's tag must be in the
    /// list.
    /// </summary>
    public List<string> tags=new List<string>();

    public void OnTriggerEnter(Collider other)
    {
        if(tags.Count==0 || (other!=null &&tags.Contains(other.tag))){
            onTriggerEnter?.Invoke();
        }
    }

    void OnTriggerStay(Collider other)
    {
        if(tags.Count==0 || (other!=null &&tags.Contains(other.tag))){
            onTriggerStay?.Invoke();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if(tags.Count==0 || (other!=null &&tags.Contains(other.tag))){
            onTriggerExit?.Invoke();
        }
    }
}
