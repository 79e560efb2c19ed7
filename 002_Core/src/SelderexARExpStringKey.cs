/*
 * Three SelderexARExpStringKey keys with implicit values 0, 1 and 2.
 */
using UnityEngine;

public enum SelderexARExpStringKey
{
	OpenNewContentTitle,
	OpenNewContent,
	ShareHexagonText
}
