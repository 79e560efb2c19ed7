/*
 * Enumerates three brand builds; an unset field defaults to the first member.
 */
using UnityEngine;

public enum BrandBuild
{
    SELDEREX,
    SYTEMEX,
    BRIVITEC
}
