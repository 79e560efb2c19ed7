/*
 * Marks a component as a Profile string key by setting the inherited group type to Profile in
 * OnValidate, Awake and each factory. GetOne reuses the first ProfileStringKeyData on the object
 * or adds one, and its overload also sets the key. GetOneNew instead looks for a component already
 * holding the given key and adds one only when none matches, so one object can carry several keys.
 */
using BetterInspectorForEnums;
using UnityEngine;

public class ProfileStringKeyData : StringKeyData
{
    [BetterEnum()]
    [SerializeField]
    public ProfileStringKey profileStringKey;

    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Profile;
    }

    protected void Awake()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Profile;
    }

    public static ProfileStringKeyData GetOne(MonoBehaviour monoBehaviour)
    {
        ProfileStringKeyData p = null;

        p = monoBehaviour.GetComponent<ProfileStringKeyData>();
        if (p == null)
        {
            // Unity runs Awake during AddComponent only on an active object, so the explicit type
            // update below also covers inactive ones.
            p = monoBehaviour.gameObject.AddComponent<ProfileStringKeyData>();
        }

        p.UpdateGroupStringKeyDataType();

        return p;
    }

    public static ProfileStringKeyData GetOne(MonoBehaviour monoBehaviour, ProfileStringKey ProfileStringKey)
    {
        ProfileStringKeyData p = GetOne(monoBehaviour);
        // Overwrites the key on a reused component, which changes it for anything else already
        // using that component.
        p.profileStringKey = ProfileStringKey;

        p.UpdateGroupStringKeyDataType();

        return p;
    }

    public static ProfileStringKeyData GetOneNew(MonoBehaviour monoBehaviour, ProfileStringKey ProfileStringKey)
    {
        ProfileStringKeyData pd = null;
        // First component with a matching key wins.
        foreach (ProfileStringKeyData item in monoBehaviour.GetComponents<ProfileStringKeyData>())
        {
            if (item.profileStringKey == ProfileStringKey)
            {
                pd = item;
                break;
            }
        }


        if (pd == null)
        {
            pd = monoBehaviour.gameObject.AddComponent<ProfileStringKeyData>();
            pd.UpdateGroupStringKeyDataType();
            pd.profileStringKey = ProfileStringKey;
        }
        return pd;
    }

    protected void UpdateGroupStringKeyDataType()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Profile;
    }
}
