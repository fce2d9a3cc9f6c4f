using UnityEngine;

/// <summary>
/// A list of items the game holds. These do not all need to be spawned through this but to get the item ID
/// </summary>
public class ItemDatabaseManager : MonoBehaviour
{
    /// <summary>
    /// Singleton instance of the manager
    /// </summary>
    private static ItemDatabaseManager _instance;

    public static ItemDatabaseManager Instance
    {
        get
        {
            // Lazily finds or creates the manager, so callers in Start work even if no instance is
            // placed in the scene.
            if (_instance == null)
            {
                _instance = FindObjectOfType<ItemDatabaseManager>();

                if (_instance == null)
                {
                    // A created manager has an empty database; Start then loads the default prefab
                    // array.
                    GameObject go = new GameObject(typeof(ItemDatabaseManager).Name);
                    _instance = go.AddComponent<ItemDatabaseManager>();
                    DontDestroyOnLoad(go);
                }
            }

            return _instance;
        }
    }
    /// <summary>
    /// An array of all the items in the game
    /// </summary>
    [Header("Item Database")]
    [SerializeField]
    private GameObject[] _ItemDatabase;
    
    /// <summary>
    /// A collection of common loot
    /// </summary>
    [Header("Loot Tables")]
    [Space]
    [Header("Common Loot")]
    [SerializeField]
    private int[] _CommonLootTable;
    /// <summary>
    /// A collection of uncommon loot items
    /// </summary>
    [Space]
    [SerializeField]
    private int[] _uncommonLootTable;
    /// <summary>
    /// A collection of rare loot items
    /// </summary>
    [Space]
    [SerializeField]
    private int[] _rareLootTable;

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this)
        {
            // Extra copies, such as one in a reloaded scene, remove themselves so one database
            // persists.
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Checks if databse was destroyed right after creation or if it's empty
        if (_ItemDatabase == null || _ItemDatabase.Length == 0)
        {
            Debug.LogWarning("Database was empty at runtime or _itemDatabase was null,\nManually assigning prefabs. This may reduce performance.");
            GetDefaultDatabaseValues();
        }
    }

    /// <returns>The prefab of the given items ID (prefab)</returns>
    public GameObject GetPrefab_ByID(int itemID)
    {
        // IDs are indices into _ItemDatabase, so prefab order must match item IDs.
        if (itemID < _ItemDatabase.Length && itemID >= 0)
        {
            return _ItemDatabase[itemID];
        }
        else
        {
            Debug.LogError("Item ID was outside the bounds of _Itemdatabase.Length\nReturning null");
            return null;
        }
    }

    /// <returns>The itemID of the given items name (int)</returns>
    /// <param name="itemName">The itemName to search for, case sensitive.</param>
    public int GetID_ByName(string itemName)
    {
        foreach (GameObject item in _ItemDatabase)
        {
            // Every database entry must carry an ItemClass; returns the first match, so duplicate
            // names resolve to the earlier entry.
            if (item.GetComponent<ItemClass>().GetItemName() == itemName)
            {
                return item.GetComponent<ItemClass>().GetItemID();
            }
        }
        Debug.LogError("No item found with Name: " + itemName + ".\nReturning -1 for ID.");
        return -1;
    }

    /// <summary>
    /// Takes a random item from the database relative to the loot table and loot grade
    /// </summary>
    /// <param name="lootGrade">The grade of loot to spawn</param>
    /// <returns>A prefab of the random item to spawn</returns>
    public GameObject GetRandomLootItem(LootGrade lootGrade)
    {
        int rdmLoot = 0;
        switch (lootGrade)
        {
            case LootGrade.common:
                // Loot tables hold database indices, not prefabs; an empty table makes
                // Random.Range return 0 and the index throws.
                rdmLoot = _CommonLootTable[UnityEngine.Random.Range(0,_CommonLootTable.Length)];
                return _ItemDatabase[rdmLoot];
            case LootGrade.uncommon:
                rdmLoot = _uncommonLootTable[UnityEngine.Random.Range(0, _uncommonLootTable.Length)];
                return _ItemDatabase[rdmLoot];
            case LootGrade.rare:
                rdmLoot = _rareLootTable[UnityEngine.Random.Range(0, _rareLootTable.Length)];
                return _ItemDatabase[rdmLoot];
        }
        Debug.LogError(string.Format("Invalid Loot Grade: {0}\nReturning null",lootGrade));
        return null;
    }

    /// <summary>
    /// Takes a random item from the database relative to the loot table and loot grade
    /// </summary>
    /// <param name="lootGrade">The grade of loot to spawn</param>
    /// <returns>A id of the random item to spawn</returns>
    public int GetRandomLootID(LootGrade lootGrade)
    {
        switch (lootGrade)
        {
            case LootGrade.common:
                return _CommonLootTable[UnityEngine.Random.Range(0, _CommonLootTable.Length)];
            case LootGrade.uncommon:
                return _uncommonLootTable[UnityEngine.Random.Range(0, _uncommonLootTable.Length)];
            case LootGrade.rare:
                return _rareLootTable[UnityEngine.Random.Range(0, _rareLootTable.Length)];
        }
        Debug.LogError(string.Format("Invalid Loot Grade: {0}\nReturning -1", lootGrade));
        return -1;
    }

    /// <summary>
    /// Collects the array of prefabs required for this class to work at build
    /// </summary>
    public void GetDefaultDatabaseValues()
    {
        // Loaded from Resources at runtime, so the asset must sit under a Resources folder at this
        // path.
        DefaultItemDatabaseData prefabLoader = Resources.Load<DefaultItemDatabaseData>("Scripts/Scriptable Objects/Debug/DefaultItemDatabaseArray");

        _ItemDatabase = prefabLoader.GetDatabaseValues();
    }
}
