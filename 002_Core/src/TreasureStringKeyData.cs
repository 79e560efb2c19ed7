/*
 * Marks a component as a Treasure string key by setting the inherited group type to Treasure in
 * OnValidate, Awake and each factory. GetOne reuses the first TreasureStringKeyData on the object
 * or adds one, and its overload also sets genericStringKey. GetOneNew searches for a component
 * already holding the given key and adds one only when none matches, so one object can carry
 * several treasure keys.
 */
using UnityEngine;

public class TreasureStringKeyData : StringKeyData
{
    [SerializeField]
    public TreasureStringKey genericStringKey;

    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Treasure;
    }

    protected void Awake()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Treasure;
    }

    protected void UpdateGroupStringKeyDataType()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Treasure;
    }

    public static TreasureStringKeyData GetOne(MonoBehaviour monoBehaviour)
    {
        TreasureStringKeyData p = null;

        p = monoBehaviour.GetComponent<TreasureStringKeyData>();
        if (p == null)
        {
            // Unity runs Awake during AddComponent only on an active object, so the explicit type
            // update below also covers inactive ones.
            p = monoBehaviour.gameObject.AddComponent<TreasureStringKeyData>();
        }

        p.UpdateGroupStringKeyDataType();

        return p;
    }
    public static TreasureStringKeyData GetOne(MonoBehaviour monoBehaviour, TreasureStringKey genericStringKey)
    {
        TreasureStringKeyData p = GetOne(monoBehaviour);
        // Overwrites the key on a reused component, which changes it for anything else already
        // using that component.
        p.genericStringKey = genericStringKey;

        p.UpdateGroupStringKeyDataType();

        return p;
    }

    public static TreasureStringKeyData GetOneNew(MonoBehaviour monoBehaviour, TreasureStringKey genericStringKey)
    {
        TreasureStringKeyData pd = null;
        // First component with a matching key wins.
        foreach (TreasureStringKeyData item in monoBehaviour.GetComponents<TreasureStringKeyData>())
        {
            if (item.genericStringKey == genericStringKey)
            {
                pd = item;
                break;
            }
        }


        if (pd == null)
        {
            pd = monoBehaviour.gameObject.AddComponent<TreasureStringKeyData>();
            pd.UpdateGroupStringKeyDataType();
            pd.genericStringKey = genericStringKey;
        }
        return pd;
    }
}
