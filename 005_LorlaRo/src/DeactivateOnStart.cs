/*
 * Deactivates this GameObject in Start, after waiting time seconds if time is non-zero. In the
 * editor this only happens when evenInEditor is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DeactivateOnStart : MonoBehaviour
{
    public bool evenInEditor;

    public float time;

	IEnumerator Start () {
        if(!Application.isEditor || evenInEditor){
            if(time!=0){
                yield return new WaitForSeconds(time);
            }
            this.gameObject.SetActive(false);
        }
	}
}
