/*
 * Tracks the player's health between zero and a maximum, resetting it to full in Start and
 * applying damage or healing through the IHasHealth interface.
 */
using UnityEngine;

public class PlayerScr_HealthController : MonoBehaviour, IHasHealth
{
    [SerializeField] private float _maximumHealth = 100;
    [SerializeField] private float _currentHealth = 1;

    private void Start()
    {
        Resethealth();
    }

    public void Resethealth()
    {
        _currentHealth = _maximumHealth;
    }

    public void ChangeHealth(float amount, bool isDamage = true)
    {
        if (isDamage)
        {
            _currentHealth -= amount;
            // Health is clamped at 0, and IsDead is called every time damage lands at or below
            // zero, including repeat hits once health is already 0.
            if (_currentHealth <= 0)
            {
                _currentHealth = 0;
                IsDead();
            }
        }
        else
        {
            _currentHealth += amount;
            if (_currentHealth > _maximumHealth)
            {
                _currentHealth = _maximumHealth;
            }
        }
    }

    public void IsDead()
    {
    }
}
