/*
 * Marks a component as a Tooltip string key by setting the inherited group type to Tooltip in
 * OnValidate, Awake and each factory. GetOne reuses the first TooltipStringKeyData on the object
 * or adds one, and its overload also sets the key. GetOneNew searches for a component already
 * holding the given key and adds one only when none matches, so one object can carry several
 * tooltip keys.
 */
using BetterInspectorForEnums;
using UnityEngine;

public class TooltipStringKeyData : StringKeyData
{
    [SerializeField]
    public TooltipStringKey tooltipStringKey;

    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Tooltip;
    }

    protected void Awake()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Tooltip;
    }

    protected void UpdateGroupStringKeyDataType()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Tooltip;
    }

    public static TooltipStringKeyData GetOne(MonoBehaviour monoBehaviour)
    {
        TooltipStringKeyData p = null;

        p = monoBehaviour.GetComponent<TooltipStringKeyData>();
        if (p == null)
        {
            // Unity runs Awake during AddComponent only on an active object, so the explicit type
            // update below also covers inactive ones.
            p = monoBehaviour.gameObject.AddComponent<TooltipStringKeyData>();
        }

        p.UpdateGroupStringKeyDataType();

        return p;
    }
    public static TooltipStringKeyData GetOne(MonoBehaviour monoBehaviour, TooltipStringKey tooltipStringKey)
    {
        TooltipStringKeyData p = GetOne(monoBehaviour);
        // Overwrites the key on a reused component, which changes it for anything else already
        // using that component.
        p.tooltipStringKey = tooltipStringKey;

        p.UpdateGroupStringKeyDataType();

        return p;
    }

    public static TooltipStringKeyData GetOneNew(MonoBehaviour monoBehaviour, TooltipStringKey tooltipStringKey)
    {
        TooltipStringKeyData pd = null;
        // First component with a matching key wins.
        foreach (TooltipStringKeyData item in monoBehaviour.GetComponents<TooltipStringKeyData>())
        {
            if (item.tooltipStringKey == tooltipStringKey)
            {
                pd = item;
                break;
            }
        }


        if (pd == null)
        {
            pd = monoBehaviour.gameObject.AddComponent<TooltipStringKeyData>();
            pd.UpdateGroupStringKeyDataType();
            pd.tooltipStringKey = tooltipStringKey;
        }
        return pd;
    }
}
