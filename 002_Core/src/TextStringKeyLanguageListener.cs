/*
 * Shows the localized string for stringKeyData on whichever text component is present and
 * refreshes it when the language changes. Start and OnLanguageChanged both go through
 * ChangeLanguage. It fetches the string from LocalizedStringsManager, applies one case option, and
 * writes the result to the first assigned of TextMeshProUGUI, Text and TextMesh, in that order.
 */
using LorlaRo.Common;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TextStringKeyLanguageListener : LanguageListener
{
    [Header("References")]
    public Text text;

    public TextMesh textMesh;
    public TextMeshProUGUI textMeshProUGUI;

    [InspectorButton("UpdateReferences")]
    [SerializeField]
    bool updateReferences;

    [Header("String")]
    public StringKeyData stringKeyData;

    public bool toUpper;
    public bool toLower;
    public bool onlyFirstLetterCap;

    void Reset()
    {
        UpdateReferences();
    }

    protected void Awake()
    {
        base.Awake();

        // Awake fills only Text and TextMeshProUGUI; TextMesh has to come from the inspector or
        // UpdateReferences.
        if (text == null) text = GetComponent<Text>();
        if (textMeshProUGUI == null) textMeshProUGUI = GetComponent<TextMeshProUGUI>();
    }

    protected void Start()
    {
        UpdateText();
    }

    [ContextMenu("UpdateText")]
    protected void UpdateText()
    {
        ChangeLanguage(LanguagesManager.main.ActualLanguage);
    }

    public override void OnLanguageChanged(Language language)
    {
        ChangeLanguage(language);
    }

    void ChangeLanguage(Language language)
    {
        string textR;
        // Only the first set flag applies: toUpper wins over toLower, which wins over
        // onlyFirstLetterCap.
        if (toUpper)
            textR = LocalizedStringsManager.main.GetString(stringKeyData).ToUpper();
        else if (toLower)
            textR = LocalizedStringsManager.main.GetString(stringKeyData).ToLower();
        else if (onlyFirstLetterCap)
        {
            textR = LocalizedStringsManager.main.GetString(stringKeyData).ToLower();
            // The whole string is lowered first; the empty check keeps FirstLetterCap from running
            // on an empty or null value.
            if (!string.IsNullOrEmpty(textR))
                textR = textR.FirstLetterCap();
        }
        else textR = LocalizedStringsManager.main.GetString(stringKeyData);

        // Only one target is written even when several are assigned.
        if (textMeshProUGUI != null)
        {
            textMeshProUGUI.text = textR;
        }
        else if (text != null)
        {
            text.text = textR;
        }
        else if (textMesh != null)
        {
            textMesh.text = textR;
        }
    }

    void UpdateReferences()
    {
        if (stringKeyData == null) { stringKeyData = GetComponent<StringKeyData>(); }

        // Each line returns once a component is found, so a call fills at most one text reference,
        // preferring TextMeshProUGUI.
        if (textMeshProUGUI == null && gameObject.TryGetComponent(out textMeshProUGUI)) return;
        if (text == null && gameObject.TryGetComponent(out text)) return;
        if (textMesh == null && gameObject.TryGetComponent(out textMesh)) return;
    }
}
