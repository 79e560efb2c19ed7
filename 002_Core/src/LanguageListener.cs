using UnityEngine;


/// <summary>
/// Used by classes to listen for the game language changes.
/// </summary>
public abstract class LanguageListener : MonoBehaviour
{
    /// <summary>
    /// Notifies a language change.
    /// </summary>
    /// <param name="language">The new game language</param>
    public abstract void OnLanguageChanged(Language language);


    /// <summary>
    /// Subscribes to language changes.
    /// </summary>
    protected void Awake()
    {
        // Subscribed to the static event in Awake and removed in OnDestroy; a subclass that hides
        // these methods without calling them stays subscribed after it is destroyed.
        LanguagesManager.LanguageChanged += OnLanguageChanged;
    }

    /// <summary>
    /// Unsubscribes to language changes.
    /// </summary>
    protected void OnDestroy()
    {
        LanguagesManager.LanguageChanged -= OnLanguageChanged;
    }
}
