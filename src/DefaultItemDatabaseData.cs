/*
 * Asset holding a designer-filled list of item prefabs, returned as an array, with a single prefab
 * loaded from Resources as a fallback when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DefaultItemDatabaseData", menuName = "ScriptableObjects/Debug Objects/DefaultItemDatabaseData", order = 1)]
public class DefaultItemDatabaseData : ScriptableObject
{
    [SerializeField] private List<GameObject> DefaultItemDatabase;

    public GameObject[] GetDatabaseValues()
    {
        // A null or empty list is replaced once with a one-entry list from Resources, so later
        // calls return that stored entry without loading it again.
        if (DefaultItemDatabase == null || !(DefaultItemDatabase.Count > 0))
        {
            DefaultItemDatabase = new List<GameObject>
            {
                Resources.Load<GameObject>("The Prefabs Path")
            };

            return DefaultItemDatabase.ToArray();
        }
        else
        {
            return DefaultItemDatabase.ToArray();
        }
    }
}
