/*
 * Persistent singleton that holds the player's level and coin balance. Each change to the balance
 * is broadcast through the static OnCoinCountChanged event: adding coins, spending them on a
 * level-up, and the starting value in Start. UI listeners subscribe to that event.
 * LevelPlayerWithCoins spends the current requirement, raises the level and works out the next
 * requirement from a piecewise quadratic.
 */
using UnityEngine;

public class PlayerCoinManager : MonoBehaviour
{
    [Header("Player level")]
    [SerializeField] private int _playerLevel = 1;
    [SerializeField] private int _base_coins_for_level = 8;
    
	[Header("Coin UI")] 
	[SerializeField] private Canvas _Coin_UICanvas;
	
    public delegate void CoinCountChanged(int newCoinCount);
    /// <summary>
    /// The event is static, so listeners can subscribe before the instance exists; it carries the
    /// balance after the change.
    /// </summary>
    public static event CoinCountChanged OnCoinCountChanged;

    [Space]
    [Header("Player Coins")]
    [SerializeField] private int _playerCurrentCoins = 0;
    [SerializeField] private int _coinsForNextLevel = 10;

    private static PlayerCoinManager _instance;
    public static PlayerCoinManager Instance
    {
        get
        {
            // Lazy lookup that reuses an instance found in the scene, or else creates a new
            // persistent object, so the getter returns an instance.
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlayerCoinManager>();
                if (_instance == null)
                {
                    GameObject singletonObject = new GameObject(typeof(PlayerCoinManager).Name);
                    _instance = singletonObject.AddComponent<PlayerCoinManager>();
                    DontDestroyOnLoad(singletonObject);
                }
            }
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this)
        {
            // A second copy, for example from reloading a scene that contains one, destroys its
            // whole GameObject so the first instance stays.
            Destroy(gameObject);
        }
    }

    public void EnableCoinUI()
    {
        if (!_Coin_UICanvas.isActiveAndEnabled)
        {
            _Coin_UICanvas.enabled = true;
        }
    }

    private void Start()
    {
        OnCoinCountChanged?.Invoke(_playerCurrentCoins);
    }
    
    private void Update()
    {
        // Pressing numpad * adds 10000 coins.
        if (Input.GetKeyDown(KeyCode.KeypadMultiply)) AddCoins(10000); //temp coin adding
    }

    public void AddCoins(int coinsAmount)
    {
        _playerCurrentCoins += coinsAmount;
        
        OnCoinCountChanged?.Invoke(_playerCurrentCoins);
    }
    
    public int GetCurrentCoins() 
    {
        return _playerCurrentCoins; 
    }
    
    public int GetCoinsForNextlevel()
    {
        return _coinsForNextLevel; 
    }
    
    public bool LevelPlayerWithCoins()
    {
        if(_playerCurrentCoins >= _coinsForNextLevel)
        {
            _playerLevel++;
            // Leftover coins carry over: with 15 coins and a requirement of 10, the balance
            // becomes 5.
            _playerCurrentCoins -= _coinsForNextLevel;
            
            OnCoinCountChanged?.Invoke(_playerCurrentCoins);

            _coinsForNextLevel = GetNewCoinTargetNumber();
            return true;
        }
        else
        {
            return false;
        }
    }

    private int GetNewCoinTargetNumber()
    {
        float multiplier = 0f;
        float offset = 0f;

        if (_playerLevel <= 4)
        {
            multiplier = 0.2429f;
            offset = 0;
        }
        else if (_playerLevel <= 10)
        {
            multiplier = 0.11f;
            offset = 16.96f;
        }
        else
        {
            multiplier = 0.05f;
            offset = 64.96f;
        }

        // With base 8: level 2 gives 8·4·0.2429 = 7.77, rounded up to 8; level 5 gives 8·25·0.11 +
        // 16.96 = 38.96, so 39; level 11 gives 8·121·0.05 + 64.96 = 113.36, so 114.
        return Mathf.CeilToInt(_base_coins_for_level * (Mathf.Pow(_playerLevel,2)) * multiplier + offset);
        
    }
    
    
}
