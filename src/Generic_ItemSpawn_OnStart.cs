/*
 * Spawns one item as a child of this object when the scene starts: a fixed item ID, a random ID
 * from a list, or a direct prefab, with IDs looked up through the shared ItemDatabaseManager
 * instance. Start chooses between an immediate spawn and the SpawnItems coroutine, and either path
 * can first roll a percentage chance. Both paths repeat the same three-way switch, so a change to
 * how an item is spawned has to be made in all four copies. The manager instance is cached in
 * Start, and the delayed coroutine relies on it after its wait.
 */
using System.Collections;
using UnityEngine;

public class Generic_ItemSpawn_OnStart : MonoBehaviour
{
    private ItemDatabaseManager _itemDatabase;

    /// <summary>
    /// Chooses which of the serialized sources below is used; the other sources are ignored.
    /// </summary>
    private enum SpawnType
    {
        SingleItem,
        RandomArray,
        PrefabItem
    }

    [SerializeField] private SpawnType _thisSpawnType;

    [HeaderAttribute("Single Item")]
    [SerializeField][Tooltip("The Item ID which will be spawned by this object")] private int _itemID;

    [HeaderAttribute("Prefab Item")]
    [SerializeField][Tooltip("The Prefab which will be spawned by this object")] private GameObject _itemPrefab;

    [HeaderAttribute("Random Item From Array")]
    [SerializeField][Tooltip("Array of Item IDs which could be spawned by this object")] private int[] _itemID_Array;


    [HeaderAttribute("Based On Chance")]
    [SerializeField] private bool _isSpawnBasedOnChance = false;
    /// <summary>
    /// A percentage from 0 to 100, compared against a roll of 0 to 99, so 0 never spawns and 100
    /// always does.
    /// </summary>
    [SerializeField][Range(0, 100)] private int _spawnChance = 75;

    [HeaderAttribute("Delay Spawn")]
    [SerializeField] private bool _isSpawnDelayed = false;
    /// <summary>
    /// Measured in real time, so the wait is not stretched or paused by Time.timeScale.
    /// </summary>
    [SerializeField] private float _delayDuration_Seconds = 0.5f;

    private void Start()
    {
        // ItemDatabaseManager.Instance is read only here; both the immediate switch and the
        // delayed coroutine use this field.
        _itemDatabase = ItemDatabaseManager.Instance;

        Transform thisTransform = transform;

        // Without a delay, the item is spawned in this same Start call; otherwise the coroutine
        // does the chance roll and the spawn after the wait.
        if (!_isSpawnDelayed)
        {
            if (!_isSpawnBasedOnChance)
            {
                switch (_thisSpawnType)
                {
                    case SpawnType.SingleItem:
                        // Spawned at this object's world position and rotation, then parented with
                        // worldPositionStays true so it keeps that pose under this transform.
                        GameObject newItem1 = Instantiate(_itemDatabase.GetPrefab_ByID(_itemID), thisTransform.position, thisTransform.rotation);
                        newItem1.transform.SetParent(thisTransform, true);
                        break;

                    case SpawnType.RandomArray:
                        GameObject newItem2 = Instantiate(_itemDatabase.GetPrefab_ByID(_itemID_Array[(Random.Range(0, _itemID_Array.Length))]), thisTransform.position, thisTransform.rotation);
                        newItem2.transform.SetParent(thisTransform, true);
                        break;

                    case SpawnType.PrefabItem:
                        GameObject newItem3 = Instantiate(_itemPrefab, thisTransform.position, thisTransform.rotation);
                        newItem3.transform.SetParent(thisTransform, true);
                        break;

                    // Reached only for a value outside the three enum members, such as one cast
                    // from an int.
                    default:
                        Debug.LogError("Spawn Type Not Given In Generic_ItemSpawn_OnStart");
                        break;
                }
            }
            else
            {
                // Random.Range with ints excludes 100, giving 0 to 99; with the default of 75,
                // rolls 0 to 74 spawn, which is 75 of the 100 outcomes.
                int random = Random.Range(0, 100);

                if (random < _spawnChance)
                {
                    switch(_thisSpawnType)
                    {
                        case SpawnType.SingleItem:
                            GameObject newItem1 = Instantiate(_itemDatabase.GetPrefab_ByID(_itemID), thisTransform.position, thisTransform.rotation) ;
                            newItem1.transform.SetParent(thisTransform, true);
                            break;

                        case SpawnType.RandomArray:
                            GameObject newItem2 = Instantiate(_itemDatabase.GetPrefab_ByID((_itemID_Array[Random.Range(0, _itemID_Array.Length)])), thisTransform.position, thisTransform.rotation);
                            newItem2.transform.SetParent(thisTransform,true);
                            break;

                        case SpawnType.PrefabItem:
                            GameObject newItem3 = Instantiate(_itemPrefab, thisTransform.position, thisTransform.rotation);
                            newItem3.transform.SetParent(thisTransform,true);
                            break;

                        default:
                            Debug.LogError("Spawn Type Not Given In Generic_ItemSpawn_OnStart");
                            break;
                    }
                }
            }
        }
        else
        {
            StartCoroutine(SpawnItems(thisTransform));
        }
    }

    /// <summary>
    /// Makes the same choice as Start, but only after the real-time delay, so the chance roll
    /// happens after the wait, not before it.
    /// </summary>
    private IEnumerator SpawnItems(Transform thisTransform)
    {
        yield return new WaitForSecondsRealtime(_delayDuration_Seconds);

        if (!_isSpawnBasedOnChance)
        {
            switch (_thisSpawnType)
            {
                case SpawnType.SingleItem:
                    GameObject newItem1 = Instantiate(_itemDatabase.GetPrefab_ByID(_itemID), thisTransform.position, thisTransform.rotation);
                    newItem1.transform.SetParent(thisTransform, true);
                    break;

                case SpawnType.RandomArray:
                    GameObject newItem2 = Instantiate(_itemDatabase.GetPrefab_ByID(_itemID_Array[(Random.Range(0, _itemID_Array.Length))]), thisTransform.position, thisTransform.rotation);
                    newItem2.transform.SetParent(thisTransform, true);
                    break;

                case SpawnType.PrefabItem:
                    GameObject newItem3 = Instantiate(_itemPrefab, thisTransform.position, thisTransform.rotation);
                    newItem3.transform.SetParent(thisTransform, true) ;
                    break;

                default:
                    Debug.LogError("Spawn Type Not Given In Generic_ItemSpawn_OnStart");
                    break;
            }
        }
        else
        {
            int random = Random.Range(0, 100);

            if (random < _spawnChance)
            {
                switch (_thisSpawnType)
                {
                    case SpawnType.SingleItem:
                        GameObject newItem1 = Instantiate(_itemDatabase.GetPrefab_ByID(_itemID), thisTransform.position, thisTransform.rotation);
                        newItem1.transform.SetParent(thisTransform, true);
                        break;

                    case SpawnType.RandomArray:
                        GameObject newItem2 = Instantiate(_itemDatabase.GetPrefab_ByID(_itemID_Array[(Random.Range(0, _itemID_Array.Length))]), thisTransform.position, thisTransform.rotation);
                        newItem2.transform.SetParent(thisTransform, true);
                        break;

                    case SpawnType.PrefabItem:
                        GameObject newItem3 = Instantiate(_itemPrefab, thisTransform.position, thisTransform.rotation);
                        newItem3.transform.SetParent(thisTransform, true) ;
                        break;

                    default:
                        Debug.LogError("Spawn Type Not Given In Generic_ItemSpawn_OnStart");
                        break;
                }
            }
        }
    }


}
