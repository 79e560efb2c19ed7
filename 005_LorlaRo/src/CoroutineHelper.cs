/*
 * MonoBehaviour exposing a static main field that nothing in this class assigns.
 */
using LorlaRo.Common;
using UnityEngine;

public class CoroutineHelper : MonoBehaviour
{
    public static CoroutineHelper main;
}
