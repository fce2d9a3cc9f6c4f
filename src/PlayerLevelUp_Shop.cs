/*
 * Interactable that levels the player up with coins. Hovering toggles an outline that is added on
 * demand. OnInteract asks the coin singleton to spend the current requirement, then reports
 * success or the coins still missing through the UI singleton.
 */
using UnityEngine;

public class PlayerLevelUp_Shop : MonoBehaviour, IInteractable
{
	[Header("Interaction Settings")]
	[SerializeField] private OutlineData _outlineData;
	private Outline _outlineComponent;
	
	private UI_Manager UImanager;
	private PlayerCoinManager CoinManager;

	private void Start()
	{
		
			UImanager = UI_Manager.Instance;
			CoinManager = PlayerCoinManager.Instance;
		
	}

	public void IsBeingHighlighted(bool hoveredOver)
	{
		if (hoveredOver)
		{
			if (!_outlineComponent)
			{
				_outlineComponent = this.gameObject.AddComponent<Outline>();
			}
		    
			_outlineComponent.enabled = true;
		}
		else
		{
			if (_outlineComponent)
			{
				_outlineComponent.enabled = false;
			}
		}   
	}
	
	public void OnInteract()
	{
		if(CoinManager.LevelPlayerWithCoins())
		{
			UImanager.NotifyPlayer("Player Has Leveled Up!");
		}
		else
		{
			// For example, a requirement of 39 and a balance of 25 shows 14.
			UImanager.NotifyPlayer($"You cant level up yet!\nCoins untill next level: {CoinManager.GetCoinsForNextlevel() - CoinManager.GetCurrentCoins()}");
		}
	}
}
