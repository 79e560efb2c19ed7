/*
 * Defines a MonoBehaviour with no members, so adding it to a GameObject adds no behaviour of its
 * own.
 */
using UnityEngine;

public class SelderexAddColorAndFontSetter : MonoBehaviour
{
	
}
