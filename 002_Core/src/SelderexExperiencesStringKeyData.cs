/*
 * Stores a SelderexExperiences key on a GameObject so LocalizedStringsManager can send it to the
 * SelderexExperiences provider. Repeating the type assignment in the helpers covers components
 * created at runtime on inactive objects, whose Awake is deferred. GetOne hands back the first
 * existing component or a new one. The keyed overload then overwrites that component's key.
 * GetOneNew instead searches for a component already holding the requested key and creates a fresh
 * one only when the search fails.
 */
using UnityEngine;

/// <summary>
/// Key component for the SelderexExperiences area. The type is set in the editor, on Awake and by the
/// helpers.
/// </summary>
public class SelderexExperiencesStringKeyData : StringKeyData
{
    [SerializeField]
	public SelderexExperiencesStringKey SelderexExperiencesStringKey;
    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.SelderexExperiences;
    }

    protected void Awake()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.SelderexExperiences;
    }

    protected void UpdateGroupStringKeyDataType()
    { 
        _groupStringKeyDataType = GroupStringKeyDataType.SelderexExperiences;
    }

    public static SelderexExperiencesStringKeyData GetOne( MonoBehaviour monoBehaviour )
    {
        SelderexExperiencesStringKeyData stringKeyData = null;
        // Only the first component of this type is considered, even if the object has several.
        stringKeyData = monoBehaviour.GetComponent<SelderexExperiencesStringKeyData>();

        if(stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<SelderexExperiencesStringKeyData>();
        }
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }    

    public static SelderexExperiencesStringKeyData GetOne( MonoBehaviour monoBehaviour, SelderexExperiencesStringKey SelderexExperiencesStringKey)
    {
        SelderexExperiencesStringKeyData stringKeyData = GetOne( monoBehaviour );
        // Overwriting the key affects every caller that obtained this same component.
        stringKeyData.SelderexExperiencesStringKey = SelderexExperiencesStringKey;
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }

    public static SelderexExperiencesStringKeyData GetOneNew( MonoBehaviour monoBehaviour, SelderexExperiencesStringKey SelderexExperiencesStringKey)
    {
        SelderexExperiencesStringKeyData stringKeyData = null;
        foreach(SelderexExperiencesStringKeyData sk in monoBehaviour.GetComponents< SelderexExperiencesStringKeyData >())
        {
            // With several components holding one key, the first in component order is returned.
            if(sk.SelderexExperiencesStringKey == SelderexExperiencesStringKey)
            {
                stringKeyData = sk;
                break;
            }
        }

        if(stringKeyData == null)
        {
            // The new component gets its type before its key, so it is complete when returned.
            stringKeyData = monoBehaviour.gameObject.AddComponent<SelderexExperiencesStringKeyData>();
            stringKeyData.UpdateGroupStringKeyDataType();
            stringKeyData.SelderexExperiencesStringKey = SelderexExperiencesStringKey;
        }
        return stringKeyData;
    }
}
