/*
 * Component holding one ClothesStringKey, which sets the inherited group type to Clothes in
 * OnValidate, Awake and UpdateGroupStringKeyDataType. GetOneNew returns the first component on the
 * object that already holds the requested key, or adds a new one.
 */
using UnityEngine;

public class ClothesStringKeyData : StringKeyData
{
    [SerializeField]
    public ClothesStringKey clothesStringKey;


    protected void OnValidate()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Clothes;
    }
    protected void Awake()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Clothes;
    }

    public static ClothesStringKeyData GetOneNew(MonoBehaviour monoBehaviour, ClothesStringKey clothesStringKey)
    {
        ClothesStringKeyData stringKeyData = null;
        ClothesStringKeyData[] clothesStringKeyDatas = monoBehaviour.GetComponents<ClothesStringKeyData>();
        foreach (ClothesStringKeyData clothesStringKeyData in clothesStringKeyDatas)
        {
            if (clothesStringKeyData.clothesStringKey == clothesStringKey)
            {
                stringKeyData = clothesStringKeyData;
                break;
            }
        }

        if (stringKeyData == null)
        {
            stringKeyData = monoBehaviour.gameObject.AddComponent<ClothesStringKeyData>();
            // Sets the group right away instead of relying on Awake, which Unity does not run on
            // an inactive GameObject.
            stringKeyData.UpdateGroupStringKeyDataType();
            stringKeyData.clothesStringKey = clothesStringKey;
        }

        return stringKeyData;
    }

    protected void UpdateGroupStringKeyDataType()
    {
        _groupStringKeyDataType = GroupStringKeyDataType.Clothes;
    }
}
