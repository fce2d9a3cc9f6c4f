/*
 * Designer-created asset that tags a set of prefab collections with one room theme and hands out a
 * random one on request.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CollectionThemesData", menuName = "ScriptableObjects/CollectionThemesData", order = 3)]
public class CollectionThemesData : ScriptableObject
{
    [HeaderAttribute("Objects Collection")]
    [SerializeField] private RoomThemeName ThemeName = RoomThemeName.UNASSIGNED;
    [SerializeField] private GameObject[] _collections;

    public RoomThemeName GetThemeName()
    {
        return ThemeName;
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so an array of 4 yields an index from 0 to
    /// 3. An unassigned slot is logged but still returned as null.
    /// </summary>
    public GameObject GetRandomThemedCollection()
    {
        GameObject valueToReturn;

        valueToReturn = _collections[Random.Range(0, _collections.Length)];

        if (valueToReturn == null)
        {
            Debug.LogError("Themed collection " + name + " not assigned");
        }

        return valueToReturn;
    }
}
