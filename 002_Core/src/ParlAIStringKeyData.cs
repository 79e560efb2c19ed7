/*
 * Carries a ParlAI key so the lookup reaches the ParlAI provider. OnValidate, Awake and the
 * helpers all stamp the group type, covering components added at runtime before their Awake runs.
 * GetOne shares the first ParlAIStringKeyData on the object and overwrites its key when given one.
 * GetOneNew keeps one component per key and adds a new one only for a key not yet present.
 */
using UnityEngine;

public class ParlAIStringKeyData : StringKeyData
{
    [SerializeField]
	public ParlAIStringKey ParlAIStringKey;
    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.ParlAI;
    }

    protected void Awake()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.ParlAI;
    }

    protected void UpdateGroupStringKeyDataType()
    { 
        _groupStringKeyDataType = GroupStringKeyDataType.ParlAI;
    }

    public static ParlAIStringKeyData GetOne( MonoBehaviour monoBehaviour )
    {
        ParlAIStringKeyData stringKeyData = null;
        stringKeyData = monoBehaviour.GetComponent<ParlAIStringKeyData>();

        if(stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<ParlAIStringKeyData>();
        }
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }

    public static ParlAIStringKeyData GetOne( MonoBehaviour monoBehaviour, ParlAIStringKey ParlAIStringKey)
    {
        ParlAIStringKeyData stringKeyData = GetOne( monoBehaviour );
        // Any other holder of this shared component now resolves the new key.
        stringKeyData.ParlAIStringKey = ParlAIStringKey;
        stringKeyData.UpdateGroupStringKeyDataType();
        return stringKeyData;
    }

    public static ParlAIStringKeyData GetOneNew( MonoBehaviour monoBehaviour, ParlAIStringKey ParlAIStringKey)
    {
        ParlAIStringKeyData stringKeyData = null;
        foreach(ParlAIStringKeyData sk in monoBehaviour.GetComponents< ParlAIStringKeyData >())
        {
            // Duplicates resolve to the first match in component order.
            if(sk.ParlAIStringKey == ParlAIStringKey)
            {
                stringKeyData = sk;
                break;
            }
        }

        if(stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<ParlAIStringKeyData>();
            stringKeyData.UpdateGroupStringKeyDataType();
            stringKeyData.ParlAIStringKey = ParlAIStringKey;
        }
        return stringKeyData;
    }
}
