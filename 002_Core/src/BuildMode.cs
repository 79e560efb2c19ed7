/*
 * Enumerates three build modes; an unset field defaults to Release, the zero value.
 */
using UnityEngine;

public enum BuildMode
{
    Release, Dev, Offline
}
