/*
 * Designer-editable asset holding a mob's health and melee attack settings, exposed through
 * read-only properties.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MobEntityData", menuName = "ScriptableObjects/Entitys", order = 1)]
public class MobData : ScriptableObject
{
    /// <summary>
    /// While true, CurrentHealth reports MaximumHealth and ignores _currentHealth, so the two never
    /// need to be kept equal by hand.
    /// </summary>
    [SerializeField] private bool _currentHealthIsMaxHealth = true;
    [SerializeField] private float _maximumHealth = 1;
    [SerializeField] private float _currentHealth = 1;
    [SerializeField] private float _attackRange = 0.5f;
    [SerializeField] private float _attackHeight = 1;
    [SerializeField] private float _attackSphereRadius = 0.5f;
    [SerializeField] private LayerMask _enemyLayer;
    [SerializeField] private float _attackDamage = 15;

    public float MaximumHealth {
        get { return _maximumHealth; }
    }
    /// <summary>
    /// With a maximum of 50, a current value of 20 and the flag set, this returns 50; with the flag
    /// cleared, it returns 20.
    /// </summary>
    public float CurrentHealth
    {
        get 
        {
            if (_currentHealthIsMaxHealth == true)
            {
                return MaximumHealth;
            }
            else
            {
                return _currentHealth;
            }
        }
    }
    public float AttackRange
    {
        get => _attackRange;
    }
    public float AttackHeight
    {
        get => _attackHeight;
    }
    public float AttackSphereRadius
    {
        get => _attackSphereRadius;
    }
    /// <summary>
    /// The mask's bit value as an int, e.g. a mask with only layer 3 gives 8.
    /// </summary>
    public int EnemyLayer
    {
        get => _enemyLayer;
    }
    public float AttackDamage
    {
        get => _attackDamage;
    }


}
