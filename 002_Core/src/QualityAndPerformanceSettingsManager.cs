using System;
using UnityEngine;

/// <summary>
/// Base for quality managers; subclasses raise the shared static change event through
/// TriggerSelderexQualityLevelChange.
/// </summary>
public abstract class QualityAndPerformanceSettingsManager : MonoBehaviour {

	/// <summary>
	/// The empty default handler lets the event be raised with no subscribers.
	/// </summary>
	public static event Action SelderexQualityLevelChange = () => { };

	protected void TriggerSelderexQualityLevelChange() {
		SelderexQualityLevelChange();
	}
}
