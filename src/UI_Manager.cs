/*
 * Persistent UI singleton for the coin counter and a timed notification list. While enabled it
 * listens to PlayerCoinManager's static coin event, and it formats counts of 1000 and above in K/M
 * notation. Both NotifyPlayer overloads queue timestamped lines. Update removes lines older than
 * the display time from the front of the queue and rebuilds the text from the lines that remain.
 */
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;

public class UI_Manager : MonoBehaviour
{
	[SerializeField] private int _notificationDisplayTime = 2;
	
	[Header("Coin Management")]
   	[SerializeField] private TextMeshProUGUI _coinCountText;
   
   	[Space] 
   	[Header("Notification Management")] 
   	[SerializeField] private TextMeshProUGUI _playerNotification;
   	/// <summary>
   	/// Entries arrive in order with timestamps that do not decrease, so expiry only has to check
   	/// the front.
   	/// </summary>
   	private Queue<(string message, float time)> _notificationQueue = new Queue<(string, float)>();
   
   	private static UI_Manager _instance;
   	
   	public static UI_Manager Instance
   	{
   		get
   		{
   			if (_instance == null)
   			{
   				_instance = FindObjectOfType<UI_Manager>();
   				if (_instance == null)
   				{
   					GameObject singletonObject = new GameObject(typeof(UI_Manager).Name);
   					_instance = singletonObject.AddComponent<UI_Manager>();
   					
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
   	        Destroy(gameObject);
   	    }
   	}
   	 	   
	private void OnEnable()
	{
	    // The subscription follows the enabled state, so a disabled or destroyed copy stops
	    // receiving coin updates.
	    PlayerCoinManager.OnCoinCountChanged += UpdateCoinUI;
	}

	private void OnDisable()
	{
	    PlayerCoinManager.OnCoinCountChanged -= UpdateCoinUI;
	}

	private void Start()
	{
		// The tag search runs only for fields left unassigned in the Inspector.
		if (_coinCountText == null) _coinCountText = GameObject.FindGameObjectWithTag("CoinUI").GetComponent<TextMeshProUGUI>();
		if (_playerNotification == null) _playerNotification = GameObject.FindGameObjectWithTag("NotifyUI").GetComponent<TextMeshProUGUI>();
		
	    // This placeholder stays until the first coin event replaces it.
	    _coinCountText.text = "Coin: 0";
	    _playerNotification.text = "";
	}
 
	public void UpdateCoinUI(int newCoinCount)
	{
		if (newCoinCount < 1000)
		{
			_coinCountText.text = "Coins: " + newCoinCount.ToString();
		}
		else
		{
			_coinCountText.text = "Coins: " + ConvertTo_CompactNotationFormat(newCoinCount);
		}
		
	}

	private string ConvertTo_CompactNotationFormat(int number)
	{
		if (number < 1000000) // Numbers less than 1M are displayed in thousands
		{
			// For example, 1234 becomes "1.23K", 12345 becomes "12.3K" and 123456 becomes "123K".
			if (number < 10000)
			{
				return (number / 1000.0).ToString("0.##") + "K";
			}
			else if (number < 100000)
			{
				return (number / 1000.0).ToString("0.#") + "K";
			}
			else
			{
				return (number / 1000.0).ToString("0") + "K";
			}
		}
		else // Numbers 1M and above are displayed in millions
		{
			// For example, 1234567 becomes "1.23M", 12345678 becomes "12.3M", and int.MaxValue
			// becomes "2147M".
			if (number < 10000000)
			{
				return (number / 1000000.0).ToString("0.##") + "M";
			}
			else if (number < 100000000)
			{
				return (number / 1000000.0).ToString("0.#") + "M";
			}
			else
			{
				return (number / 1000000.0).ToString("0") + "M";
			}
		}
	}

	public void NotifyPlayer(string itemName, int itemValue)
	{
		
		string itemValueStr = (itemValue < 1000) ? $"{itemValue}" : $"{ConvertTo_CompactNotationFormat(itemValue)}";
		string message = $"- {itemName}: +{itemValueStr} Coins\n";
		
		// Each message is stamped with game time and stays visible for _notificationDisplayTime
		// seconds, for example 2 s.
		float time = Time.time;

		_notificationQueue.Enqueue((message, time));
		Update_NotificationUI();
	}
	
	public void NotifyPlayer(string messege)
	{
		string message = $"-> {messege}\n";
		
		float time = Time.time;

		_notificationQueue.Enqueue((message, time));
		Update_NotificationUI();
	}

	private void Update()
	{
		if (_notificationQueue.Count > 0)
		{
			float currentTime = Time.time;
			
			// With a display time of 2, a line stamped at 10.0 is removed on the first frame where
			// Time.time is 12.0 or more. The loop stops at the first line that has not expired.
			while (_notificationQueue.Count > 0 && (currentTime - _notificationQueue.Peek().time) >= _notificationDisplayTime)
			{
				_notificationQueue.Dequeue();
			}
			// The text is rebuilt every frame while lines are queued; the rebuild on the frame the
			// queue empties leaves the text blank.
			Update_NotificationUI();
		}
	}

	private void Update_NotificationUI()
	{
		StringBuilder stringBuilder = new StringBuilder();

		foreach ((string message, float time) item in _notificationQueue)
		{
			stringBuilder.Append(item.message);
		}

		_playerNotification.text = stringBuilder.ToString();
	}
}
