/*
 * Enumerates two movement versions, v1 and v2, with values zero and one.
 */
using UnityEngine;


public enum AvatarMovementVersion
{
    v1, v2
}
