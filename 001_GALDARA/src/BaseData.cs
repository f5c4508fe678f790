/*
 * Loads ScriptableObject data assets from a Resources folder that is named after the concrete
 * asset type.
 */
using UnityEngine;

public abstract class BaseData : ScriptableObject
{
    public int ID;

    public static T GetData<T>(int Id) where T : BaseData
    {
        // Id 12 of BuffData loads "BuffData/BuffData_00012", because D5 pads the ID to five
        // digits.
        return Resources.Load<T>(string.Format("{0}/{1}_{2:D5}", typeof(T), typeof(T), Id));
    }

    public static T[] GetAllData<T>() where T : BaseData
    {
        return Resources.LoadAll<T>(string.Format("{0}", typeof(T)));
    }
}
