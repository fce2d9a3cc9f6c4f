/*
 * Starts a melee swing on left click through PlayerScr_AnimController and deals damage while the
 * swing animation is inside a fixed window of its playback. Damage is found with an overlap sphere
 * ahead of the player. A set of already-hit targets makes each target take damage at most once per
 * swing, even though the check runs on every frame of the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerScr_CombatController : MonoBehaviour
{
    [Header("Animation Settings")]
    [SerializeField] PlayerScr_AnimController _AnimController;

    [Header("Debug Settings")]
    [SerializeField] private bool _debugOn = false;
    [SerializeField] private bool _isDealingDamage = false;
    
    [SerializeField] private float _attackRange = 2;
    [SerializeField] private float _attackSphereRadius = 0.5f;
    [SerializeField] private float _attackDamage = 10;

    [SerializeField] private LayerMask _enemyLayer;

    private HashSet<IHasHealth> damagedEnemies = new HashSet<IHasHealth>();

    public void SetDealingDamage(bool isDealingDamage)
    {
        _isDealingDamage = isDealingDamage;
    }

    void Update()
    {
        AnimatorStateInfo stateInfo = _AnimController.GetStateInfo();

        // The attack state is read from the animator's base layer by state name, so renaming that
        // state would stop both the input lock and the damage window.
        bool attacking = stateInfo.IsName("AttackAnim1");

        // Handle attack input
        if (Input.GetKeyDown(KeyCode.Mouse0) && !attacking)
        {
            _AnimController.SetTrigger("Attack");

            // Reset damaged enemies when a new attack starts
            damagedEnemies.Clear();
        }

        if (attacking)
        {
            // Deal damage during attack window
            float normalizedTime = stateInfo.normalizedTime;
            // normalizedTime is the fraction of the clip played; for a 1 second clip, the window
            // runs from 0.3 to 0.42 seconds and spans several frames.
            if (normalizedTime >= 0.3f && normalizedTime <= 0.42f)
            {
                DealDamageInArea();
            }
        }
    }

    private void DealDamageInArea()
    {
        
        // The overlap sphere sits _attackRange units ahead of the player, e.g. 2 units forward
        // with radius 0.5.
        Vector3 center = transform.position + (transform.forward * _attackRange);

        Collider[] hitColliders = Physics.OverlapSphere(center, _attackSphereRadius, _enemyLayer);

        foreach (Collider enemy in hitColliders)
        {
            if (enemy.TryGetComponent<IHasHealth>(out var healthController) && !damagedEnemies.Contains(healthController))
            {
                healthController.ChangeHealth(_attackDamage, true);
                damagedEnemies.Add(healthController);

                if (_debugOn)
                {
                    Debug.Log($"Dealt damage to {enemy.gameObject.name}");
                }
            }
        }   
    }
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position + transform.forward * _attackRange, _attackSphereRadius);
    }


}
